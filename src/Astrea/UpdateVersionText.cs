/*
 * Shows the version string at start, except in release builds with debug enabled, where the whole
 * object is hidden instead.
 */
using GalreNia.Variables;
using TMPro;
using UnityEngine;

namespace Astrea
{
	public class UpdateVersionText : MonoBehaviour
	{
        [Header("Components")]
        [SerializeField] private TextMeshProUGUI versionText = default;
        [SerializeField] private StringReference versionTextReference = default;
        [SerializeField] private GameController gameController = default;

		public void Start()
		{
            if (gameController.IsReleaseBuildWithDebug==false)
            {
                // The StringReference value is read once at Start, so later changes to it are not
                // shown.
                versionText.SetText(versionTextReference.Value);
            }
			else
			{
                gameObject.SetActive(false);
			}
		}
	}
}
