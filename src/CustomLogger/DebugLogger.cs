using UnityEngine;

namespace CustomLogger
{
    /// <summary>
    /// The game's log: a line names the object that wrote it, is coloured for the console and goes to
    /// Debug.Log, Debug.LogWarning or Debug.LogError.
    /// </summary>
    public static class DebugLogger
    {
        /// <summary>
        /// Lines below this priority are dropped by Log and Warning; Error ignores it.
        /// </summary>
        public static LogPriority MinPriority = LogPriority.Debug;

        public static void Log(object message)
        {
            Log(null, message);
        }

        public static void Log(object sender, object message, LogPriority priority)
        {
            Log(sender, message, LogColor.none, priority);
        }

        public static void Log(object sender, object message, LogColor color = LogColor.none, LogPriority priority = LogPriority.Default)
        {
            // Compared by the enum's numeric order, so a priority lower than MinPriority is
            // silently skipped.
            if (priority < MinPriority)
                return;
            Debug.Log(Format(sender, message, color));
        }

        public static void Warning(object sender, object message, LogColor color = LogColor.none, LogPriority priority = LogPriority.Default)
        {
            if (priority < MinPriority)
                return;
            Debug.LogWarning(Format(sender, message, color));
        }

        public static void Error(object sender, object message, LogColor color = LogColor.none, LogPriority priority = LogPriority.Default)
        {
            // No MinPriority check here: errors are always written, whatever priority is passed.
            Debug.LogError(Format(sender, message, color));
        }

        static string Format(object sender, object message, LogColor color)
        {
            // A null sender gives no "[...] " prefix.
            string text = (sender != null ? "[" + SenderName(sender) + "] " : "") + message;
            if (color == LogColor.none)
                return text;
            return "<color=" + ColorName(color) + ">" + text + "</color>";
        }

        static string SenderName(object sender)
        {
            // A string sender is printed as it stands; any other object by its type name.
            return sender is string ? (string)sender : sender.GetType().Name;
        }

        static string ColorName(LogColor color)
        {
            string name = color.ToString();
            // A 9-character name starting with 'H' is taken as hex: H00FF00FF becomes #00FF00FF.
            // Other names are lowercased as rich-text colour names.
            if (name.Length == 9 && name[0] == 'H')
                return "#" + name.Substring(1);
            return name.ToLowerInvariant();
        }
    }
}
