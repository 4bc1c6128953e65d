/*
 * Sends ILogger calls to the Unity console and also passes most of them to
 * GameLoggingManager.LogEvent, with the LogType that matches the Unity call used. Each method
 * first checks one of three public flags, so callers can turn debug, warning or error output on or
 * off separately at run time. Plain messages are sent unchanged, format overloads go through
 * string.Format, and exception overloads log the exception itself.
 */
using System;
using UnityEngine;

namespace ExitGames.Logging
{
	public class UnityLogger : ILogger
    {
		#region Constructors

		public UnityLogger()
		{
			// All three flags start true, so every level is written until a caller sets one to
			// false.
			IsErrorEnabled = IsWarnEnabled = IsDebugEnabled = true;
		}

		#endregion

		#region Properties

		public bool IsDebugEnabled { get; set; }

		public bool IsWarnEnabled { get; set; }

		public bool IsErrorEnabled { get; set; }

		#endregion

		#region Methods

		public void Debug(object message)
		{
			if (IsDebugEnabled)
			{
				UnityEngine.Debug.Log(message);
                // ToString is called on message, so a null message throws here after Unity has
                // already logged it.
                GameLoggingManager.LogEvent(message.ToString(), LogType.Log);
			}
		}

		public void Debug(object message, Exception exception)
		{
			if (IsDebugEnabled)
			{
				// Only the exception is written here, as LogType.Exception; message is not written
				// to either sink, and Warn(object, Exception) works the same way.
				UnityEngine.Debug.LogException(exception);
                GameLoggingManager.LogEvent(exception.ToString(), LogType.Exception);
			}
		}

		public void DebugFormat(string format, params object[] args)
		{
			if (IsDebugEnabled)
			{
				// The string is formatted twice, once for each sink; a placeholder with no
				// matching argument, such as "{1}" with one arg, throws FormatException before
				// either write.
				UnityEngine.Debug.Log(string.Format(format, args));
                GameLoggingManager.LogEvent(string.Format(format, args), LogType.Log);
			}
		}

		public void InfoFormat(string format, params object[] args)
		{
			// Uses IsDebugEnabled because there is no separate info flag, so turning debug off
			// also silences InfoFormat.
			if (IsDebugEnabled)
			{
				UnityEngine.Debug.Log(string.Format(format, args));
                GameLoggingManager.LogEvent(string.Format(format, args), LogType.Log);
			}
		}

		public void DebugFormat(IFormatProvider provider, string format, params object[] args)
		{
			if (IsDebugEnabled)
			{
				UnityEngine.Debug.Log(string.Format(provider, format, args));
                GameLoggingManager.LogEvent(string.Format(provider, format, args), LogType.Log);
			}
		}

		public void Warn(object message)
		{
			if (IsWarnEnabled)
			{
				UnityEngine.Debug.LogWarning(message);
                GameLoggingManager.LogEvent(message.ToString(), LogType.Warning);
			}
		}

		public void Warn(object message, Exception exception)
		{
			if (IsWarnEnabled)
			{
				UnityEngine.Debug.LogException(exception);
                GameLoggingManager.LogEvent(exception.ToString(), LogType.Exception);
			}
		}

		public void WarnFormat(string format, params object[] args)
		{
			if (IsWarnEnabled)
			{
				UnityEngine.Debug.LogWarning(string.Format(format, args));
                GameLoggingManager.LogEvent(string.Format(format, args), LogType.Warning);
			}
		}

		public void WarnFormat(IFormatProvider provider, string format, params object[] args)
		{
			if (IsWarnEnabled)
			{
				UnityEngine.Debug.LogWarning(string.Format(provider, format, args));
                GameLoggingManager.LogEvent(string.Format(provider, format, args), LogType.Warning);
			}
		}

		public void Error(object message)
		{
			if (IsErrorEnabled)
			{
				UnityEngine.Debug.LogError(message);
                GameLoggingManager.LogEvent(message.ToString(), LogType.Error);
			}
		}

		public void Error(object message, Exception exception)
		{
			if (IsErrorEnabled)
			{
				// message becomes the Unity context object only when it is a UnityEngine.Object,
				// otherwise null is passed; nothing is sent to GameLoggingManager here.
				UnityEngine.Debug.LogException(exception, message as UnityEngine.Object);
			}
		}

		public void ErrorFormat(string format, params object[] args)
		{
			if (IsErrorEnabled)
			{
				UnityEngine.Debug.LogError(string.Format(format, args));
                GameLoggingManager.LogEvent(string.Format(format, args), LogType.Error);
			}
		}

		public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
		{
			if (IsErrorEnabled)
			{
				UnityEngine.Debug.LogError(string.Format(provider, format, args));
                GameLoggingManager.LogEvent(string.Format(provider, format, args), LogType.Error);
			}
		}

		#endregion
	}
}
