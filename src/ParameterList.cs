// The parameters of an instance element: its parameters/parameter children,
// <parameter name="CustomerId" instanced="true" type="in"/>, where a name with "&" is a variable.
using System.Collections.Generic;
using System.Xml;
using Artech.Architecture.Common.Objects;

namespace PuntoExe.Patterns.PXTools.Helper
{
	public class ParameterList
	{
		// Where a called object runs: in the caller's window or in one of its own.
		public enum WindowType { mainWindow, secWindow }

		private XmlNodeList m_Nodes;
		private List<string> m_Names = new List<string>();

		public ParameterList(XmlNode node)
		{
			// Without a node the list is empty, still a list the callers can walk.
			if ( node == null ) node = new XmlDocument();
			m_Nodes = node.SelectNodes("parameters/parameter");
			foreach ( XmlNode parameter in m_Nodes ) m_Names.Add(Global.NodeName(parameter));
		}

		public int Count {
			get { return m_Names.Count; }
		}

		// The parameter's name as the instance writes it.
		public string this[int index] {
			get { return m_Names[index]; }
		}

		// An instanced parameter has a value from the instance when the panel runs.
		public bool IsInstanced(int index)
		{
			return Global.AttributeValue(m_Nodes[index], "instanced").Trim().ToLower() == "true";
		}

		public bool IncludesAttributes()
		{
			foreach ( string name in m_Names ) {
				if ( ! Global.IsVariable(name) ) return true;
			}
			return false;
		}

		// The names joined with ", ".
		public string List()
		{
			return string.Join(", ", m_Names);
		}

		// Attributes as prefix + name + suffix (e.g. "&" and "Grid" give "&CustomerIdGrid");
		// variables stay as they are.
		public string List(string prefix, string suffix)
		{
			List<string> items = new List<string>();
			foreach ( string name in m_Names ) {
				items.Add(Global.IsVariable(name) ? name : prefix + name + suffix);
			}
			return string.Join(", ", items);
		}

		// The return link of a prompt row: Link() over the parameters that are attributes of the
		// model, so following it hands their values back. No such parameter gives "".
		public string LinkParms(KBModel model)
		{
			List<string> attributes = new List<string>();
			foreach ( string name in m_Names ) {
				if ( Global.IsVariable(name) || name.Trim() == string.Empty ) continue;
				if ( model != null && model.GetAttribute(name) == null ) continue;
				attributes.Add(name);
			}
			if ( attributes.Count == 0 ) return "\"\"";
			return "Link(" + string.Join(", ", attributes) + ")";
		}

		// Each instanced attribute parameter restricts a For Each to the value received.
		public string WhereInForEach()
		{
			List<string> lines = new List<string>();
			for ( int i = 0 ; i < m_Names.Count ; i++ ) {
				if ( Global.IsVariable(m_Names[i]) || ! IsInstanced(i) ) continue;
				lines.Add("Where " + m_Names[i] + " = &" + m_Names[i]);
			}
			return string.Join("\r\n", lines);
		}

		// The values for a called object. In a window of its own it receives each parameter as a
		// variable "&Name"; in the caller's window attributes pass as they are. Parameters that
		// are variables are included only when includeVariables.
		public string ListAsVariables(WindowType window, bool includeVariables)
		{
			List<string> items = new List<string>();
			foreach ( string name in m_Names ) {
				if ( Global.IsVariable(name) ) {
					if ( includeVariables ) items.Add(name);
				} else {
					items.Add(window == WindowType.secWindow ? "&" + name : name);
				}
			}
			return string.Join(", ", items);
		}

		public XmlNodeList ListNodes()
		{
			return m_Nodes;
		}
	}
}
