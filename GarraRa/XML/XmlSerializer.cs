/*
 * Reads and writes objects of type T as XML through the framework XmlSerializer, using fixed
 * writer settings: tab-indented UTF-8 with \n line ends. Before reading, the input can pass
 * through XmlReviser with a list of commands, which writes the rewritten XML into a memory stream
 * that is then deserialized. Unknown attributes, elements and nodes, and unreferenced objects, are
 * reported as warnings to the optional log. The result is handed to InitableHelper.TryInit before
 * it is returned. The object-typed IXmlSerializer members forward to the typed ones, casting to T.
 */
using System.Xml;
using System.Xml.Serialization;
using GarraRa.IO;
using GarraRa.Native;
using GarraRa.XML.Reviser;
using System.Collections.Generic;
using System.Diagnostics;

namespace GarraRa.XML
	{
	/// <summary>
	/// T must be a class with a public parameterless constructor, which XmlSerializer needs to
	/// build instances while reading.
	/// </summary>
	public class XmlSerializer<T> : IXmlSerializer
		where T : class, new()
		{
		public XmlSerializer()
			: this(null)
			{
			}

		GarraRa.IO.ILog m_log;

		System.Xml.Serialization.XmlSerializer m_serializer;
		System.Xml.XmlWriterSettings m_writerSettings;

		List<XmlReviserCommand> m_reviserCommands = new List<XmlReviserCommand>();

		public XmlSerializer(GarraRa.IO.ILog log)
			{
			// The log may be null; every log call in this class checks for that first, so a null
			// log simply means no output.
			m_log = log;
			m_serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
			m_writerSettings = new XmlWriterSettings();
			m_writerSettings.Indent = true;
			m_writerSettings.IndentChars = "\t";
			// With CloseOutput false, disposing the XmlWriter leaves the underlying stream open,
			// so callers of Serialize(Stream, T) keep their stream.
			m_writerSettings.CloseOutput = false;

			m_writerSettings.Encoding = System.Text.Encoding.UTF8;
			m_writerSettings.NewLineChars = "\n";
			// Entitize writes newline characters in text as character references, so they survive
			// reading back without normalization.
			m_writerSettings.NewLineHandling = NewLineHandling.Entitize;
			m_writerSettings.NewLineOnAttributes = false;
			}

		public List<XmlReviserCommand> ReviserCommands
			{
			// Returns the live list, so commands added here apply to later calls of
			// Deserialize(Stream) and Deserialize(string).
			get
				{
				return m_reviserCommands;
				}
			}

		public XmlWriterSettings WriterSettings
			{
			// Also the live object, so changes apply to every later Serialize call.
			get
				{
				return m_writerSettings;
				}
			}

		public void Serialize(string fileName, T o)
			{
			// File.Create overwrites an existing file; the using block closes it after the write.
			using (var fs = System.IO.File.Create(fileName))
				Serialize(fs, o);
			}

		public void Serialize(System.IO.Stream s, T o)
			{
			using (var wr = System.Xml.XmlWriter.Create(s, m_writerSettings))
				m_serializer.Serialize(wr, o);
			}

		public T Deserialize(string fileName)
			{
			if (m_log != null)
				m_log.WriteLine(GarraRa.IO.LogType.None, "Deserializing \"" + fileName + "\"...");
			using (var fs = System.IO.File.OpenRead(fileName))
				return Deserialize(fs);
			}

		public T Deserialize(System.IO.Stream s)
			{
			// An empty command list is passed on as null, so the stream is deserialized directly
			// without being copied into memory.
			return Deserialize(s, m_reviserCommands.Count > 0 ? m_reviserCommands : null);
			}

		public T Deserialize(System.IO.Stream s, IEnumerable<XmlReviserCommand> reviserCommands)
			{
			if (reviserCommands != null)
				{
				if (m_log != null)
					m_log.WriteLine(LogType.None, "Revise XML file... (" + this.GetType().Name + ")");
				
				// revise
				using (System.IO.MemoryStream msRevised = new System.IO.MemoryStream())
					{
					// The revised XML lands at the end of the memory stream, so the stream has to
					// be rewound before it is read.
					XmlReviser.Run(s, msRevised, reviserCommands);
					s = msRevised;
					s.Position = 0;
					if (Debugger.IsAttached)
						{
						var sr = new System.IO.StreamReader(s);
						s.Position = 0;
						}
					// The return happens inside the using block, so deserialization finishes
					// before the memory stream is disposed.
					return DeserializeIntern(msRevised);
					}
				}
			else
				return DeserializeIntern(s);
			}

		T DeserializeIntern(System.IO.Stream s)
			{
			if (m_log != null)
				m_log.WriteLine(LogType.None, "Deserializing XML file... (" + this.GetType().Name + ")");

			// These handlers turn content the serializer doesn't recognize into logged warnings
			// instead of discarding it silently.
			var dser = new System.Xml.Serialization.XmlDeserializationEvents();
			dser.OnUnknownAttribute = DeserializeUnknownAttribute;
			dser.OnUnknownElement = DeserializeUnknownElement;
			dser.OnUnknownNode = DeserializeUnknownNode;
			dser.OnUnreferencedObject = DeserializeUnreferencedObject;
			T result;
			// A reader created from a stream leaves that stream open by default, so the caller
			// still owns it.
			using (System.Xml.XmlReader rd = System.Xml.XmlReader.Create(s))
				result = (T)m_serializer.Deserialize(rd, dser);

			if (m_log != null)
				m_log.WriteLine(LogType.None, "Init resulting objects...");
			// TryInit receives the fully deserialized object graph before it goes back to the
			// caller.
			GarraRa.InitableHelper.TryInit(result, true);
			if (m_log != null)
				m_log.WriteLine(LogType.None, "Deserialize done.");
			return result;
			}

		void DeserializeUnknownAttribute(object sender, System.Xml.Serialization.XmlAttributeEventArgs e)
			{
			if (m_log != null)
				m_log.WriteLine(GarraRa.IO.LogType.Warning, "Unknown attribute: " + e.Attr.Name + "=" + e.Attr.Value + " at " + e.LineNumber + ":" + e.LinePosition);
			}
		void DeserializeUnknownElement(object sender, System.Xml.Serialization.XmlElementEventArgs e)
			{
			if (m_log != null)
				m_log.WriteLine(GarraRa.IO.LogType.Warning, "Unknown attribute: " + e.Element.Name + "=" + e.Element.OuterXml + " at " + e.LineNumber + ":" + e.LinePosition);
			}
		void DeserializeUnknownNode(object sender, System.Xml.Serialization.XmlNodeEventArgs e)
			{
			if (m_log != null)
				{
				m_log.WriteLine(GarraRa.IO.LogType.Warning, "Unknown node: " + e.Name + "=" + e.Text + " at " + e.LineNumber + ":" + e.LinePosition);
				}
			}
		void DeserializeUnreferencedObject(object sender, System.Xml.Serialization.UnreferencedObjectEventArgs e)
			{
			if (m_log != null)
				{
				m_log.WriteLine(GarraRa.IO.LogType.Warning, "Unreferenced object: " + e.UnreferencedId + ";" + e.UnreferencedObject.GetType());
				}
			}








		object IXmlSerializer.Deserialize(string fileName)
			{
			return Deserialize(fileName);
			}

		object IXmlSerializer.Deserialize(System.IO.Stream s)
			{
			return Deserialize(s);
			}

		object IXmlSerializer.Deserialize(System.IO.Stream s, IEnumerable<XmlReviserCommand> reviserCommands)
			{
			return Deserialize(s, reviserCommands);
			}

		void IXmlSerializer.Serialize(System.IO.Stream s, object o)
			{
			// An object that isn't a T makes the cast throw InvalidCastException before anything
			// is written.
			Serialize(s, (T)o);
			}

		void IXmlSerializer.Serialize(string fileName, object o)
			{
			// The cast runs before Serialize is called, so a wrong type fails before the file is
			// created.
			Serialize(fileName, (T)o);
			}
		}
	}
