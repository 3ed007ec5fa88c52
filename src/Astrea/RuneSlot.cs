/*
 * Shows a rune slot's state with two images: toggling shows exactly one of the enabled and
 * disabled images, while DisableRuneSlotSprite hides both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
public class RuneSlot : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] Image runeDisabledSprite;
    [SerializeField] Image runeEnabledSprite;

    public void ToggleRuneSlotSprite(bool toggle)
    {
        if (toggle)
        {
            runeDisabledSprite.gameObject.SetActive(false);
            runeEnabledSprite.gameObject.SetActive(true);
        }
        else
        {
            runeDisabledSprite.gameObject.SetActive(true);
            runeEnabledSprite.gameObject.SetActive(false);
        }                
    }
    public void DisableRuneSlotSprite()
    {
        runeDisabledSprite.gameObject.SetActive(false);
        runeEnabledSprite.gameObject.SetActive(false);
    }
        
}
}
