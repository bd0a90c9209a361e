/*
 * ApplicationLogger puts its version before each message and hands it, with a level, to
 * Logging.Write. Write appends one line to the app's log file, creating the folder first.
 * LogToEventLog writes the message and exception text to the "Sprint" log the same way.
 */
using System;
using System.IO;

namespace Simpler.Tenpin.Integration
{
	/// <summary>
	/// Writes log lines to "Simpler Tenpin\{app}\{app}.log" under the common application data
	/// folder, beside the event files. Logging never throws into the caller.
	/// </summary>
	public class ApplicationLogger
	{
		private readonly string app;
		private readonly string version;

		public ApplicationLogger(string app, string version)
		{
			this.app = app;
			this.version = version;
		}

		public void Information(string message)
		{
			// With version "1.2" and message "Started", the logged text is "v1.2 Started".
			Logging.Write(app, "INFO", string.Format("v{0} {1}", version, message));
		}

		public void Error(string message)
		{
			Logging.Write(app, "ERROR", string.Format("v{0} {1}", version, message));
		}
	}

	public static class Logging
	{
		private static readonly object padlock = new object();

		public static void LogToEventLog(Exception exception, string message)
		{
			Write("Sprint", "ERROR", string.Format("{0}\n{1}", message, exception));
		}

		internal static void Write(string app, string level, string message)
		{
			try
			{
				string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Simpler Tenpin", app);
				Directory.CreateDirectory(folder);
				// The static lock stops threads in this process from interleaving appends to the
				// shared file.
				lock (padlock)
					File.AppendAllText(Path.Combine(folder, app + ".log"), string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine));
			}
			catch
			{
			}
		}
	}
}
