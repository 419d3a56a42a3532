using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Reflection;
using System.Globalization;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Resources;

namespace GarraRa
{
	/// <summary>
	/// Helfer, der die Verarbeitung von Strings erleichtert.
	/// </summary>
	public class StringTools
	{
		public static string BoolToString(bool b, string trueString, string falseString)
		{
			if (b == false) {
				return falseString;
			}
			return trueString;
		}

		/// <summary>
		/// Liefert ein string mit Key und Values als Zeilen. (für Debug-Ausgabe gedacht)
		/// </summary>
		public static string KeyValuesToString<TKey, TValue> (IEnumerable<KeyValuePair<TKey, TValue>> items)
		{
			var sb = new StringBuilder ();
			foreach (var item in items) {
				sb.AppendLine (item.Key + ": " + item.Value);
			}
			return sb.ToString ();
		}

		/// <summary>
		/// Wandelt ein TimeSpan in einen String wie
		/// "1 hour, 28 minutes, 0 seconds ago" oder "15 seconds" um.
		/// </summary>
		public static string TimeSpanToString (TimeSpan timespan)
		{
			if (Math.Abs(timespan.TotalSeconds) < 1) {
				return "up-to-date";
			}

			var sb = new StringBuilder (50);

			int hours = (int)Math.Abs(timespan.TotalHours);
			if (hours > 0) {
				sb.Append (hours.ToString ());
				sb.Append (" hour");
				if (hours != 1) {
					sb.Append ("s");
				}
				sb.Append (", ");
			}

			int minutes = Math.Abs(timespan.Minutes);
			if (hours > 0 || minutes > 0) {
				sb.Append (minutes.ToString());
				sb.Append (" minute");
				if (minutes != 1) {
					sb.Append ("s");
				}
				sb.Append (", ");
			}

			int seconds = Math.Abs(timespan.Seconds);
			sb.Append (seconds.ToString ());
			sb.Append (" second");
			if (seconds != 1) {
				sb.Append ("s");
			}

			if (timespan.Ticks < 0) {
				sb.Append (" ago");
			}

			return sb.ToString ();
		}

		/// <summary>
		/// Ermittelt detailierte Informationen zur Exception
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		public static string GetFullExceptionInfo(Exception ex)
		{
			int i = 0;
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("------");
			sb.AppendLine("");
			sb.AppendLine(ex.Message);
			sb.AppendLine("");
			sb.AppendLine("---");
			sb.AppendLine("Exception at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " @ " + System.Environment.MachineName);
			sb.AppendLine("---");
			while (!(ex == null))
			{
				if (i > 0)
				{
					sb.AppendLine("--- InnerException: ---");
				}
				AppendExceptionInfo(sb, ex);
				ex = ex.InnerException;
				i++;
			}
			sb.AppendLine("---");
			sb.AppendLine("User: " + System.Environment.UserName);
			sb.AppendLine("CommandLine: " + System.Environment.CommandLine);
			sb.AppendLine("OS: " + System.Environment.OSVersion.VersionString);
			sb.AppendLine("Framework: " + System.Environment.Version.ToString());
			sb.AppendLine("------");
			return sb.ToString();
		}

		private static void AppendExceptionInfo(StringBuilder sb, Exception ex)
		{
			sb.AppendLine(ex.GetType().FullName + ": " + ex.Message);
			sb.AppendLine("---");
			sb.AppendLine("Stacktrace:");
			sb.AppendLine(ex.StackTrace);

			// Special handling for different exceptions
			if (ex is FileNotFoundException)
			{
				FileNotFoundException fvEx = (FileNotFoundException)ex;

				sb.AppendLine("Filename: " + fvEx.FileName);
			}
			else if (ex is System.Reflection.ReflectionTypeLoadException)
			{
				System.Reflection.ReflectionTypeLoadException rtlEx = (System.Reflection.ReflectionTypeLoadException)ex;
				// Ausgabe der Loader Exceptions
				sb.AppendLine("> LoaderExceptions");
				Type[] types = rtlEx.Types;
				sb.Append("Types: ");
				for (int i = 0; i < types.Length; i++)
				{
					if (i > 0)
						sb.Append(", ");
					Type t = types[i];
					if (t == null)
					{
						sb.Append("[NULL]");
					}
					else
					{
						sb.Append(t.Assembly.GetName().Name + ":" + t.Name);
					}
				}
				sb.AppendLine("");

				Exception[] loaderExceptions = rtlEx.LoaderExceptions;
				for (int j = 0; j < loaderExceptions.Length; j++)
				{
					sb.AppendLine("LoaderException #" + j);
					AppendExceptionInfo(sb, loaderExceptions[j]);
				}
				sb.AppendLine("< LoaderExceptions");
			}
		}

		/// <summary>
		/// Erstellt aus einem Array einen String und gibt das Ergebnis zurück.
		/// </summary>
		/// <param name="source">Das Array</param>
		/// <param name="formatString">Der Format-Pattern für am hier angegebenen Typen .ToString</param>
		/// <param name="seperator">Das Seperator-String (Standard ist ", " für Komma und Leerzeichen)</param>
		/// <returns>Der fertige String</returns>
		public static string ArrayToString(Array source, string formatString, string seperator)
		{
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach (object o in source)
			{
				if (!first)
					sb.Append(seperator);
				first = false;
				sb.Append(String.Format(formatString, o));
			}
			return sb.ToString();
		}
		/// <summary>
		/// Wandelt ein Enum-Wert in einen im Resource definierten String um. Dazu wird
		/// das Enum-Wert + "_Name" als Schlüssel benutzt. Wir der Schlüssel nicht
		/// gefunden oder ist das Resource leer werden die Enum-Wert.ToString zurückgegeben.
		/// </summary>
		/// <param name="value">Der Enum-Wert</param>
		/// <returns>Gibt den anwenderfreundlichen String zurück.</returns>
		public static string EnumToUserString (Enum value)
		{
			Type type = value.GetType();
			string key = value.ToString() + "_Name";

			ResourceManager resource = new ResourceManager (type);
			string s;
			try {
				s = resource.GetString (key);
			} catch (MissingManifestResourceException) {
				s = null;
			}
			if (s == null || s.Length == 0) {
				s = value.ToString();
			}
			return s;
		}

		/// <summary>
		/// Serialisiert das von übergebene Object nach XML
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static string ToSerializedXml(object source)
		{
			StringBuilder text = new StringBuilder();
			XmlWriterSettings conf = new XmlWriterSettings();
			conf.Indent = true;
			conf.NewLineChars = "\r\n";
			using (XmlWriter writer = XmlWriter.Create(text, conf))
			{
				XmlSerializer serializer = new XmlSerializer(source.GetType());
				serializer.Serialize(writer, source);
				writer.Flush();
			}
			return text.ToString();
		}

		/// <summary>
		/// Kürzt den String auf maximal die angegebene Länge. Falls der Text länger ist,
		/// wird er bis 3 Zeichen vorher mit "..." gekürzt.
		/// </summary>
		/// <param name="s">Der Text, der gekürzt wird</param>
		/// <param name="maxLength">Maximale Länge</param>
		/// <returns></returns>
		public static string CutString(string s, int maxLength)
		{
			return CutString(s, maxLength, Math.Max(0, maxLength - 3));
		}
		/// <summary>
		/// Kürzt den String auf maximal die angegebene Länge. Falls der Text länger ist,
		/// wird er in cuttedLength gekürzt und mit "..." ergänzt (die Puntke zählen nicht
		/// mit, also muss cuttedLength maximal maxLength - 3 sein)
		/// </summary>
		/// <param name="s">Der Text, der gekürzt wird</param>
		/// <param name="maxLength">Maximale Länge</param>
		/// <param name="cuttedLength">Die tatsächliche Länge. Muss kleiner gleich der MaximalLängeLänge sein</param>
		/// <returns></returns>
		public static string CutString(string s, int maxLength, int cuttedLength)
		{
			if (cuttedLength > maxLength)
				throw new Exception("MaxLength muss größer oder gleich als cuttedLength sein.");
			if (s.Length > maxLength) {
				s = s.Substring(0, cuttedLength) + "...";
			}
			return s;
		}

		/// <summary>
		/// Erzeugt aus einem String einen SHA1-Hashwert
		/// </summary>
		/// <param name="s">Der String, zu dem der Hash-Wert erzeugt werden soll</param>
		/// <returns>Der Hash-Wert als Hex-String</returns>
		public static string GetSha1Hash(string s)
		{
			SHA1 sha1 = SHA1.Create();
			byte[] result = sha1.ComputeHash(Encoding.ASCII.GetBytes(s));
			return ByteArrayToHex(result);
		}

		/// <summary>
		/// Erzeugt aus einem String einen MD5-Hashwert
		/// </summary>
		/// <param name="s">Der String, zu dem der Hash-Wert erzeugt werden soll</param>
		/// <returns>Der Hash-Wert als Hex-String</returns>
		public static string GetMD5Hash(string s)
		{
			MD5 md5 = MD5.Create();
			byte[] result = md5.ComputeHash(Encoding.ASCII.GetBytes(s));
			return ByteArrayToHex(result);
		}

		public static string ByteArrayToHex(byte[] data) {
			StringBuilder hex = new StringBuilder ();
			foreach (byte b in data) {
				hex.Append(b.ToString("x2"));
			}
			return hex.ToString();
		}

		/// <summary>
		/// Holt eine Ressource als Text aus dem ResourceManager. Falls der Name
		/// nicht vorhanden ist, oder das Ergebnis null ist, wird der fallbackValue
		/// zurückgegeben.
		/// </summary>
		/// <param name="resourceManager">Der Ressource-Manager</param>
		/// <param name="name">Der Name der Ressource</param>
		/// <param name="fallbackValue">Der Fallback-Wert (falls die Ressource nicht existiert)</param>
		/// <returns>Der Wert oder fallbackValue</returns>
		public static string GetFromResource(ResourceManager resourceManager, string name, string fallbackValue)
		{
			string value = resourceManager.GetString(name);
			if (value == null) {
				// Sicherheit
				value = fallbackValue;
			}
			return value;
		}

		public static Regex GetRegex(string source)
		{
			string pattern = source.ToLowerInvariant();
			int patternLen = pattern.Length;
			StringBuilder regexStr = new StringBuilder(patternLen * 2 + 2);
			regexStr.Append('^');
			foreach (char ch in pattern) {
				switch (ch)
				{
					case '*':
						regexStr.Append(".*");
						break;

					case '?':
						regexStr.Append('.');
						break;

					default:
						if (".$^{[(|)+\\".IndexOf(ch) >= 0)
							regexStr.Append('\\');
						regexStr.Append(ch);
						break;
				}
			}
			regexStr.Append('$');
			return new Regex(regexStr.ToString(), RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Führt einfache Kommandozeilenberechnungen aus.
		/// </summary>
		/// <param name="text">Text, welcher berechnet werden soll</param>
		/// <returns>Ergebnis der Berechnung</returns>
		public static double EvalSimpleMathString(string text)
		{
			if (text != null)
				text = text.Trim();
			if (string.IsNullOrEmpty(text))
				throw new Exception("Input text is empty.");

			// Zahlen einfach direkt zurückgeben
			double testResult;
			if (double.TryParse(text, NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out testResult))
			{
				return testResult;
			}

			// Anpassungen des Textes notwendig
			text = text.Replace(",", ".");
			text = text.Replace("/", " div ");

			// XPath ist für einfache Berechnungen am besten geeignet da .NET dies
			// von Haus aus kann und sich deshalb auch um genauigkeiten nicht kümmern muss

			XmlDocument xd = new XmlDocument();
			XPathNavigator nav = xd.CreateNavigator();
			xd.LoadXml("<xml/>");
			XPathExpression xpe = nav.Compile(text);
			object res = nav.Evaluate(xpe);

			return Convert.ToDouble(res);
		}

		/// <summary>
		/// Wandelt ein String in Kleinbuchstaben um, behält aber Abkürzungen bei. Beginn und Ende
		/// von Abkürzungen ist bei Großbuchstaben bzw. beim erstenmal von Kleinbuchstaben und
		/// anschließend von Großbuchstaben. Abkürzungen sind Buchstabenwörter mit mindestens 2
		/// Buchstaben und Zahlenwörter.
		/// </summary>
		/// <param name="src"></param>
		/// <returns></returns>
		public static string ToLowerCaseExceptAcronym(string src)
		{
			if (src != null) {
				StringBuilder sb = new StringBuilder(src.Length);
				int wordStart = 0;
				bool allInUpperCase = true;
				int srcLength = src.Length;
				for (int i = 0; i < srcLength; ++i) {
					char ch = src[i];
					if (char.IsLetterOrDigit(ch)) {
						allInUpperCase &= char.IsUpper(ch) || char.IsDigit(ch);
					} else {
						wordStart = ToLowerCaseExceptAcronymAppend(sb, src, allInUpperCase, wordStart, i);
						allInUpperCase = true;
					}
				}
				ToLowerCaseExceptAcronymAppend(sb, src, allInUpperCase, wordStart, srcLength - 1);
				return sb.ToString();
			}
			return null;
		}

		private static int ToLowerCaseExceptAcronymAppend(StringBuilder sb, string src, bool allInUpperCase, int startIndex, int endIndex)
		{
			if (allInUpperCase) {
				// Alles in Großbuchstaben?
				while (startIndex <= endIndex) {
					sb.Append(src[startIndex]);
					++startIndex;
				}
			} else {
				while (startIndex <= endIndex) {
					sb.Append(char.ToLowerInvariant(src[startIndex]));
					++startIndex;
				}
			}
			return startIndex;
		}
	}
}
