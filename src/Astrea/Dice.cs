using System;
using System.Collections.Generic;
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Base asset of every die: its name, tier and six faces. Battles never change the asset: they
    /// work on copies made by InstantiateScriptableObjectTryingToCopyDiceFacesModded.
    /// </summary>
    public class Dice : ScriptableObject
    {
        [Header("Dice Data")]
        public string DiceName;
        public DiceTier DiceTier;
        [SerializeField] private DiceFace[] diceFaces = new DiceFace[0];

        [Header("Runtime")]
        /// <summary>
        /// The die leaves the bag and discard at the end of the battle.
        /// </summary>
        public bool RemoveAfterBattle;

        /// <summary>
        /// A die created by a mod rather than loaded from an asset.
        /// </summary>
        [NonSerialized] [ShowNonSerializedField]
        public bool Mod;

        /// <summary>
        /// Faces given by a mod; when set they replace the asset's faces.
        /// </summary>
        [NonSerialized]
        public DiceFace[] DiceFacesModded;

        /// <summary>
        /// The array itself is returned, so writing an element changes this die. With modded
        /// false the asset's own faces are returned even when a mod replaced them.
        /// </summary>
        public DiceFace[] GetDiceFaces(bool modded = true)
        {
            if (modded && DiceFacesModded != null && DiceFacesModded.Length > 0)
            {
                return DiceFacesModded;
            }
            return diceFaces;
        }

        /// <summary>
        /// The die shows these faces from now on, whether or not it was modded.
        /// </summary>
        public void SetDiceFaces(DiceFace[] diceFaces)
        {
            this.diceFaces = diceFaces;

            if (DiceFacesModded != null && DiceFacesModded.Length > 0)
            {
                DiceFacesModded = diceFaces;
            }
        }

        /// <summary>
        /// New face objects with the same values, in the same order; null faces stay null.
        /// </summary>
        public DiceFace[] CopyDiceFacesAsNewInstances()
        {
            DiceFace[] faces = GetDiceFaces();
            DiceFace[] copies = new DiceFace[faces.Length];

            for (int i = 0; i < faces.Length; i++)
            {
                copies[i] = faces[i] == null ? null : new DiceFace(faces[i]);
            }
            return copies;
        }

        /// <summary>
        /// Copies the asset and gives the copy its own face objects, taken from the modded faces
        /// when there are any (Instantiate alone does not carry the non-serialized mod data). On
        /// the copy, GetDiceFaces(false) and GetDiceFaces() return the same array.
        /// </summary>
        public Dice InstantiateScriptableObjectTryingToCopyDiceFacesModded()
        {
            Dice copy = Instantiate(this);
            DiceFace[] faces = CopyDiceFacesAsNewInstances();

            copy.diceFaces = faces;
            copy.DiceFacesModded = DiceFacesModded != null && DiceFacesModded.Length > 0 ? faces : null;
            copy.Mod = Mod;

            return copy;
        }

        /// <summary>
        /// The forged faces (KeepChanges) with their index, as the save stores them: the forged
        /// (New) actions by name and their values.
        /// </summary>
        public List<DiceFaceSave> GetForgedFaces()
        {
            List<DiceFaceSave> forgedFaces = new List<DiceFaceSave>();
            DiceFace[] faces = GetDiceFaces();

            for (int i = 0; i < faces.Length; i++)
            {
                if (faces[i] == null || !faces[i].KeepChanges)
                {
                    continue;
                }

                DiceFaceSave diceFaceSave = new DiceFaceSave();
                diceFaceSave.FaceIndex = i;
                diceFaceSave.FaceName = faces[i].FaceName;
                diceFaceSave.BattleActionName = faces[i].NewBattleAction.name;
                diceFaceSave.ActionValue = faces[i].NewActionValue;
                diceFaceSave.EnableSecondAction = faces[i].EnableSecondAction && faces[i].NewSecondBattleAction != null;

                if (diceFaceSave.EnableSecondAction)
                {
                    diceFaceSave.SecondBattleActionName = faces[i].NewSecondBattleAction.name;
                    diceFaceSave.SecondActionValue = faces[i].NewSecondActionValue;
                }

                forgedFaces.Add(diceFaceSave);
            }
            return forgedFaces;
        }

        /// <summary>
        /// -1 when the face is not one of this die's faces.
        /// </summary>
        public int GetDiceFaceIndex(DiceFace diceFace)
        {
            return Array.IndexOf(GetDiceFaces(), diceFace);
        }

        public bool DiceHasAction(BattleAction battleAction)
        {
            DiceFace[] faces = GetDiceFaces();
            for (int i = 0; i < faces.Length; i++)
            {
                if (faces[i] == null)
                {
                    continue;
                }

                if (faces[i].BattleAction == battleAction)
                {
                    return true;
                }

                if (faces[i].EnableSecondAction && faces[i].SecondBattleAction == battleAction)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the owner's whole modifier list to every face.
        /// </summary>
        public void ToggleActionValueModifier(List<ActionValueModifier> actionValueModifiers)
        {
            DiceFace[] faces = GetDiceFaces();
            for (int i = 0; i < faces.Length; i++)
            {
                if (faces[i] != null)
                {
                    faces[i].ToggleActionValueModifier(actionValueModifiers);
                }
            }
        }

        public void ResetActionValueModifiers()
        {
            DiceFace[] faces = GetDiceFaces();
            for (int i = 0; i < faces.Length; i++)
            {
                if (faces[i] != null)
                {
                    faces[i].ResetActionValueModifiers();
                }
            }
        }

        /// <summary>
        /// Localization key of the name: "Iron Wall++" gives "IronWall". The tier adds the stars
        /// back when the name is shown.
        /// </summary>
        public string GetNameID()
        {
            return DiceName.Replace("+", "").Replace(" ", "");
        }

        /// <summary>
        /// Mod dice are not localized: their own name, without the tier's stars.
        /// </summary>
        public string GetModdedName()
        {
            return DiceName.Replace("+", "").Trim();
        }

        /// <summary>
        /// True for a die made by a mod and for an existing die whose faces a mod replaced.
        /// </summary>
        public bool IsModdedDie()
        {
            return Mod || (DiceFacesModded != null && DiceFacesModded.Length > 0);
        }
    }
}
