// Stand-in for the Unity engine: Application, Debug and SystemInfo of a running player.
using System;
using System.Globalization;
using System.IO;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum SystemLanguage { English, German, French, Spanish, Italian, Portuguese, Russian }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Always true: this is a player, not the editor.</summary>
        public static bool isPlaying { get { return true; } }

        /// <summary>From the current UI culture; English for any other language.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Reads the .NET current UI culture and gives English for any language outside
                // these six, whereas Unity reports the operating system's language with its own
                // enum value, or Unknown.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "de": return SystemLanguage.German;
                    case "fr": return SystemLanguage.French;
                    case "es": return SystemLanguage.Spanish;
                    case "it": return SystemLanguage.Italian;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    default: return SystemLanguage.English;
                }
            }
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(condition);
            LogCallback handler = logMessageReceived;
            if (handler != null)
                handler(condition, stackTrace, type);
        }
    }

    /// <summary>Writes to the console and raises Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) { Send(message, LogType.Log); }
        public static void LogWarning(object message) { Send(message, LogType.Warning); }
        public static void LogError(object message) { Send(message, LogType.Error); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            Application.Log(exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Send(object message, LogType type)
        {
            Application.Log(message != null ? message.ToString() : "Null", new System.Diagnostics.StackTrace(2, true).ToString(), type);
        }
    }

    /// <summary>What .NET can tell of this machine; no graphics device.</summary>
    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string processorType { get { return ProcInfo("/proc/cpuinfo", "model name") ?? Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? ""; } }

        /// <summary>In MB; 0 when unknown.</summary>
        public static int systemMemorySize
        {
            get
            {
                // Only Linux's /proc/meminfo is read, so elsewhere this gives 0, while Unity
                // reports the memory on every platform.
                string total = ProcInfo("/proc/meminfo", "MemTotal");
                long kb;
                return total != null && long.TryParse(total.Split(' ')[0], out kb) ? (int)(kb / 1024) : 0;
            }
        }

        /// <summary>
        /// Fixed values: Unity reports the real graphics device and its memory unless the player
        /// runs without graphics.
        /// </summary>
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
        public static int graphicsMemorySize { get { return 0; } }

        private static string ProcInfo(string file, string key)
        {
            try
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0 && line.Substring(0, colon).Trim() == key)
                        return line.Substring(colon + 1).Trim();
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return null;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null }

    public enum LightProbeUsage { Off, BlendProbes }
}
