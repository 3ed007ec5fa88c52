// The battle scene's statistics: SaveRunStatsComponent, which the end of a run calls to
// count the run's statistics per character and add it to the run history, and the HUD's RunTimer,
// shown when the gameplay setting turns it on. The run's achievements are data assets that the
// scene's components hold (filled by SceneKit.Wire from data/Achievements by field name).
using System.Reflection;
using Astrea;
using GalreNia;
using TMPro;
using UnityEngine;

namespace Start
{
    public static class StatsPart
    {
        public static void Build()
        {
            // Each statistic field is the asset of the same name under data/Statistics; the run's
            // own data (path, blessings, sentinels, pool, score) are the run's assets.
            SaveRunStatsComponent saveRunStats = SceneKit.Make<SaveRunStatsComponent>("SaveRunStats")
                .Set("saveSystem", SceneParts.SaveSystem)
                .Set("runStatsData", SceneKit.Asset<RunStatsData>("Save/RunStatsData"))
                .Set("playerRunData", SceneKit.Asset<PlayerRunData>("Player/PlayerRunData"))
                .Set("playerData", SceneKit.Asset<PlayerData>("Player/PlayerData"))
                .Set("path", SceneKit.Asset<MapHistory>("Map/MapHistory"))
                .Set("blessings", SceneKit.Asset<PlayerCurrentOmens>("Player/PlayerCurrentOmens"))
                .Set("sentinels", SceneKit.Asset<CurrentCompanions>("Player/CurrentCompanions"))
                .Set("dicePool", SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool"))
                .Set("playerScoreXPData", SceneKit.Asset<PlayerScoreXPData>("Player/PlayerScoreXPData"));
            foreach (FieldInfo field in typeof(SaveRunStatsComponent).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (typeof(StatisticsData).IsAssignableFrom(field.FieldType))
                    field.SetValue(saveRunStats, Resources.Load("Statistics/" + char.ToUpperInvariant(field.Name[0]) + field.Name.Substring(1), field.FieldType));
            }

            // The run's time counts once the scene has loaded: on the map, or in the battle a
            // continued run resumes.
            GameStateManager gameStateManager = Object.FindObjectOfType<GameStateManager>(true);
            SceneParts.OnVoid(gameStateManager.gameObject, "Events/OnStartMapState", () => gameStateManager.SetLoading(false));
            SceneParts.OnVoid(gameStateManager.gameObject, "Events/OnBattleSceneInitializedOnBattle", () => gameStateManager.SetLoading(false));

            // The run timer in the HUD's upper right, faded in when the setting is on.
            RectTransform runTimer = SceneParts.Rect("RunTimer");
            runTimer.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            RunTimer timer = runTimer.gameObject.AddComponent<RunTimer>()
                .Set("runTimerTMP", SceneKit.Make<TextMeshProUGUI>("Time", runTimer))
                .Set("fadeCanvasGroup", runTimer.gameObject.AddComponent<FadeCanvasGroup>())
                .Set("playerRunData", SceneKit.Asset<PlayerRunData>("Player/PlayerRunData"))
                .Set("saveSystem", SceneParts.SaveSystem);
            SceneParts.OnVoid(runTimer.gameObject, "Events/OnShowRunTimer", timer.OnShowRunTimer);
            SceneParts.OnVoid(runTimer.gameObject, "Events/OnHideRunTimer", timer.OnHideRunTimer);
        }
    }
}
