using System.Collections.Generic;
using System.Xml;
using Artech.Genexus.Common.Objects;
using Artech.Genexus.Common.Parts;
using Artech.Packages.Patterns.Objects;
using Helper = PuntoExe.Patterns.PXTools.Helper;

namespace PuntoExe.Patterns.PXWorkWith.Helpers {
	// Helpers the work-with templates share.
	public static class GlobalWW {
		// The host's pattern instance behind a work-with instance.
		public static PatternInstance GetPatternInstance(PXWorkWithInstance instance) {
			return instance.PatternInstance;
		}

		// The node holds filter tabs (filter/tabs/tab).
		public static bool HasFilterTabs(XmlNode node) {
			return node != null && node.SelectNodes("filter/tabs/tab").Count > 0;
		}

		// The lines of the grid copied into &GridRows, the rows' collection. The layout's columns
		// are under its <attributes> node.
		public static string SaveGridSubrutine(XmlNode layoutNode, string panelName, bool multiRowSelection, bool useMultiRowSDT, bool forceGridLoad, bool trnAsBC, Transaction transaction, XmlNodeList parameterNodes) {
			XmlNode attributesNode = layoutNode == null ? null : layoutNode.SelectSingleNode("attributes");
			return SaveGridSubrutine(attributesNode, panelName, multiRowSelection, useMultiRowSDT, forceGridLoad, "", "", trnAsBC, transaction, parameterNodes);
		}

		// The lines of the grid copied into &GridRows, one item per line and one field per column:
		// an attribute's value (its &<Name>Grid variable in a business component grid), a variable's
		// value. With multi-row selection the item keeps the line's check box in Selected, and when
		// the rows are kept for the actions (forced grid load or the multi-row collection) only the
		// checked lines are kept. rowCondition, when given, keeps only the lines that meet it;
		// selectedValue, when given, is stored in Selected instead, with or without multi-row
		// selection. A business
		// component grid also keeps each line's key (the <Key>ReadOnly fields), its mode and its
		// insert ids and error, which the Load event reads back; the line being deleted becomes a
		// Delete (or is dropped when it was only inserted on screen), and on confirm the inserted
		// lines left empty are dropped. Otherwise the parameter attributes the grid holds hidden
		// are kept too.
		public static string SaveGridSubrutine(XmlNode attributesNode, string panelName, bool multiRowSelection, bool useMultiRowSDT, bool forceGridLoad, string rowCondition, string selectedValue, bool trnAsBC, Transaction transaction, XmlNodeList parameterNodes) {
			if ( attributesNode == null ) return "";
			List<XmlNode> columns = new List<XmlNode>();
			foreach ( XmlNode column in attributesNode.ChildNodes )
				if ( column.NodeType == XmlNodeType.Element ) columns.Add(column);

			List<string> keys = new List<string>();
			if ( trnAsBC && transaction != null )
				foreach ( TransactionAttribute key in transaction.Structure.Root.PrimaryKey )
					keys.Add(key.Name);

			// The new item.
			List<string> item = new List<string>();
			item.Add("&GridRow = new()");
			if ( multiRowSelection || selectedValue != "" ) item.Add("&GridRow.Selected = " + (selectedValue != "" ? selectedValue : "&Selected"));
			foreach ( string key in keys )
				item.Add("&GridRow." + key + "ReadOnly = &" + key + "ReadOnly");
			foreach ( XmlNode column in columns ) {
				string name = Helper.Global.NodeName(column);
				if ( column.Name == "attribute" )
					item.Add("&GridRow." + name + " = " + (trnAsBC ? "&" + name + "Grid" : name));
				else
					item.Add("&GridRow." + name.TrimStart('&') + " = " + (name.StartsWith("&") ? name : "&" + name));
			}
			if ( ! trnAsBC && parameterNodes != null ) {
				XmlNode tabNode = attributesNode.ParentNode;
				foreach ( XmlNode parameter in parameterNodes ) {
					string name = Helper.Global.NodeName(parameter);
					if ( name == "" || Helper.Global.IsVariable(name) ) continue;
					if ( Helper.Global.AttributeValue(parameter, "instanced").ToLower() != "true" ) continue;
					if ( GridEvents.AttributePresentInGrid(name, tabNode) ) continue;
					item.Add("&GridRow." + name + " = " + name);
				}
			}
			if ( trnAsBC ) {
				item.Add("&GridRow.Mode = &RowMode");
				item.Add("&GridRow.NewId = &RowNewId");
				// A line inserted after the deleted one takes the id that 'Add Rows Inserted' gives it
				// now that there is one line less to add.
				item.AddRange(ActionCode.Block("If &IsInDelete and &RowNewIdDelete > 0 and &RowNewId > &RowNewIdDelete", new List<string> { "&GridRow.NewId = &RowNewId - 1" }, "EndIf"));
				item.Add("&GridRow.NewLotId = &RowNewLotId");
				item.Add("&GridRow.NewLotOrd = &RowNewLotOrd");
				item.Add("&GridRow.ErrorMessage = &RowErrorMessage");
			}
			item.Add("&GridRows.Add(&GridRow)");

			List<string> line = new List<string>();
			if ( trnAsBC ) {
				// The line whose delete image was clicked (&Delete.Click keeps its key and insert id).
				string match = "&IsInDelete";
				foreach ( string key in keys ) match += " and &" + key + "ReadOnly = &" + key + "Delete";
				match += " and &RowNewId = &RowNewIdDelete";
				List<string> delete = new List<string>();
				delete.Add("&RowMode = TrnMode.Delete");
				line.AddRange(ActionCode.Block("If " + match, delete, "EndIf"));
				// A deleted line that exists only on screen is not kept, nor, on confirm, an inserted
				// line whose editable attributes are all empty.
				string keep = "&RowMode <> TrnMode.Delete or &RowNewId.IsEmpty()";
				string empty = "";
				foreach ( XmlNode column in columns )
					if ( column.Name == "attribute" && Helper.Global.AttributeValue(column, "readOnly").ToLower() == "false" )
						empty += " and &" + Helper.Global.NodeName(column) + "Grid.IsEmpty()";
				if ( empty != "" ) keep = "(" + keep + ") and not (&DeleteEmptyRecords and &RowMode = TrnMode.Insert" + empty + ")";
				item = ActionCode.Block("If " + keep, item, "EndIf");
			}
			if ( rowCondition != "" ) item = ActionCode.Block("If " + rowCondition, item, "EndIf");
			if ( multiRowSelection && selectedValue == "" && (forceGridLoad || useMultiRowSDT) )
				item = ActionCode.Block("If &Selected = Boolean.True", item, "EndIf");
			line.AddRange(item);

			List<string> lines = new List<string>();
			if ( panelName != "" ) lines.Add("// Lines of the " + panelName + " grid.");
			lines.AddRange(ActionCode.Block("For Each Line In Grid1", line, "EndFor"));
			return string.Join("\r\n", lines);
		}

		// Questions about the grid the events are written for.
		public static class GridEvents {
			// The grid of the tab node has a column for that attribute; names compare without case.
			public static bool AttributePresentInGrid(string name, XmlNode node) {
				if ( node == null ) return false;
				XmlNode attributesNode = node.SelectSingleNode("attributes");
				if ( attributesNode == null ) return false;
				foreach ( XmlNode column in attributesNode.SelectNodes("attribute") )
					if ( string.Equals(Helper.Global.NodeName(column), name, System.StringComparison.OrdinalIgnoreCase) )
						return true;
				return false;
			}
		}
	}
}
