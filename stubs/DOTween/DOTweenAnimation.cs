// Stand-in for DOTween Pro's DOTweenAnimation (DG.Tweening): an inspector-set visual tween; here the play controls do nothing.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DOPlay() { }
        public void DOPlayForward() { }
        public void DORewind() { }
        public void DORestart() { }
    }
}
