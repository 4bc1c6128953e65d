/*
 * Routes Unity-style Debug logging calls to an ExitGames logger for this class: Log maps to Debug
 * level, warnings to Warn, and errors and exceptions to Error.
 */
using UnityEngine;
using System;
using ExitGames.Logging;

public static class PortDebug
{
#region Logging
    /// <summary>
    /// Every method below shares this one logger, which is created when the static class
    /// initializes.
    /// </summary>
    static ExitGames.Logging.ILogger m_loggerInstance = LogManager.GetCurrentClassLogger();

    public static void Log(object message) { m_loggerInstance.Debug(message); }
    
    /// <summary>
    /// The context object is not used; only the message reaches the logger.
    /// </summary>
    public static void Log(object message, UnityEngine.Object context) { m_loggerInstance.Debug(message); }
    
    public static void LogFormat(string format, params object[] args) { m_loggerInstance.DebugFormat(format, args); }

    /// <summary>
    /// The provider is passed through to the logger along with the format and arguments.
    /// </summary>
    public static void LogFormat(IFormatProvider provider, string format, params object[] args) { m_loggerInstance.DebugFormat(provider, format, args); }

    public static void LogWarning(object message) { m_loggerInstance.Warn(message); }

    public static void LogWarning(object message, UnityEngine.Object context) { m_loggerInstance.Warn(message); }
    
    public static void LogWarningFormat(string format, params object[] args) { m_loggerInstance.WarnFormat(format, args); }
    
    public static void LogWarningFormat(IFormatProvider provider, string format, params object[] args) { m_loggerInstance.WarnFormat(provider, format, args); }

    public static void LogError(object message) { m_loggerInstance.Error(message); }

    public static void LogError(object message, UnityEngine.Object context) { m_loggerInstance.Error(message); }
    
    public static void LogErrorFormat(string format, params object[] args) { m_loggerInstance.ErrorFormat(format, args); }
    
    public static void LogErrorFormat(IFormatProvider provider, string format, params object[] args) { m_loggerInstance.ErrorFormat(provider, format, args); }

    /// <summary>
    /// Logs at Error level with the fixed text "Exception" as the message and the exception passed
    /// alongside it.
    /// </summary>
    public static void LogException(Exception e) { m_loggerInstance.Error("Exception", e); }
#endregion    
}
