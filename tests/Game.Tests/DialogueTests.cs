using System.Linq;
using Astrea;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The units speak in bubbles in a run's first battle: the enemy its start-of-battle
    // line, and the player a warning when End Turn is hovered with the sentinels' dice and the
    // virtues unused.
    public class DialogueTests
    {
        [Fact]
        public void TheUnitsSpeakInBubblesInARunsFirstBattle()
        {
            TestGame.StartRun(7);
            TestGame.Type("click Node_0_0");
            Assert.Equal("Wisp_StartOfBattle", BubbleLine());

            TestGame.Type("hover EndTurn");
            Assert.Equal("SentinelsDieNotUsedWarning\nVirtuesNotUsedWarning", BubbleLine());
        }

        // The line of the bubble shown last (back in the pool once it has hidden).
        static string BubbleLine() => EngineHost.AllGameObjects(true).Single(o => o.name == "SpeechBubble").GetComponentInChildren<TMP_Text>(true).text;
    }
}
