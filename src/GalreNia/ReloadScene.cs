/*
 * When the try-again handler runs, reloads the active scene by its build index, replacing the
 * scenes currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalreNia
{
	public class ReloadScene : MonoBehaviour
	{
        public void TryAgainButtonPressed()
        {
            Scene scene = SceneManager.GetActiveScene();
            SceneManager.LoadScene(scene.buildIndex);
        }
    }
}
