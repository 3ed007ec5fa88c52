/*
 * Builds the omens offered as a battle reward and passes them to the rewards panel through an
 * event. GetReward takes one of three paths: a single fixed omen, a fixed list, or a random draw
 * from the current character's unlocked omens of the configured tier. The random draw drops omens
 * that are already owned, were just offered, are muted for this chapter, or cannot be used with
 * the current companions or runes. It then pops the requested amount. JustShuffledOmenData carries
 * the last offer between calls, and it decides both the reseeding and the spawn delay.
 */
using System;
using System.Collections.Generic;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea {
  [CreateAssetMenu(fileName = "OmenReward", menuName = "Data/Rewards/OmenReward")]
  public class OmenReward : Reward {
    [Header("Omen Reward")]
    [SerializeField] OmenTier omenTier;
    [SerializeField] OmensListsList omensListsList;
    [SerializeField] ListOmenDataEvent OnOmenRewardsGenerated;
    [SerializeField] PlayerCurrentOmens playerCurrentOmens;
    [SerializeField] int omenRewardAmount;
    [SerializeField] GameObject omenRewardPanelPrefab;
    [SerializeField] GameObjectReference omenRewardPanelReference;
    [SerializeField] GameObjectReference telescopeRewardPropGameObjectReference;
    [SerializeField] MapHandler mapHandler;
    [SerializeField] bool nonSkippableOmen;
    [SerializeField, ShowIf("nonSkippableOmen")] VoidEvent OnNonSkippableOmen;
    [SerializeField] bool specificOmenReward;
    [SerializeField, ShowIf("specificOmenReward")] OmenData specificOmenDataReward;
    [SerializeField, ShowIf("specificOmenReward")] bool dontUseOmenRewardPanel;
    [SerializeField, ShowIf("dontUseOmenRewardPanel")] OmenDataEvent OnOmenRewardChosenEvent;
    [SerializeField] bool enableSpecificOmenRewardList;
    [SerializeField, ShowIf("enableSpecificOmenRewardList")] List<OmenData> specificOmenRewardList = new();
    [SerializeField] bool meissaBattle;
    /// <summary>
    /// Holds the last random offer. GetOmens excludes these omens from the next draw, and while the
    /// list is non-empty the random path neither reseeds nor waits.
    /// </summary>
    [NonSerialized] public List<OmenData> JustShuffledOmenData = new();

    public override string GetRewardName() {
      return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(rewardName);
    }

    public override void GetReward() {
      if (specificOmenReward) {
        // Without the panel, the fixed omen is granted straight through the chosen event and
        // marked as discovered in the omen lists.
        if (dontUseOmenRewardPanel) {
          OnOmenRewardChosenEvent.Raise(specificOmenDataReward);
          omensListsList.BlessingDiscovered(specificOmenDataReward);
        }
        else {
          CheckIfOmenRewardsPanelSpawned();
          List<OmenData> list = new() {
            specificOmenDataReward
          };
          // On this path the non-skippable event is raised before the list event; the random path
          // raises it after.
          if (nonSkippableOmen) {
            OnNonSkippableOmen.Raise();
          }
          OnOmenRewardsGenerated.Raise(list);
        }
        return;
      }

      if (enableSpecificOmenRewardList) {
        CheckJustShuffledOmen();
        CheckSeed();
        CheckIfOmenRewardsPanelSpawned();
        List<OmenData> list = new();
        list.AddRange(specificOmenRewardList);
        // One random omen is inserted at index 1, so a fixed list [A, B] becomes [A, random, B].
        // The fixed list needs at least one entry, because InsertRange at index 1 on an empty list
        // throws.
        if (meissaBattle) {
          list.InsertRange(1, GetOmens(1));
        }
        OnOmenRewardsGenerated.Raise(list);
        return;
      }

      // The clear must come before CheckSeed. When the panel is gone, the old offer is dropped,
      // the count becomes zero, and the random state is reseeded from the map position and reward
      // count, so that position gives the same draw.
      CheckJustShuffledOmen();
      CheckSeed();

      // JustShuffledOmenData is set only after the list is raised, so the next call excludes
      // exactly this offer.
      Action omenRewardGeneratedAction = delegate () {
        CheckIfOmenRewardsPanelSpawned();
        List<OmenData> omens = GetOmens(omenRewardAmount);
        OnOmenRewardsGenerated.Raise(omens);
        JustShuffledOmenData = omens;
        if (nonSkippableOmen) {
          OnNonSkippableOmen.Raise();
        }
      };

      // A fresh offer waits 0.2 s. It waits 3.8 s when the telescope prop is active in the
      // hierarchy and reward animations are enabled. A reshuffle runs at once.
      if (JustShuffledOmenData.Count == 0) {
        float invokingTime = 0.2f;

        if (telescopeRewardPropGameObjectReference.value) {
          if (telescopeRewardPropGameObjectReference.value.activeInHierarchy) {
            invokingTime = ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation ? invokingTime : 3.8f;
          }
        }
        InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, invokingTime, () => {
          omenRewardGeneratedAction.Invoke();
        });
      }

      else {
        omenRewardGeneratedAction.Invoke();
      }
    }

    void CheckIfOmenRewardsPanelSpawned() {
      // The panel is created once and kept in the shared reference. Its canvas gets the main
      // camera.
      if (omenRewardPanelReference.value == null) {
        omenRewardPanelReference.value = Instantiate(omenRewardPanelPrefab);
        omenRewardPanelReference.value.GetComponent<Canvas>().worldCamera = Camera.main;
      }
    }

    void CheckSeed() {
      if (JustShuffledOmenData.Count == 0) {
        RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount());
      }
    }

    // Without an Omen rewards panel the previously shuffled Omens are discarded, so new Omen rewards get generated
    void CheckJustShuffledOmen() {
      if (omenRewardPanelReference.value == null) {
        JustShuffledOmenData.Clear();
      }
    }

    /// <summary>
    /// The filters below work on a copy, so the tier's source list is never altered.
    /// </summary>
    public List<OmenData> GetOmens(int omensAmount) {
      List<OmenData> omenDatas = ListExtensions.Duplicate(omensListsList.GetCurrentCharacterUnlockedOmenTierOmenDataList(omenTier).omenDatas);

      // Remove OmenDatas that PlayerCurrentOmens has
      for (int i = 0; i < playerCurrentOmens.RuntimeOmens.Count; i++) {
        omenDatas.Remove(playerCurrentOmens.RuntimeOmens[i].OmenData);
      }

      // Remove OmenDatas that JustShuffledOmenData has
      for (int i = 0; i < JustShuffledOmenData.Count; i++) {
        omenDatas.Remove(JustShuffledOmenData[i]);
      }

      // ChapterMute holds 1-based area numbers: at CurrentAreaIndex 0, any omen muting chapter 1
      // is dropped.
      omenDatas.RemoveAll((omen) => { return omen.ChapterMute.Contains(mapHandler.CurrentAreaIndex + 1); });

      // Remove ArtisanStaff if player doesn't have companions used as materials
      for (int i = 0; i < omenDatas.Count; i++) {
        // With no companions, only the first ArtisanStaff omen found is removed, and then the scan
        // stops.
        if (omenDatas[i] is ArtisanStaffOmenData && ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.RuntimeCompanions.Count == 0) {
          omenDatas.Remove(omenDatas[i]);
          break;
        }
      }

      // Remove the OnNewRuneOmens that have no fitting Rune slot
      for (int i = omenDatas.Count - 1; i >= 0; i--) {
        if (omenDatas[i] is OnNewRuneOmenData) {
          OnNewRuneOmenData data = omenDatas[i] as OnNewRuneOmenData;

          // If it's not going to "Add" a Rune and it's not going to "Replace All Runes" we simply check if it'll be on the correct Rune index
          if (!data.AddRune && !data.ReplaceAllRunes) {
            if (data.GetSpecificRuneIndex() == -1) {
              omenDatas.Remove(data);
            }
          }

          else if (data.AddRune) {
            // An omen that adds a rune while losing one is kept if either a fitting rune index or
            // an empty slot exists.
            if (data.LoseRune) {
              if (data.GetSpecificRuneIndex() == -1 && data.GetEmptyIndex() == -1) {
                omenDatas.Remove(data);
              }
            }

            // This only checks if there's a Rune empty slot available
            else {
              if (data.GetEmptyIndex() == -1) {
                omenDatas.Remove(data);
              }
            }
          }
        }
      }

      // The list has served as an exclusion list. The random path refills it with the result.
      JustShuffledOmenData.Clear();

      // Forces Boss Battles to have at least one that draws a die whenever one is available
      if (omenTier.Boss && omensAmount == 3) {
        List<OmenData> newOmenDatas = new();

        List<OmenData> drawDieOmens = new();
        for (int i = 0; i < omenDatas.Count; i++) {
          if (omenDatas[i].DrawAdditionalDieOmen) {
            drawDieOmens.Add(omenDatas[i]);
          }
        }
        if (drawDieOmens.Count == 0) {
          return omenDatas.PopRandom(omensAmount);
        }
        OmenData drawDieOmen = drawDieOmens.PickRandom(); // Pick one random Omen that draws a die
        omenDatas.Remove(drawDieOmen); // Remove it so it doesn't appear twice
        newOmenDatas.Add(drawDieOmen);
        newOmenDatas.AddRange(omenDatas.PopRandom(omensAmount - 1)); // Goes back to the original way to popping Omens randomly
        return newOmenDatas;
      }
      else {
        return omenDatas.PopRandom(omensAmount);
      }
    }
  }
}
