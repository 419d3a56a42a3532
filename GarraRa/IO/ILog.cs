/*
 * ILog writes plain or LogType-tagged lines; ILogBuffer adds stored lines, a GotLine event and a
 * SyncRoot object.
 */
using System;

namespace GarraRa.IO
	{
	public interface ILog
		{
		void WriteLine(string s);
		void WriteLine(LogType logType, string s);
		}

	public interface ILogBuffer : ILog
		{
		LogItem[] GetLines();

		event EventHandler<LogItemEventArgs> GotLine;

		object SyncRoot { get; }
		}
	}
