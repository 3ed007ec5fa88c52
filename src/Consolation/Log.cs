/*
 * Holds one captured log entry with a repeat count, and supplies an equality check and a
 * length-capped message for display.
 */
using UnityEngine;

namespace Consolation
{
    internal struct Log
    {
        public int count;
        public string message;
        public string stackTrace;
        public LogType type;
        /// <summary>
        /// Longer messages are cut to exactly this many characters; null or empty ones are returned
        /// unchanged.
        /// </summary>
        const int maxMessageLength = 16382;

        /// <summary>
        /// Compares message, stack trace and type but not count, so entries that differ only in
        /// count still match.
        /// </summary>
        public bool Equals(Log log)
        {
            return message == log.message && stackTrace == log.stackTrace && type == log.type;
        }

        public string GetTruncatedMessage()
        {
            if (string.IsNullOrEmpty(message))
            {
                return message;
            }
            else if (message.Length > maxMessageLength)
            {
                // StackOverflowException can occur in Unity's UILineInfo.GetNextLine(string, int) when trying to draw very large strings
                // https://issuetracker.unity3d.com/issues/stackoverflowexception-occurs-in-event-system-when-string-is-too-large-to-be-drawn-by-imgui-control
                return message.Substring(0, maxMessageLength);
            }
            return message;
        }
    }
}
