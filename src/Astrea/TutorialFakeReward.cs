/*
 * A tutorial reward that grants nothing. Claiming it raises the tutorial battle-ended event and
 * then the event that re-enables the draw pool and discard counters, in that order.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "TutorialFakeReward", menuName = "Data/Rewards/TutorialFakeReward", order = 0)]
	public class TutorialFakeReward : Reward
    {
        [Header("Battle Ended Event")]
        [SerializeField] private VoidEvent OnTutorialBattleEnded;
        [SerializeField] private VoidEvent OnEnableDrawPoolAndDiscardCounterText;

        public override void GetReward()
		{
            OnTutorialBattleEnded.Raise();
            OnEnableDrawPoolAndDiscardCounterText.Raise();
        }
    }
}
