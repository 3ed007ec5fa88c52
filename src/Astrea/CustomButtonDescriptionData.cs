/*
 * Base lookup hooks that ButtonDescriptionData calls with the computed key. Both return an empty
 * string unless a subclass overrides them.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;


namespace Astrea
{
    public class CustomButtonDescriptionData : ScriptableObject
    {
        public virtual string GetLocalizedDescription(string id)
        {
            return "";
        }
    }

    public class CustomButtonNameData : ScriptableObject
    {
        public virtual string GetLocalizedName(string id)
        {
            return "";
        }
    }

}
