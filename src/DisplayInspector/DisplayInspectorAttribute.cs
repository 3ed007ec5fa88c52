/*
 * Property attribute with one public flag, DisplayScript, taken from the constructor and true by
 * default.
 */
using UnityEngine;
 
namespace DisplayInspector
{
    public class DisplayInspectorAttribute : PropertyAttribute
    {
        public bool DisplayScript;
        // Optional switch to keep/discard script field
        public DisplayInspectorAttribute(bool displayScriptField = true)
        {
            DisplayScript = displayScriptField;
        }
    }
}
