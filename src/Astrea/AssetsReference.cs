using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Scene holder of shared data assets, for code that has no serialized field of its own to
    /// reach them (ScriptableObjects, static helpers).
    /// </summary>
    public class AssetsReference : ReferenceSingleton<AssetsReference>
    {
        [Header("Game")]
        [SerializeField] private GameController gameController;
        [SerializeField] private PlayerData playerData;

        [Header("Units")]
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Omens")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;

        [Header("Dice")]
        [SerializeField] private DiceTier epicDiceTier;
        [SerializeField] private DiceReward diceReward;

        public GameController GameController => gameController;
        public PlayerData PlayerData => playerData;
        public CurrentCompanions CurrentCompanions => currentCompanions;
        public CurrentCorruptedAnimals CurrentCorruptedAnimals => currentCorruptedAnimals;
        public MiscOmensHandler MiscOmensHandler => miscOmensHandler;
        public DiceTier EpicDiceTier => epicDiceTier;
        public DiceReward DiceReward => diceReward;
    }
}
