// Stand-in for DOTween Pro's DOTweenAnimation (DG.Tweening): an inspector-set tween; here it draws nothing and fires its onComplete event after its delay and duration of simulated time.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public UnityEvent onComplete = new UnityEvent();
        Sequence playing;

        public void DOPlay()
        {
            if (playing != null && playing.IsActive()) return;
            playing = DOTween.Sequence().AppendInterval(delay + duration).AppendCallback(() => onComplete?.Invoke()).SetTarget(this);
        }
        public void DOPlayForward() => DOPlay();
        public void DORewind() { playing?.Kill(); playing = null; }
        public void DORestart() { DORewind(); DOPlay(); }
    }
}
