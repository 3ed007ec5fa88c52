/*
 * Appends each received text as a new line to an on-screen text area.
 */
using Astrea;
using TMPro;
using UnityEngine;

public class DebugLog : MonoBehaviour
{
    [SerializeField] private TMP_Text textArea;

    public void OnDebugLogEvent(string text)
    {
        textArea.text += $"{text}\n";
    }
}
