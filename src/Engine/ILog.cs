/*
 * Logging contract with plain, format-argument and exception variants at the info, warning and
 * error levels, plus a separate resource log call.
 */
using System;

namespace Engine
{
	public interface ILog
	{
		void log(string text);

		void logResource(string text);

		void logFormat(string text, params object[] args);

		void logWarning(string text);

		void logWarningFormat(string text, params object[] args);

		void logError(string text);

		void logErrorFormat(string text, params object[] args);

		void logException(Exception ex);
	}
}
