// The battle scene's reward panels of a won battle: the dice reward (three die cards and
// Skip), the blessing reward (three blessings and Skip) and the sentinel reward (three sentinels
// and Skip; the sentinel taken joins the run's). Each reward asset instantiates its panel from the prefab set here, as the asset's
// prefab field would hold it; a card clicked is picked (pointer down) and confirmed (its onClick).
using System.Collections.Generic;
using Astrea;
using DG.Tweening;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Void = GalreNia.Events.Void;

namespace Start
{
    /// <summary>
    /// Builds the battle reward panels and the effects around them into the scene. Build is the
    /// only entry point. Each private builder returns one panel prefab, and Build hands that prefab
    /// to every reward asset of the matching type, so all of those assets share the same panel
    /// object.
    /// </summary>
    public static class RewardsPart
    {
        /// <summary>
        /// The number of cards every reward panel builds. Each builder sizes its instances array to
        /// it, and RewardCard places card i at x = i * 100, so the three cards sit at x 0, 100 and
        /// 200.
        /// </summary>
        const int Cards = 3;

        /// <summary>
        /// The steps run in a fixed order. The scene's PoolHandler is found first because the 3D
        /// die, the star shards effect and the receive-die animation are all added to it. Each
        /// panel prefab is built once, before the loop that sets it on the assets, so every asset
        /// of a type points at the same prefab.
        /// </summary>
        public static void Build()
        {
            // Passing true lets FindObjectOfType also search inactive objects, so a pool on a
            // disabled object is still found. Every AddPool here and the sentinel listener below
            // go through this one pool.
            PoolHandler pool = Object.FindObjectOfType<PoolHandler>(true);
            pool.AddPool(DiceCards.Dice3DPrefab());

            // Star shards (gold) gained burst where the HUD's shards show.
            GameObject shardsVfx = EngineHost.CreatePrefab("GainStarShardsVFX");
            shardsVfx.AddComponent<ParticleSystem>();
            pool.AddPool(shardsVfx);
            // The same pooled object is stored on the player data asset, so the prefab the pool
            // holds and the one the field spawns are the same.
            SceneKit.Asset<PlayerData>("Player/PlayerData").Set("gainStarShardsVFX", shardsVfx);
            // AssignTransform publishes this object's transform through the shared
            // TransformReference asset, which is how code outside this object learns where the
            // spot is.
            SceneKit.Make("StarShardsPosition").AddComponent<AssignTransform>().transformReference = SceneKit.Asset<TransformReference>("Variables/StarShardsTransformReference");

            GameObject dicePanel = DiceRewardPanelPrefab();
            // AssetPaths lists every asset of the type, so another DiceReward asset needs no
            // change here. If there are none, the prefab is built but set on nothing.
            foreach (string path in SceneKit.AssetPaths(typeof(DiceReward)))
                SceneKit.Asset<DiceReward>(path).Set("diceRewardPanelPrefab", dicePanel);
            // A blessing gained shows its effect over the HUD's blessings before it joins them.
            OmensPanel omensPanel = Object.FindObjectOfType<OmensPanel>(true);
            // The effect is set only while the panel's field is still empty, so an effect already
            // assigned is kept. The field is read through SceneKit.Get and cast with as, so a
            // value that is not a GameObject also counts as empty.
            if (omensPanel != null && SceneKit.Get(omensPanel, "gainingBlessingVFX") as GameObject == null)
                omensPanel.Set("gainingBlessingVFX", GainingBlessingVfxPrefab());
            // The panel's object listens for the OnDestroyRandomOmen event asset and calls the
            // panel's own response.
            SceneParts.OnVoid(omensPanel.gameObject, "Events/OnDestroyRandomOmen", omensPanel.OnDestroyRandomOmen);
            GameObject blessingPanel = OmenRewardPanelPrefab();
            foreach (string path in SceneKit.AssetPaths(typeof(OmenReward)))
                SceneKit.Asset<OmenReward>(path).Set("omenRewardPanelPrefab", blessingPanel);
            GameObject sentinelPanel = CompanionRewardPanelPrefab();
            foreach (string path in SceneKit.AssetPaths(typeof(CompanionReward)))
                SceneKit.Asset<CompanionReward>(path).Set("companionRewardPanelPrefab", sentinelPanel);
            // The dice gained at random fly to the dice pool.
            GameObject receiveDie = EngineHost.CreatePrefab("ReceiveDiceAnimation");
            // The component is what makes the prefab animate. The same object goes into the pool
            // and into the GainDiceAnimation asset's field, so what the asset spawns is what the
            // pool holds.
            receiveDie.AddComponent<ReceiveDiceAnimation>();
            pool.AddPool(receiveDie);
            SceneKit.Asset<Pririria.GainDiceAnimation>("Rewards/GainDiceAnimation").Set("receiveDiceAnimationPrefab", receiveDie);
            // All hearts recovered (the Corrupted Oracle's battle reward), with their particles.
            SceneKit.Asset<RecoverAllHeartsReward>("Rewards/RecoverAllHeartsReward")
                .Set("recoverHeartParticlesPrefab", EngineHost.CreatePrefab("RecoverAllHeartsParticles").AddComponent<ParticleSystem>().gameObject);
            // The HUD's hearts are found with inactive objects included, and their object listens
            // for OnRecoverAllHearts, so the reward's event reaches them.
            PlayerHearts playerHearts = Object.FindObjectOfType<PlayerHearts>(true);
            SceneParts.OnVoid(playerHearts.gameObject, "Events/OnRecoverAllHearts", playerHearts.OnRecoverAllHearts);
            // A sentinel taken from a reward (or from the debug tools) joins the run's sentinels.
            SceneParts.Listen<RuntimeCompanionListener, UnityRuntimeCompanionEvent>(pool.gameObject, "Events/OnRuntimeCompanionRewardChosen")
                .AddListener(SceneKit.Asset<CurrentCompanions>("Player/CurrentCompanions").AddCompanion);
            // The keyboard or gamepad drivers of the victory panel and the reward panels.
            Transform joystickInputs = SceneKit.Make("RewardsJoystickInput").transform;
            // All four drivers are children of one RewardsJoystickInput object. The sentinel
            // driver's object is named SentinelRewardJoystickInput, while its type is
            // CompanionRewardJoystickInput.
            SceneKit.Make<BattleVictoryJoystickInput>("BattleVictoryJoystickInput", joystickInputs);
            SceneKit.Make<DiceRewardJoystickInput>("DiceRewardJoystickInput", joystickInputs);
            SceneKit.Make<BlessingRewardJoystickInput>("BlessingRewardJoystickInput", joystickInputs);
            SceneKit.Make<CompanionRewardJoystickInput>("SentinelRewardJoystickInput", joystickInputs);
        }

        // ---- The dice reward: pick one die into the pool, or skip. ----

        static GameObject DiceRewardPanelPrefab()
        {
            // PanelRoot gives back a root that already carries a FadeCanvasGroup, which the panel
            // reads back with GetComponent below.
            GameObject root = SceneParts.PanelRoot("DiceRewardPanel");
            DiceRewardPanel panel = root.AddComponent<DiceRewardPanel>();
            Transform cards = SceneParts.Rect("DiceRewards", root.transform);
            // The cards' order in this array is the order the panel fills them in, and it matches
            // their places from left to right.
            DiceRewardInstance[] instances = new DiceRewardInstance[Cards];
            for (int i = 0; i < Cards; i++)
            {
                Button card = SceneParts.MakeButton("DiceReward" + (i + 1), cards, null);
                RewardCard(card, i);
                // FillCard puts the die preview on a Die child of the card, and the instance shows
                // the offered die there.
                DicePreview preview = DiceCards.FillCard(SceneParts.Rect("Die", card.transform).gameObject, false);
                // Every card raises the one OnDiceRewardChosen event asset, and the panel listens
                // for that event below, so the panel learns the choice through the event rather
                // than from the card. The hide list is an empty array, not null.
                instances[i] = card.Add<DiceRewardInstance>()
                    .Set("outlineImage", SceneKit.Make<Image>("Outline", card.transform))
                    .Set("dicePreview", preview)
                    .Set("diceClicker", SceneKit.Make("DiceClicker", card.transform))
                    .Set("OnDiceRewardChosen", SceneKit.Asset<DiceEvent>("Events/OnDiceRewardChosen"))
                    .Set("gameObjectsToHideWhenBought", new GameObject[0]);
                // A click confirms the card. Picking happens earlier, on pointer down, so a
                // confirm always follows a pick of the same card.
                card.onClick.AddListener(instances[i].OnConfirmRewardButtonPressed);
            }
            // Each panel gets a single Skip button, placed at y -100 under the card row.
            SkipRewardButton skip = SkipButton(root.transform);
            // Set returns the component so the calls can chain. Fields are set by name, so each
            // string must match the panel's field exactly.
            panel.Set("fadeCanvasGroup", root.GetComponent<FadeCanvasGroup>())
                .Set("diceRewardInstances", instances)
                .Set("skipRewardButton", skip)
                .Set("playerAllDice", SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool"))
                .Set("diceRewardPanelReference", SceneKit.Asset<GameObjectReference>("Variables/DiceRewardPanelReference"));

            // The listeners sit on the root, so each copy of the prefab answers the shared events
            // with its own panel and cards.
            SceneParts.Listen<ListDiceListener, UnityListDiceEvent>(root, "Events/OnDiceRewardsGenerated").AddListener(panel.OnDiceRewardsGenerated);
            SceneParts.Listen<DiceListener, UnityDiceEvent>(root, "Events/OnDiceRewardChosen").AddListener(panel.OnDiceRewardChosen);
            // One Skip event feeds both the panel and its cards. The panel's response is added
            // first, then the cards' responses in array order.
            UnityVoidEvent skipped = SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnSkipRewardButtonPressed");
            skipped.AddListener(panel.Skip);
            foreach (DiceRewardInstance instance in instances) skipped.AddListener(instance.Skip);
            // WirePrefab runs only after every component and listener has been added, so it sees
            // the finished panel.
            SceneKit.WirePrefab(root);
            return root;
        }

        // ---- The blessing reward: pick one blessing, or skip. ----

        static GameObject OmenRewardPanelPrefab()
        {
            // Built the same way as the dice panel, but with blessing cards, blessing events and
            // one extra non-skippable event.
            GameObject root = SceneParts.PanelRoot("BlessingRewardPanel");
            OmenRewardPanel panel = root.AddComponent<OmenRewardPanel>();
            Transform cards = SceneParts.Rect("BlessingRewards", root.transform);
            OmenRewardInstance[] instances = new OmenRewardInstance[Cards];
            for (int i = 0; i < Cards; i++)
            {
                Button card = SceneParts.MakeButton("BlessingReward" + (i + 1), cards, null);
                RewardCard(card, i);
                // BlessingRewardCard builds the card's content and its OmenRewardInstance, which
                // raises the event named here when chosen. The epic shop passes a different event
                // for the same kind of card.
                instances[i] = SceneParts.BlessingRewardCard(card.gameObject, "Events/OnOmenRewardChosen");
                card.onClick.AddListener(instances[i].OnConfirmRewardButtonPressed);
            }
            SkipRewardButton skip = SkipButton(root.transform);
            // Unlike the dice panel, this panel takes Skip as a GameObject rather than as the
            // SkipRewardButton component.
            panel.Set("fadeCanvasGroup", root.GetComponent<FadeCanvasGroup>())
                .Set("omenRewardInstances", instances)
                .Set("skipButton", skip.gameObject)
                .Set("omenRewardPanelReference", SceneKit.Asset<GameObjectReference>("Variables/OmenRewardPanelReference"))
                .Set("playerCurrentOmens", SceneKit.Asset<PlayerCurrentOmens>("Player/PlayerCurrentOmens"));

            SceneParts.Listen<ListOmenDataListener, UnityListOmenDataEvent>(root, "Events/OnOmenRewardsGenerated").AddListener(panel.OnOmenRewardsGenerated);
            SceneParts.Listen<OmenDataListener, UnityOmenDataEvent>(root, "Events/OnOmenRewardChosen").AddListener(panel.OnOmenRewardChosen);
            // Of the three panels, only this one listens for OnNonSkippableOmen, and it routes the
            // event to its NonSkippable response.
            SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnNonSkippableOmen").AddListener(panel.NonSkippable);
            UnityVoidEvent skipped = SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnSkipRewardButtonPressed");
            skipped.AddListener(panel.Skip);
            // The cards hear Skip after the panel does, because they are added after it.
            foreach (OmenRewardInstance instance in instances) skipped.AddListener(instance.Skip);
            SceneKit.WirePrefab(root);
            return root;
        }

        // ---- The sentinel reward: take one sentinel (its die shown), or skip. ----

        static GameObject CompanionRewardPanelPrefab()
        {
            // Built the same way as the other two panels, with sentinel cards whose click goes
            // through a separate button component.
            GameObject root = SceneParts.PanelRoot("SentinelRewardPanel");
            CompanionRewardPanel panel = root.AddComponent<CompanionRewardPanel>();
            Transform cards = SceneParts.Rect("SentinelRewards", root.transform);
            CompanionRewardInstance[] instances = new CompanionRewardInstance[Cards];
            for (int i = 0; i < Cards; i++)
            {
                Button card = SceneParts.MakeButton("SentinelReward" + (i + 1), cards, null);
                RewardCard(card, i);
                // REWARD marks the card as a battle reward card. The sentinel shop's cards use the
                // same component with other types.
                instances[i] = card.Add<CompanionRewardInstance>()
                    .Set("companionRewardInstanceType", CompanionRewardInstanceType.REWARD)
                    .Set("dicePreview", DiceCards.FillCard(SceneParts.Rect("Die", card.transform).gameObject, false))
                    .Set("companionNameText", SceneKit.Make<TextMeshProUGUI>("Name", card.transform))
                    .Set("companionLevelText", SceneKit.Make<TextMeshProUGUI>("Level", card.transform))
                    .Set("gameObjectsToHideWhenBought", new GameObject[0])
                    .Set("OnCompanionRewardChosen", SceneKit.Asset<RuntimeCompanionEvent>("Events/OnRuntimeCompanionRewardChosen"));
                // The outline and the confirm live on a separate CompanionRewardButton that points
                // at the instance, so the click goes to the button and not to the instance.
                CompanionRewardButton button = card.Add<CompanionRewardButton>()
                    .Set("outlineImage", SceneKit.Make<Image>("Outline", card.transform))
                    .Set("companionRewardInstance", instances[i]);
                card.onClick.AddListener(button.OnConfirmRewardButtonPressed);
            }
            SkipRewardButton skip = SkipButton(root.transform);
            panel.Set("fadeCanvasGroup", root.GetComponent<FadeCanvasGroup>())
                .Set("companionRewardInstances", instances)
                .Set("skipRewardButton", skip)
                .Set("companionRewardPanelReference", SceneKit.Asset<GameObjectReference>("Variables/CompanionRewardPanelReference"));

            SceneParts.Listen<ListRuntimeCompanionListener, UnityListRuntimeCompanionEvent>(root, "Events/OnRuntimeCompanionRewardsGenerated").AddListener(panel.OnRuntimeCompanionRewardsGenerated);
            SceneParts.Listen<RuntimeCompanionListener, UnityRuntimeCompanionEvent>(root, "Events/OnRuntimeCompanionRewardChosen").AddListener(panel.OnCompanionRewardChosen);
            UnityVoidEvent skipped = SceneParts.Listen<VoidListener, UnityVoidEvent>(root, "Events/OnSkipRewardButtonPressed");
            skipped.AddListener(panel.Skip);
            // The cards' Skip responses are on their CompanionRewardButton components, which are
            // reached from each instance through GetComponent.
            foreach (CompanionRewardInstance instance in instances) skipped.AddListener(instance.GetComponent<CompanionRewardButton>().Skip);
            SceneKit.WirePrefab(root);
            return root;
        }

        /// <summary>
        /// The effect has a sprite for the blessing and an empty particle list for each kind. The
        /// Common and Rare tier assets are set as the star tier and the black hole tier.
        /// </summary>
        static GameObject GainingBlessingVfxPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("GainingBlessingVFX");
            root.AddComponent<GainingBlessingVFX>()
                .Set("blessingSpriteRenderer", SceneKit.Make<SpriteRenderer>("Blessing", root.transform))
                .Set("starBlessingParticles", new GameObject[0])
                .Set("blackHoleBlessingParticles", new GameObject[0])
                .Set("eventBlessingParticles", new GameObject[0])
                .Set("starBlessingTier", SceneKit.Asset<OmenTier>("Blessings/Tiers/Common"))
                .Set("blackHoleTier", SceneKit.Asset<OmenTier>("Blessings/Tiers/Rare"));
            return root;
        }

        // ---- Pieces ----

        // A card's zoom, which the keyboard or gamepad driver moves over, in a row left to right.
        static void RewardCard(Button card, int index)
        {
            // The zoom component is the thing the keyboard or gamepad driver moves between.
            DiceCards.Zoomable<RewardZoomableInstance>(card.gameObject);
            // For example, index 2 puts the card at x 200, the right end of the row.
            card.transform.localPosition = new Vector3(index * 100f, 0f, 0f);
        }

        static SkipRewardButton SkipButton(Transform parent)
        {
            // SceneParts.Zoomable makes the Skip object with the Reward_Skip text key, and its
            // Button is fetched so the skip component can be attached to it.
            Button button = SceneParts.Zoomable<MouseOverButtons>("SkipReward", parent, "Reward_Skip").GetComponent<Button>();
            button.transform.localPosition = new Vector3(0f, -100f, 0f);
            SkipRewardButton skip = button.Add<SkipRewardButton>()
                .Set("button", button)
                .Set("OnSkipRewardButtonPressed", SceneKit.Asset<VoidEvent>("Events/OnSkipRewardButtonPressed"));
            // A click calls SkipRewardButtonPressed, and the component raises the
            // OnSkipRewardButtonPressed asset it was given just above.
            button.onClick.AddListener(skip.SkipRewardButtonPressed);
            return skip;
        }

        // ---- The responses a scene wires, bound to the component so a copy calls its own. ----

        static void Skip(this DiceRewardPanel panel, Void _) => panel.OnSkipRewardButtonPressed();
        /// <summary>
        /// Each response takes the event's Void argument and drops it, then calls the component's
        /// method that takes no argument. Because it is an extension method on the component, the
        /// delegate carries that component, so AddListener(instance.Skip) targets that card.
        /// </summary>
        static void Skip(this DiceRewardInstance card, Void _) => card.OnSkipRewardButtonPressed();
        static void Skip(this OmenRewardPanel panel, Void _) => panel.OnSkipRewardButtonPressed();
        static void Skip(this OmenRewardInstance card, Void _) => card.OnSkipRewardButtonPressed();
        /// <summary>
        /// Turns the OnNonSkippableOmen event's Void argument into a call to the panel's
        /// OnNonSkippableOmen.
        /// </summary>
        static void NonSkippable(this OmenRewardPanel panel, Void _) => panel.OnNonSkippableOmen();
        static void Skip(this CompanionRewardPanel panel, Void _) => panel.OnSkipRewardButtonPressed();
        /// <summary>
        /// This is the response that CompanionRewardPanelPrefab hooks to each card's button for
        /// Skip.
        /// </summary>
        static void Skip(this CompanionRewardButton card, Void _) => card.OnSkipRewardButtonPressed();
    }
}
