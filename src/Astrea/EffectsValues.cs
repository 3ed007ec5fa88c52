using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Here are our effects values, used that way in order to
    /// have a more secure way to set our effects values
    /// </summary>
    public class EffectsValues : MonoBehaviour
    {
        /// <summary>
        /// Sets the effect value to infinity. It is mainly used for the combat log to show a infinity symbol
        /// </summary>
        public static int INFINITY = 100000000;
        
        /// <summary>
        /// Sets the effect value to -2, meaning it has no value at all and it does not exists
        /// </summary>
        public static int NO_VALUE = -2;
        /// <summary>
        /// Text form of NO_VALUE, for places that store or compare effect values as strings.
        /// </summary>
        public static string NO_VALUE_STRING => NO_VALUE.ToString();
        
        /// <summary>
        /// Sets the effect value to -2, meaning it has no more purifications. It is used when an effect has the
        /// logic of always adding new stacks every time this effect should be removed.
        /// </summary>
        public static int INFINITY_PURIFY = -2;
        
        /// <summary>
        /// Sets the effect value to -1, meaning it has no value at all and it does not exists. It is used for
        /// unlockables effects in the collection gallery.
        /// </summary>
        public static int UNLOCKABLES_VALUE = -1;

        /// <summary>
        /// No stacks of an effect.
        /// </summary>
        public static int ZERO = 0;

        /// <summary>
        /// Marks an effect as activated in the lists of activated effects.
        /// </summary>
        public static bool ACTIVATED = true;
    }
}
