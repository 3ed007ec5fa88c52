/*
 * Shows a save indicator by fading a canvas group in when a save starts, then out once 1.5
 * unscaled seconds pass and the save has been reported stopped.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
	public class AutoSave : MonoBehaviour
	{
		public static AutoSave instance;

		[SerializeField]
		private FadeCanvasGroup fadeCanvasGroup;

		private bool canStopSave;

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;

				DontDestroyOnLoad(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}

		public void OnStartSave()
		{
			fadeCanvasGroup.Fade(true);
			canStopSave = false;
			// A new save cancels the pending fade-out, so overlapping saves keep the indicator
			// showing.
			StopAllCoroutines();
			StartCoroutine(DisableAfterSeconds(1.5f));
		}

		private IEnumerator DisableAfterSeconds(float delay)
		{
			yield return new WaitForSecondsRealtime(delay);
			yield return new WaitUntil(() => canStopSave);
			fadeCanvasGroup.Fade(false);
		}

		public void OnStopSave()
		{
			canStopSave = true;
		}
	}
}
