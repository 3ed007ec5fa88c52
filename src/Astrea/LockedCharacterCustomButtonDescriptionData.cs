/*
 * Custom description source that swaps in a shared locked text while the game runs as a demo.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;


namespace Astrea
{
    [CreateAssetMenu(fileName = "LockedCharacterCustomButtonDescriptionData", menuName = "Data/UIDescriptionData/LockedCharacterCustomButtonDescriptionData", order = 0)]
    public class LockedCharacterCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        [SerializeField] private GameController gameController;

        const string characterLockedDemoID = "CharacterLockedDemo";

        public override string GetLocalizedDescription(string id)
        {
            // In the demo, every locked character shows the CharacterLockedDemo entry. Otherwise,
            // the key computed by ButtonDescriptionData is looked up unchanged.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(gameController.IsDemo == true ? characterLockedDemoID : id);
        }
    }
}
