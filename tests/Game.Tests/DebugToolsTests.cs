using System;
using Astrea;
using Astrea.RunModifiers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A run modifier toggled on in a debug build's main menu changes the next run.
    public class DebugToolsTests
    {
        [Fact]
        public void RunModifierToggledOnInTheMainMenuIsActiveInTheNextRun()
        {
            Environment.SetEnvironmentVariable("ASTREA_DEBUG_BUILD", "1");
            try
            {
                TestGame.Start();
                // Past the tutorial by the debug hotkey, then the modifier's toggle and a new run.
                TestGame.Type("click Yes", "click Skip", "key LeftControl+LeftShift+F5");
                Assert.True(Resources.Load<SaveSystem>("Save/SaveSystem").PlayerAlreadyPlayedTutorial());
                TestGame.Type("click RunModifiersDebugButton", "click DoubleStarShards", "click Title", "click NewGame", "click Moonie", "click Play");

                // The new run's modifiers: the one toggled on, and no other.
                Assert.Equal(GameScenesUtils.BATTLE_SCENE, TestGame.SceneIndex);
                RunModifiersManager runModifiers = ReferenceSingleton<RunModifiersManager>.Instance;
                Assert.True(runModifiers.DoubleStarShardsRunModifierActive);
                Assert.False(runModifiers.DiceCantBeSkippedRunModifierActive);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ASTREA_DEBUG_BUILD", null);
            }
        }
    }
}
