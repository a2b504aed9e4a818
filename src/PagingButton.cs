// A paging button of a grid tab:
// <button name="btnNext" type="First|Previous|Next|Last" caption="Next page" image="next.gif"
//         disabledImage="next_off.gif" enabledCondition="Undefined|IfNotFirstPage|IfNotLastPage"/>.
// The page jump and page rows elements are read through it too; only their Name is used.
using System;
using System.Collections.Generic;
using System.Xml;

namespace PuntoExe.Patterns.PXTools.Helper
{
	public class PagingButton
	{
		// When a dynamic paging button is enabled; Undefined leaves it as it is.
		public enum PagingButtonCondition { Undefined, IfNotFirstPage, IfNotLastPage }

		private XmlNode m_Node;
		private string m_ProgrammingStyle;
		private string m_GridName;

		public PagingButton(XmlNode node, string programmingStyle, string gridName)
		{
			m_Node = node;
			m_ProgrammingStyle = programmingStyle ?? "";
			m_GridName = gridName ?? "";
		}

		public string Name {
			get { return Global.NodeName(m_Node); }
		}

		public PagingButtonCondition EnabledCondition {
			get {
				PagingButtonCondition condition;
				string value = Global.AttributeValue(m_Node, "enabledCondition").Trim();
				if ( Enum.TryParse(value, true, out condition) && Enum.IsDefined(typeof(PagingButtonCondition), condition) ) return condition;
				return PagingButtonCondition.Undefined;
			}
		}

		public string Image {
			get { return Global.AttributeValue(m_Node, "image"); }
		}

		public string DisabledImage {
			get { return Global.AttributeValue(m_Node, "disabledImage"); }
		}

		public string Caption {
			get { return Global.AttributeValue(m_Node, "caption"); }
		}

		// The button's click, as the page jump and page rows controls are handled.
		public string EventName {
			get { return Name + ".Click"; }
		}

		// Moves &CurrentPage to the page the button's type names, never past 1 or &GridPages.
		// With the GeneXus style the grid pages itself, so it is moved along.
		public string CurrentPageChange()
		{
			bool gridPages = m_ProgrammingStyle == "GeneXus";
			string type = Global.AttributeValue(m_Node, "type").Trim();
			List<string> lines = new List<string>();
			switch ( type.ToLower() ) {
				case "first":
					lines.Add("&CurrentPage = 1");
					if ( gridPages ) lines.Add(m_GridName + ".FirstPage()");
					break;
				case "previous":
					lines.Add("If &CurrentPage > 1");
					lines.Add("\t&CurrentPage -= 1");
					if ( gridPages ) lines.Add("\t" + m_GridName + ".PreviousPage()");
					lines.Add("EndIf");
					break;
				case "next":
					lines.Add("If &CurrentPage < &GridPages");
					lines.Add("\t&CurrentPage += 1");
					if ( gridPages ) lines.Add("\t" + m_GridName + ".NextPage()");
					lines.Add("EndIf");
					break;
				case "last":
					lines.Add("&CurrentPage = &GridPages");
					if ( gridPages ) lines.Add(m_GridName + ".LastPage()");
					break;
			}
			return string.Join("\r\n", lines);
		}
	}
}
