using System.Collections.Generic;
using System;

namespace GarraRa.IO
{
	/// <summary>
	/// Class for logging.
	/// </summary>
	public class Log : ILog
	{
		/// <summary>
		/// Our inner log we are using.
		/// </summary>
		private ILog m_outLog;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Log"/> class.
		/// </summary>
		public Log(ILog outLog)
		{
			m_outLog = outLog;
		}


		/// <summary>
		/// Writes the line. Use no LogType.
		/// </summary>
		/// <param name="s">The s.</param>
		public void WriteLine(string s)
		{
			if (m_outLog != null) {
				m_outLog.WriteLine(LogType.None, s);
			}
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="logType">Type of the log.</param>
		/// <param name="s">The string to write.</param>
		public void WriteLine(LogType logType, string s)
		{
			if (m_outLog != null) {
				m_outLog.WriteLine(logType, s);
			}
		}

		/// <summary>
		/// Writes the exception. Use LogType.Error.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <param name="ex">The ex.</param>
		public void WriteException(string s, Exception ex)
		{
			if (m_outLog != null) {
				WriteException(m_outLog, s, ex);
			}
		}

		public static void WriteException(ILog dest, string s, Exception ex)
		{
			string str = s + "\r\n" + StringTools.GetFullExceptionInfo(ex);
			dest.WriteLine(LogType.Error, str);
		}
	}

	public class PrefixLog : ILog
	{
		/// <summary>
		/// Our inner log we are using.
		/// </summary>
		private ILog m_outLog;

		private string m_prefix;
		private string m_prefixWithTab;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:PrefixLog"/> class.
		/// </summary>
		public PrefixLog(ILog outLog)
			: this(outLog, "")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:PrefixLog"/> class.
		/// </summary>
		public PrefixLog(ILog outLog, string prefix)
		{
			m_outLog = outLog;
			this.Prefix = prefix;
		}

		public string Prefix
		{
			get { return m_prefix; }
			set {
				m_prefix = value;
				m_prefixWithTab = m_prefix + "\t";
			}
		}

		/// <summary>
		/// Writes the line. Use no LogType.
		/// </summary>
		/// <param name="s">The s.</param>
		public void WriteLine(string s)
		{
			if (m_outLog != null) {
				m_outLog.WriteLine(LogType.None, m_prefixWithTab + s);
			}
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="logType">Type of the log.</param>
		/// <param name="s">The string to write.</param>
		public void WriteLine(LogType logType, string s)
		{
			if (m_outLog != null) {
				m_outLog.WriteLine(logType, m_prefixWithTab + s);
			}
		}

		/// <summary>
		/// Writes the exception. Use LogType.Error.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <param name="ex">The ex.</param>
		public void WriteException(string s, Exception ex)
		{
			if (m_outLog != null) {
				WriteException(m_outLog, m_prefixWithTab + s, ex);
			}
		}

		public static void WriteException(ILog dest, string s, Exception ex)
		{
			string str = s + "\r\n" + StringTools.GetFullExceptionInfo(ex);
			dest.WriteLine(LogType.Error, str);
		}
	}

	public class DebugLog : ILog
	{

		/// <summary>
		/// Writes the line. Use no LogType.
		/// </summary>
		/// <param name="s">The s.</param>
		public void WriteLine(string s)
		{
			WriteLine(LogType.None, s);
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="logType">Type of the log.</param>
		/// <param name="s">The s.</param>
		public void WriteLine(LogType logType, string s)
		{
			System.Diagnostics.Debug.WriteLine(LogItem.ToString(logType, s));
		}
	}

	/// <summary>
	/// Class for logging to the console.
	/// </summary>
	public class ConsoleLog : ILog
	{

		/// <summary>
		/// Writes the line. Use no LogType.
		/// </summary>
		/// <param name="s">The s.</param>
		public void WriteLine(string s)
		{
			WriteLine(LogType.None, s);
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="logType">Type of the log.</param>
		/// <param name="s">The s.</param>
		public void WriteLine(LogType logType, string s)
		{
			Console.WriteLine(LogItem.ToString(logType, s));
		}
	}

	public class LogDivider : ILog
	{
		private List<ILog> m_destinations = new List<ILog>();

		public List<ILog> Destinations
		{
			get { return m_destinations; }
		}

		public void WriteLine(string s)
		{
			foreach (ILog dest in m_destinations) {
				dest.WriteLine(s);
			}
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="logType">Type of the log.</param>
		/// <param name="s">The string to write.</param>
		public void WriteLine(LogType logType, string s)
		{
			foreach (ILog dest in m_destinations) {
				dest.WriteLine(logType, s);
			}
		}
	}

	/// <summary>
	/// Event arguments for adding log item.
	/// </summary>
	public class LogItemEventArgs : EventArgs
	{
		private LogItem m_logItem;

		public LogItemEventArgs(LogItem logItem)
		{
			m_logItem = logItem;
		}

		public LogItem LogItem
		{
			get { return m_logItem; }
		}
	}

	/// <summary>
	/// Class for logging and buffering logs.
	/// </summary>
	public class LogBuffer : ILogBuffer, ILog
	{

		/// <summary>
		/// Event when a line is added to the log.
		/// </summary>
		public event EventHandler<LogItemEventArgs> GotLine;

		/// <summary>
		/// Our inner log we are using.
		/// </summary>
		private ILog m_log;

		/// <summary>
		/// The size of the buffer.
		/// </summary>
		private int m_bufferSize;

		/// <summary>
		/// Our buffer that holds our lines.
		/// </summary>
		private Queue<LogItem> m_buffer = new Queue<LogItem>();

		/// <summary>
		/// Initializes a new instance of the <see cref="T:LogBuffer"/> class.
		/// </summary>
		public LogBuffer(ILog log, int bufferSize) {
			m_log = log;
			m_bufferSize = bufferSize;
		}

		public object SyncRoot{
			get { return this; }
		}

		public void OnGotLine(LogItem logItem)
		{
			EventHandler<LogItemEventArgs> event_ = GotLine;
			if (event_ != null) {
				event_(this, new LogItemEventArgs(logItem));
			}
		}

		/// <summary>
		/// Writes the line. Use no LogType.
		/// </summary>
		/// <param name="s">The s.</param>
		public void WriteLine(string s)
		{
			WriteLine(LogType.None, s);
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="logType">Type of the log.</param>
		/// <param name="s">The s.</param>
		public void WriteLine(LogType logType, string s)
		{
			LogItem logItem = new LogItem(logType, s);

			lock (SyncRoot) {
				m_buffer.Enqueue(logItem);

				if (m_bufferSize >= 0) {
					while (m_buffer.Count > m_bufferSize) {
						m_buffer.Dequeue();
					}
				}

				if (m_log != null) {
					m_log.WriteLine(logType, s);
				}
			}

			OnGotLine(logItem);
		}

		/// <summary>
		/// Gets the lines.
		/// </summary>
		/// <returns></returns>
		public LogItem[] GetLines()
		{
			LogItem[] result;
			lock (SyncRoot) {
				result = m_buffer.ToArray();
			}
			return result;
		}

		/// <summary>
		/// Clears the log.
		/// </summary>
		public void Clear()
		{
			lock (SyncRoot) {
				m_buffer.Clear();
			}
		}
	}
}
