// Plays the host as example/Program.cs does: loads the sample knowledge base, may edit the instance
// or the model's settings first, and renders one grid tab's Events part through TabGridEvents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Artech.Architecture.Common.Objects;
using Artech.Genexus.Common;
using Artech.Packages.Patterns.Objects;
using Artech.TemplateEngine;
using PuntoExe.Patterns.PXWorkWith;

// The settings the templates read are process-wide, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	static class Host
	{
		// The grid tabs of example/kb.xml.
		public const string WebPanel = "/instance[1]/level[1]/tab[1]";
		public const string BC = "/instance[1]/level[1]/tab[2]";
		public const string Prompt = "/instance[1]/level[1]/tab[3]";
		public const string TwoPane = "/instance[1]/level[1]/tab[4]";
		public const string WorkPanel = "/instance[1]/level[2]/tab[2]";

		// edit changes the tab node (its level is its parent) before the instance is handed over;
		// settings changes the model's settings document before the render reads it; kb changes
		// the model's objects.
		public static string Render(string xpath, Action<XmlElement> edit = null, Action<XmlDocument> settings = null, Action<KBModel> kb = null)
		{
			KBModel model = KBModel.Load(Path.Combine(AppContext.BaseDirectory, "kb.xml"));
			if (kb != null)
				kb(model);
			PatternInstance instance = model.PatternInstances[0];
			XmlDocument document = instance.PatternPart.ToXmlDocument();
			XmlElement tab = (XmlElement)document.SelectSingleNode(xpath);
			if (edit != null)
			{
				edit(tab);
				instance.PatternPart = new PatternPart(document.OuterXml);
			}
			if (settings != null)
				settings(PXWorkWithSettings.Get(model).ToXmlDocument());

			TabGridEvents template = new TabGridEvents();
			template.Object = model.GetObject(tab.GetAttribute("templateObject"));
			KBObjectPart part = new KBObjectPart();
			part.Type = PartType.Events;
			template.Part = part;
			template.Instance = instance;
			template.Element = new PatternInstanceElement(instance, tab);
			StringWriter writer = new StringWriter();
			bool newLinePending = false;
			template.Render(writer, ref newLinePending);
			return writer.ToString();
		}

		// Sets attributes of a settings section: Setting("Form", "GridNewLinesPosition", "First").
		public static Action<XmlDocument> Setting(string section, params string[] keysAndValues)
		{
			return document =>
			{
				XmlElement element = (XmlElement)document.DocumentElement.SelectSingleNode(section);
				for (int i = 0; i < keysAndValues.Length; i += 2) element.SetAttribute(keysAndValues[i], keysAndValues[i + 1]);
			};
		}

		// Adds the elements written in xml to parent, last or first.
		public static void Add(XmlNode parent, string xml, bool first = false)
		{
			XmlDocumentFragment fragment = parent.OwnerDocument.CreateDocumentFragment();
			fragment.InnerXml = xml;
			if (first) parent.PrependChild(fragment);
			else parent.AppendChild(fragment);
		}

		// Adds a code hook of that type to the tab.
		public static void AddCode(XmlElement tab, string type, string code)
		{
			XmlNode codes = tab.SelectSingleNode("codes") ?? tab.AppendChild(tab.OwnerDocument.CreateElement("codes"));
			XmlElement node = tab.OwnerDocument.CreateElement("code");
			node.SetAttribute("type", type);
			node.InnerText = code;
			codes.AppendChild(node);
		}

		// The text from the first line equal to `open` (trimmed) to the next line equal to `close`.
		public static string Block(string text, string open, string close)
		{
			int start = text.IndexOf("\n" + open + "\r\n", StringComparison.Ordinal);
			Xunit.Assert.True(start >= 0, "no block " + open);
			int end = text.IndexOf("\n" + close + "\r\n", start + 1, StringComparison.Ordinal);
			Xunit.Assert.True(end >= 0, "no end of block " + open);
			return text.Substring(start + 1, end + close.Length + 1 - start);
		}

		// Whether every If, For, Do Case, Event and Sub of the code closes with its own End line,
		// in the order they opened.
		public static bool Balanced(string code)
		{
			Stack<string> open = new Stack<string>();
			foreach (string raw in code.Replace("\r\n", "\n").Split('\n'))
			{
				string line = raw.Replace("<Source><![CDATA[", "").Trim();
				string opens = Starts(line, "If") ? "If" : Starts(line, "For") ? "For" : line == "Do Case" ? "Case"
					: Starts(line, "Event") ? "Event" : Starts(line, "Sub") ? "Sub" : null;
				if (opens != null) open.Push(opens);
				else if (line.StartsWith("End", StringComparison.OrdinalIgnoreCase) && line.IndexOf(' ') < 0)
				{
					if (open.Count == 0 || !string.Equals(line, "End" + open.Pop(), StringComparison.OrdinalIgnoreCase)) return false;
				}
			}
			return open.Count == 0;
		}

		static bool Starts(string line, string word)
		{
			return line.StartsWith(word + " ", StringComparison.OrdinalIgnoreCase) || line == word;
		}

		// Asserts that the text holds each piece.
		public static void Has(string text, params string[] pieces)
		{
			foreach (string piece in pieces) Xunit.Assert.Contains(piece, text);
		}

		// How many times a piece of text occurs.
		public static int Count(string text, string piece)
		{
			int count = 0;
			for (int at = text.IndexOf(piece, StringComparison.Ordinal); at >= 0; at = text.IndexOf(piece, at + 1, StringComparison.Ordinal)) count++;
			return count;
		}
	}
}
