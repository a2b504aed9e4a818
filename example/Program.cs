// Plays the host: loads a knowledge base file, picks a grid tab of its first pattern instance and
// writes that tab's Events part, as TabGridEvents renders it, to the console.
// Usage: dotnet run --project example -- example/kb.xml [XPath of the tab in the instance XML]
using System;
using System.Xml;
using Artech.Architecture.Common.Objects;
using Artech.Genexus.Common;
using Artech.Packages.Patterns.Objects;
using Artech.TemplateEngine;

namespace Example
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: Example <kb.xml> [xpath of a grid tab]");
				return 2;
			}
			KBModel model = KBModel.Load(args[0]);
			PatternInstance instance = model.PatternInstances[0];
			// By default the first grid tab: a tab that has columns.
			XmlElement tab = instance.PatternPart.ToXmlDocument().SelectSingleNode(args.Length > 1 ? args[1] : "//tab[attributes]") as XmlElement;
			if (tab == null)
			{
				Console.Error.WriteLine("no grid tab found in instance " + instance.Name);
				return 1;
			}

			TabGridEvents template = new TabGridEvents();
			template.Object = model.GetObject(tab.GetAttribute("templateObject"));
			KBObjectPart part = new KBObjectPart();
			part.Type = PartType.Events;
			template.Part = part;
			template.Instance = instance;
			template.Element = new PatternInstanceElement(instance, tab);
			bool newLinePending = false;
			template.Render(Console.Out, ref newLinePending);
			Console.Out.WriteLine();
			Console.Out.Flush();
			return 0;
		}
	}
}
