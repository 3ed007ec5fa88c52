using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A main-menu link (studio logo or social media) that opens its address in the browser.
    /// </summary>
    public class OpenUrl : MonoBehaviour
    {
        [Header("Link")]
        [SerializeField] private string url = "";

        public void OpenUrlButtonPressed()
        {
            Application.OpenURL(url);
        }
    }
}
