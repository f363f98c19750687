/*
 * Thin wrappers over Unity's Debug logging, gated by IsDebug; since that constant is true, each
 * call forwards to Debug.Log, LogWarning or LogError. The two-argument forms join both values with
 * one space, so Log("size", 5) prints "size 5".
 */
using UnityEngine;

namespace GartaTixWASM.GartaTixPreview
{
    public static class Logger
    {
        /// <summary>
        /// Because this is a const, setting it to false makes every method return before logging.
        /// </summary>
        public const bool IsDebug = true;

        public static void Log(object message)
        {
            if (!IsDebug)
                return;
            Debug.Log(message);
        }

        public static void Log(object message1, object message2)
        {
            if (!IsDebug)
                return;
            Debug.Log(message1 + " " + message2);
        }

        public static void LogWarning(object message)
        {
            if (!IsDebug)
                return;
            Debug.LogWarning(message);
        }

        public static void LogWarning(object message1, object message2)
        {
            if (!IsDebug)
                return;
            Debug.LogWarning(message1 + " " + message2);
        }

        public static void LogError(object message)
        {
            if (!IsDebug)
                return;
            Debug.LogError(message);
        }

        public static void LogError(object message1, object message2)
        {
            if (!IsDebug)
                return;
            Debug.LogError(message1 + " " + message2);
        }
    }
}
