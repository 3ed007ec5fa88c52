using System.Text.RegularExpressions;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Adjusts effect phrases whose amount and effect name are filled separately ("receive {0}
    /// {1}", "recibe {0} de {1}") for the cases where one text already holds both, such as the
    /// infinity phrase. ReplacePreposition drops the effect slot and the words joining it to the
    /// amount slot, so the template needs only {0}.
    /// </summary>
    [CreateAssetMenu(fileName = "EffectCustomDescription", menuName = "Data/Localization/EffectCustomDescription", order = 0)]
    public class EffectCustomDescription : ScriptableObject
    {
        private static readonly Regex amountSlot = new Regex(@"\{0(:[^}]*)?\}");
        private static readonly Regex effectSlot = new Regex(@"\{1(:[^}]*)?\}");

        public string ReplacePreposition(string template)
        {
            Match effect = effectSlot.Match(template);
            if (!effect.Success)
            {
                return template;
            }

            Match amount = amountSlot.Match(template);
            if (!amount.Success)
            {
                return template.Remove(effect.Index, effect.Length);
            }

            if (amount.Index < effect.Index)
            {
                // "{0} de {1}": everything after the amount slot up to the end of the effect slot.
                int start = amount.Index + amount.Length;
                return template.Remove(start, effect.Index + effect.Length - start);
            }

            // "{1} {0}": the effect slot and what follows it, up to the amount slot.
            return template.Remove(effect.Index, amount.Index - effect.Index);
        }
    }
}
