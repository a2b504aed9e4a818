// A stand-in for the host IDE's SDK: a pattern instance of the knowledge base and the handle on one
// of its nodes that the host gives a template.
using System.Xml;
using Artech.Architecture.Common.Objects;

namespace Artech.Packages.Patterns.Objects
{
	public class PatternInstance
	{
		public string Name { get; set; }
		public KBModel Model { get; set; }
		public PatternPart PatternPart { get; set; }
	}

	// The instance XML, kept as text so that every reader gets its own copy.
	public class PatternPart
	{
		readonly string m_Xml;

		public PatternPart(string xml)
		{
			m_Xml = xml;
		}

		// A fresh document whose root element is <instance>.
		public XmlDocument ToXmlDocument()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(m_Xml);
			return document;
		}
	}

	// One node of an instance, known by its path, so it addresses the same node in any fresh copy.
	public class PatternInstanceElement
	{
		// The host hands the instance in with the node; only the node's path is kept.
		public PatternInstanceElement(PatternInstance instance, XmlNode node)
		{
			InternalPath = PathOf(node);
		}

		// The node's absolute XPath with positions, e.g. /instance[1]/level[1]/tab[2].
		public string InternalPath { get; }

		static string PathOf(XmlNode node)
		{
			string path = "";
			for (XmlNode n = node; n != null && n.NodeType == XmlNodeType.Element; n = n.ParentNode)
			{
				int position = 1;
				for (XmlNode s = n.PreviousSibling; s != null; s = s.PreviousSibling)
					if (s.NodeType == XmlNodeType.Element && s.Name == n.Name)
						position++;
				path = "/" + n.Name + "[" + position + "]" + path;
			}
			return path;
		}
	}
}
