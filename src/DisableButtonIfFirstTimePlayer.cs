/*
 * Six frames after start, disables this object's Button component if the assigned character is
 * still locked.
 */
using UnityEngine;
using UnityEngine.UI;
using Astrea;

public class DisableButtonIfFirstTimePlayer : MonoBehaviour
{
    [SerializeField] Character cellariusCharacter;

    private void Start()
    {
        InvokeAlternatives.InvokeAfterMultipleFrames(this, 6, () =>
        {
            if (!cellariusCharacter.CharacterProgression.CharacterUnlocked)
            {
                GetComponent<Button>().enabled = false;
            }
        });
    }
}
