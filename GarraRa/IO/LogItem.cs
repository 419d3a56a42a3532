/*
 * Pairs a LogType with its text and formats it. All ToString overloads end up in ToString(LogType,
 * string), which puts the type's name and a colon before the text.
 */
using System.Collections.Generic;
using System.Text;

namespace GarraRa.IO
{
	public class LogItem
	{
		private LogType m_logType;
		private string m_text;

		public LogItem(LogType logType, string text)
		{
			m_logType = logType;
			m_text = text;
		}

		public LogType LogType
		{
			get { return m_logType; }
		}

		public string Text
		{
			get { return m_text; }
		}

		public override string ToString()
		{
			return ToString(this);
		}

		public static string ToString(LogItem logItem)
		{
			return ToString(logItem.LogType, logItem.Text);
		}

		public static string ToString(LogType logType, string text)
		{
			string name = MyDescriptionAttribute.GetName(logType);
			// When GetName yields null, the text is returned unchanged.
			if (name != null) {
				return name + ": " + text;
			}
			return text;
		}

		/// <summary>
		/// A null sequence yields an empty string. Otherwise each item gets its own line, including
		/// the last.
		/// </summary>
		public static string ToString(IEnumerable<LogItem> items)
		{
			if (items == null) {
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			foreach (LogItem item in items) {
				sb.AppendLine(item.ToString());
			}
			return sb.ToString();
		}
	}
}
