/*
 * Sizes and spaces one horizontal row of map nodes from the current area index, the row's level
 * index, its node count and the type of the level's first node. SetSpacingFromNodeCount runs three
 * passes in order. The first is a chain that picks spacing, or bottom padding and height for
 * special rows. The second sets top padding and height for the second-to-last level or for the
 * first row of area 3. The third sets top padding for a boss row in area 3. A later pass can
 * overwrite the height set by an earlier one, so the order of the blocks decides the final layout.
 */
using Astrea;
using UnityEngine;
using UnityEngine.UI;

public class DefaultNodeRow : NodeRow
{
    [Header("Components")]
    [SerializeField]
    protected HorizontalLayoutGroup nodeRow;

    [SerializeField]
    protected RectTransform rectTransform;
    
    [Header("Style")]
    [SerializeField]
    protected int defaultSpacing = 160;

    [SerializeField]
    protected int twoNodeRowSpacing = 350;

    [SerializeField]
    protected int fourNodeRowSpacing = 90;

    /// <summary>
    /// Used instead of fourNodeRowSpacing for four-node rows in area 0.
    /// </summary>
    [SerializeField]
    private int fourNodeRowSpacingFirstLevelAfterSecondBattle = 10;

    [SerializeField]
    protected int firstLevelBlessingsNodeRowSpacing = 350;

    [SerializeField]
    protected int secondLevelNodeRowSpacing = 154;

    [SerializeField]
    protected int thirdLevelNodeRowSpacing = 165;
    
    [Header("Shrine")]
    [SerializeField]
    private int shrinePaddingTop;
    
    [SerializeField]
    private float shrineHeight = 200;
    
    [Header("Corrupted Orace Before Astrea")]
    [SerializeField]
    private int corruptedOracleBeforeAstreaPaddingTop;
    
    [SerializeField]
    private float corruptedOracleBeforeAstreaHeight = 200;
    
    [Header("Corrupted Oracle")]
    [SerializeField]
    private float corruptedOracleSpacing = 220;
    
    [SerializeField]
    private float corruptedOracleOneOracleHeight = 200;
    
    [Header("Astrea")]
    [SerializeField]
    private int astreaPaddingTop;

    [SerializeField]
    private int astreaPaddingTopOneOracleBeforeHer;
    
    [SerializeField]
    private float astreaHeightOneOracleBeforeHer;

    [Header("Level Zero Character First Battle")]
    [SerializeField]
    private int levelZeroCharacterFirstBattlePaddingBottom;
    
    [SerializeField]
    private float levelZeroCharacterFirstBattleHeight = 500;

    [SerializeField]
    private PlayerData playerData;

    [SerializeField]
    private GameController gameController;
    
    [Header("First Row on Astrea Level")]
    [SerializeField]
    private float firstRowAstreaLevelHeight;
    
    [SerializeField]
    private int firstRowAstreaLevelPaddingTop;

    public virtual void SetSpacingFromNodeCount(int nodeCount, int mapLevelIndex, MapHandler mapHandler)
    {
        // The type of the level's first node stands for the level's kind in the corrupted-oracle
        // and boss checks below.
        var firstOrDefault = mapHandler.Map.MapLevels[mapLevelIndex].NodeDatas.First().NodeEnum;
        
        // Area 0's first level is checked before the corrupted-oracle case, so it never takes that
        // branch even if its first node is an oracle.
        if (mapHandler.CurrentAreaIndex == 0 && mapLevelIndex == 0)
        {
            if (gameController.IsDemo)
            {
                nodeRow.spacing = firstLevelBlessingsNodeRowSpacing;
            }
            else if (!playerData.CurrentCharacter.IsStartingStarBlessingAndDiceUnlocked())
            {
                // A full build whose character lacks its starting blessing and dice gets bottom
                // padding and a fixed height here instead; spacing keeps whatever value the layout
                // group already has.
                nodeRow.padding.bottom = levelZeroCharacterFirstBattlePaddingBottom;
                rectTransform.SetSizeDeltaY(levelZeroCharacterFirstBattleHeight);
            }
            else 
            {
                nodeRow.spacing = firstLevelBlessingsNodeRowSpacing;
            }
        }
        else if (firstOrDefault == NodeEnum.BATTLECORRUPTEDORACLE)
        {
            // A single corrupted oracle changes only the row height and leaves spacing untouched;
            // two or more are spread with corruptedOracleSpacing.
            if (nodeCount == 1)
            {
                rectTransform.SetSizeDeltaY(corruptedOracleOneOracleHeight);
            }
            else
            {
                nodeRow.spacing = corruptedOracleSpacing;
            }
        }
        else if (mapHandler.CurrentAreaIndex == 1 && mapLevelIndex == 0)
        {
            nodeRow.spacing = secondLevelNodeRowSpacing;
        }
        else if (mapHandler.CurrentAreaIndex == 2 && mapLevelIndex == 0)
        {
            nodeRow.spacing = thirdLevelNodeRowSpacing;
        }
        else if (mapHandler.CurrentAreaIndex == 3 && mapLevelIndex == 0)
        {
            nodeRow.spacing = corruptedOracleSpacing;
        }
        else if (nodeCount == 4)
        {
            // Four-node rows are tighter in area 0 (default 10) than elsewhere (default 90).
            if (mapHandler.CurrentAreaIndex == 0)
            {
                nodeRow.spacing = fourNodeRowSpacingFirstLevelAfterSecondBattle;
            }
            else
            {
                nodeRow.spacing = fourNodeRowSpacing;
            }
        }
        else
        {
            // Fallback: one or two nodes get the wide spacing, three or more the default; with the
            // default values, 2 nodes give 350 and 3 nodes give 160.
            nodeRow.spacing = nodeCount <= 2 ? twoNodeRowSpacing : defaultSpacing;
        }

        // Second-to-last level, e.g. index 4 when the map has 6 levels. A one-node row there gets
        // shrine padding and height, and a multi-oracle row gets its own; a single oracle keeps
        // the height set above.
        if (mapLevelIndex == mapHandler.Map.MapLevels.Count - 2)
        {
            if (firstOrDefault == NodeEnum.BATTLECORRUPTEDORACLE)
            {
                if (nodeCount > 1)
                {
                    nodeRow.padding.top = corruptedOracleBeforeAstreaPaddingTop;
                    rectTransform.SetSizeDeltaY(corruptedOracleBeforeAstreaHeight);
                }
            }
            else if (nodeCount == 1)
            {
                nodeRow.padding.top = shrinePaddingTop;
                rectTransform.SetSizeDeltaY(shrineHeight);
            }
        } else if (mapHandler.CurrentAreaIndex == 3 && mapLevelIndex == 0)
        {
            // Reached only when area 3's first row isn't also the second-to-last level, which
            // takes the branch above instead.
            nodeRow.padding.top = firstRowAstreaLevelPaddingTop;
            rectTransform.SetSizeDeltaY(firstRowAstreaLevelHeight);
        }
        
        // Boss row in area 3: its top padding depends on how many nodes the level just before it
        // has.
        if (mapHandler.CurrentAreaIndex == 3 && firstOrDefault == NodeEnum.BATTLEBOSS)
        {
            // With one node on the previous level, both padding and height change; otherwise only
            // padding changes, so the height from the earlier passes stays.
            if (mapHandler.Map.MapLevels[mapLevelIndex - 1].NodeDatas.Count == 1)
            {
                nodeRow.padding.top = astreaPaddingTopOneOracleBeforeHer;
                rectTransform.SetSizeDeltaY(astreaHeightOneOracleBeforeHer);
            }
            else
            {
                nodeRow.padding.top = astreaPaddingTop;
            }
        }
    }
}
