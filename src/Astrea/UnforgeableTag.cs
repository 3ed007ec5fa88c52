/*
 * Tag whose name comes from a dedicated localization call, ignoring tagID and the custom key; the
 * description is inherited.
 */
using Astrea;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "UnforgeableTag", menuName = "Data/Battle/Battle Actions/Tags/UnforgeableTag", order = 0)]

    public class UnforgeableTag : Tag
    {
        public override string GetTagName()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedUnforgeableTagName();
        }
    }
}
