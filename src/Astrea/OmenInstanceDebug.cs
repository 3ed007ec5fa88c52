/*
 * When OmenInstanceChosen is called, raises the omen-reward event with the data of the referenced
 * OmenInstance.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
	public class OmenInstanceDebug : MonoBehaviour
	{
		[Header("Assets")]
		[SerializeField] private PlayerCurrentOmens playerCurrentOmens = default;
		[SerializeField] private OmenDataEvent OnOmenRewardChosen = default;
		[SerializeField] private OmenInstance omenInstance = default;

		public void OmenInstanceChosen()
		{
			OnOmenRewardChosen.Raise(omenInstance.OmenData);
		}
	}
}
