/*
 * Defines a logging contract with enabled flags for the debug, warn and error levels, each
 * offering plain, exception-carrying and format-string methods, where the format methods may also
 * take an IFormatProvider. The info level has only a single format-string method and no enabled
 * flag.
 */
using System;
using System.Runtime.CompilerServices;

namespace ExitGames.Logging
{
	public interface ILogger
	{
		bool IsDebugEnabled { get; }

		bool IsWarnEnabled { get; }

		bool IsErrorEnabled { get; }

		void Debug(object message);

		void Debug(object message, Exception exception);

		void DebugFormat(string format, params object[] args);

		void InfoFormat(string format, params object[] args);

		void DebugFormat(IFormatProvider provider, string format, params object[] args);

		void Warn(object message);

		void Warn(object message, Exception exception);

		void WarnFormat(string format, params object[] args);

		void WarnFormat(IFormatProvider provider, string format, params object[] args);

		void Error(object message);

		void Error(object message, Exception exception);

		void ErrorFormat(string format, params object[] args);

		void ErrorFormat(IFormatProvider provider, string format, params object[] args);
	}
}
