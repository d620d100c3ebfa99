/*
 * A static logging gate over Unity's Debug.Log: each method prints its prefixed message only when
 * its own level is at or above the shared level field.
 */
namespace Okey.Business.util
{
    using UnityEngine;

    public class Log : MonoBehaviour
    {
        /// <summary>
        /// The default DEBUG lets all four methods print; setting WARN silences debug and info.
        /// </summary>
        public static Level level = Level.DEBUG;

        public enum Level
        {
            DEBUG,
            INFO,
            WARN,
            ERROR,
            FATAL
        }

        public static void debug(string s)
        {
            // Compares by enum order, so debug prints only while level is DEBUG.
            if (Level.DEBUG.CompareTo(level) >= 0)
            {
                Debug.Log("DEBUG : " + s);
            }
        }

        public static void info(string s)
        {
            if (Level.INFO.CompareTo(level) >= 0)
            {
                Debug.Log("INFO  : " + s);
            }
        }

        public static void warn(string s)
        {
            if (Level.WARN.CompareTo(level) >= 0)
            {
                Debug.Log("WARN  : " + s);
            }
        }

        public static void error(string s)
        {
            if (Level.ERROR.CompareTo(level) >= 0)
            {
                Debug.Log("ERROR  : " + s);
            }
        }
    }
}
