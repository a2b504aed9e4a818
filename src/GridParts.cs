namespace PuntoExe.Patterns.PXWorkWith.Helpers {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Xml;
	using Artech.Architecture.Common.Objects;
	using Helper = PuntoExe.Patterns.PXTools.Helper;

	// Shared by the grid parts: the text of a code block as event-language lines.
	internal static class CodeLines {
		// Line ends become "\r\n"; blank lines before the first and after the last line go, and
		// so does trailing white space, so callers can indent and join the result.
		public static string Normalize(string text) {
			if ( text == null ) return "";
			string normalized = text.Replace("\r\n", "\n").Replace("\r", "\n");
			List<string> lines = new List<string>();
			foreach ( string line in normalized.Split('\n') ) lines.Add(line.TrimEnd());
			while ( lines.Count > 0 && lines[0] == "" ) lines.RemoveAt(0);
			while ( lines.Count > 0 && lines[lines.Count - 1] == "" ) lines.RemoveAt(lines.Count - 1);
			return string.Join("\r\n", lines);
		}

		// Joins the non-empty texts, one after the other, with "\r\n".
		public static string Join(IEnumerable<string> texts) {
			List<string> parts = new List<string>();
			foreach ( string text in texts ) {
				if ( text != null && text != "" ) parts.Add(text);
			}
			return string.Join("\r\n", parts);
		}
	}

	// One entry of the order combo, or one direction of a sortable column.
	public class OrderOption {
		string m_Name;
		string m_Condition;
		string m_Expression;

		public OrderOption(string name, string condition, string expression) {
			m_Name       = name;
			m_Condition  = condition;
			m_Expression = expression;
		}

		// The combo caption, or the column name that Grid1.SortField reports.
		public string Name {
			get { return m_Name; }
		}

		// The condition under which the combo offers this order; "" offers it always.
		public string Condition {
			get { return m_Condition; }
		}

		// What follows "Order" in a For Each, e.g. "CustomerName, (CustomerId)".
		internal string Expression {
			get { return m_Expression; }
		}
	}

	// The orders of a grid tab: `orders/order` elements fill the combo (their `attribute`
	// children, `descending` ones in parentheses, make the For Each order) and each
	// `orders/column` names a sortable column.
	public class OrderOptions {
		ArrayList m_ComboOptions     = new ArrayList();
		ArrayList m_ColumnsOptions   = new ArrayList();
		ArrayList m_ConditionOptions = new ArrayList();

		public OrderOptions(XmlNode mainNode) {
			foreach ( XmlNode orderNode in mainNode.SelectNodes("orders/order") ) {
				List<string> attributes = new List<string>();
				foreach ( XmlNode attributeNode in orderNode.SelectNodes("attribute") ) {
					string attributeName = Helper.Global.NodeName(attributeNode);
					if ( Helper.Global.AttributeValue(attributeNode, "descending").ToLower() == "true" ) attributeName = "(" + attributeName + ")";
					attributes.Add(attributeName);
				}
				OrderOption option = new OrderOption(Helper.Global.NodeName(orderNode), Helper.Global.AttributeValue(orderNode, "condition"), string.Join(", ", attributes));
				m_ComboOptions.Add(option);
				if ( option.Condition != "" ) m_ConditionOptions.Add(option);
			}
			// Each sortable column gives two options, ascending then descending: OnSortChange
			// reads an even index as ASC and an odd one as DESC.
			foreach ( XmlNode columnNode in mainNode.SelectNodes("orders/column") ) {
				string columnName = Helper.Global.NodeName(columnNode);
				m_ColumnsOptions.Add(new OrderOption(columnName, "", columnName));
				m_ColumnsOptions.Add(new OrderOption(columnName, "", "(" + columnName + ")"));
			}
		}

		public ArrayList ComboOptions {
			get { return m_ComboOptions; }
		}

		public ArrayList ColumnsOptions {
			get { return m_ColumnsOptions; }
		}

		// The combo options that carry a condition.
		public ArrayList ConditionOptions {
			get { return m_ConditionOptions; }
		}

		public bool HasConditions() {
			return m_ConditionOptions.Count > 0;
		}

		// The For Each order lines. Option n (combo options first, then the column options, as
		// &OrderSelected numbers them) gets "Order ... When &OrderSelected = n"; a last line
		// without When orders by the first option when &OrderSelected matches none. A single
		// option is just "Order ...".
		public string ForEachOrderExpression() {
			List<OrderOption> options = new List<OrderOption>();
			foreach ( OrderOption option in m_ComboOptions ) options.Add(option);
			foreach ( OrderOption option in m_ColumnsOptions ) options.Add(option);
			if ( options.Count == 1 ) return options[0].Expression != "" ? "Order " + options[0].Expression : "";

			List<string> lines = new List<string>();
			string defaultExpression = "";
			for ( int i = 0 ; i < options.Count ; i++ ) {
				// An order without attributes is offered in the combo but cannot order a For Each.
				if ( options[i].Expression == "" ) continue;
				lines.Add("Order " + options[i].Expression + " When &OrderSelected = " + (i + 1).ToString());
				if ( defaultExpression == "" ) defaultExpression = options[i].Expression;
			}
			if ( defaultExpression != "" ) lines.Add("Order " + defaultExpression);
			return string.Join("\r\n", lines);
		}
	}

	// The code of the KB object that the tab's `templateObject` attribute names. In its Events
	// part, a line holding only the marker below splits a standard event: what is above goes
	// before the generated code of that event, what is below goes after it.
	public class TemplateHelper {
		const string GeneratedCodeMarker = "[GeneratedCode]";

		KBObject m_Object;

		public TemplateHelper(XmlNode mainNode, KBModel model) {
			string objectName = Helper.Global.AttributeValue(mainNode, "templateObject");
			if ( objectName != "" ) m_Object = model.GetObject(objectName);
		}

		public string GetObjectStandardEventStartCode(Helper.StandardEvent standardEvent) {
			List<string> body = StandardEventBody(standardEvent);
			if ( body == null ) return "";
			int marker = MarkerIndex(body);
			// Without a marker the whole event goes before the generated code.
			return CodeLines.Normalize(string.Join("\n", body.GetRange(0, marker < 0 ? body.Count : marker)));
		}

		public string GetObjectStandardEventEndCode(Helper.StandardEvent standardEvent) {
			List<string> body = StandardEventBody(standardEvent);
			if ( body == null ) return "";
			int marker = MarkerIndex(body);
			if ( marker < 0 ) return "";
			return CodeLines.Normalize(string.Join("\n", body.GetRange(marker + 1, body.Count - marker - 1)));
		}

		// The object's events other than the three standard ones, each from Event to EndEvent.
		public string GetObjectUserEvents() {
			List<string> events = new List<string>();
			foreach ( CodeBlock block in Blocks() ) {
				if ( block.IsEvent && StandardEventOf(block.Name) == null ) events.Add(CodeLines.Normalize(string.Join("\n", block.Lines)));
			}
			return string.Join("\r\n\r\n", events);
		}

		// The object's subroutines, each from Sub to EndSub.
		public string GetObjectSubrutines() {
			List<string> subs = new List<string>();
			foreach ( CodeBlock block in Blocks() ) {
				if ( ! block.IsEvent ) subs.Add(CodeLines.Normalize(string.Join("\n", block.Lines)));
			}
			return string.Join("\r\n\r\n", subs);
		}

		// Each rule of the object's Rules part (rules end with ";", "//" starts a comment)
		// becomes a Where clause, so a For Each reads the same records as the grid.
		public string GetObjectRulesToWhereConditions() {
			// The comments go first, so a ";" in a comment ends no rule.
			List<string> code = new List<string>();
			foreach ( string line in PartSource(Artech.Genexus.Common.PartType.Rules).Replace("\r", "").Split('\n') ) {
				int comment = line.IndexOf("//");
				code.Add(comment < 0 ? line : line.Substring(0, comment));
			}
			List<string> lines = new List<string>();
			foreach ( string rule in string.Join("\n", code).Split(';') ) {
				List<string> ruleLines = new List<string>();
				foreach ( string line in rule.Split('\n') ) {
					if ( line.Trim() != "" ) ruleLines.Add(line.Trim());
				}
				if ( ruleLines.Count > 0 ) lines.Add("Where " + string.Join(" ", ruleLines));
			}
			return string.Join("\r\n", lines);
		}

		// One Event or Sub block of the Events part; Lines run from the opening to the closing
		// line, both included.
		class CodeBlock {
			public bool IsEvent;
			public string Name;
			public List<string> Lines = new List<string>();
		}

		string PartSource(string partType) {
			if ( m_Object == null ) return "";
			KBObjectPart part = m_Object.GetPart(partType);
			if ( part == null || part.Source == null ) return "";
			return part.Source;
		}

		List<CodeBlock> Blocks() {
			List<CodeBlock> blocks = new List<CodeBlock>();
			CodeBlock current = null;
			bool inComment = false;
			foreach ( string line in PartSource(Artech.Genexus.Common.PartType.Events).Replace("\r\n", "\n").Split('\n') ) {
				// A trailing comment on the opening or closing line names nothing.
				string trimmed = WithoutComment(line);
				if ( current == null ) {
					// Text between blocks (comments, blank lines) belongs to no block; a "/*" comment
					// runs to its "*/".
					if ( inComment || trimmed.StartsWith("/*") ) {
						inComment = ! line.Contains("*/");
						continue;
					}
					bool isEvent = StartsWithWord(trimmed, "Event");
					if ( isEvent || StartsWithWord(trimmed, "Sub") ) {
						current = new CodeBlock();
						current.IsEvent = isEvent;
						current.Name = trimmed.Substring(isEvent ? 5 : 3).Trim();
						current.Lines.Add(line.TrimEnd());
					}
				} else {
					current.Lines.Add(line.TrimEnd());
					if ( string.Equals(trimmed, current.IsEvent ? "EndEvent" : "EndSub", StringComparison.OrdinalIgnoreCase) ) {
						blocks.Add(current);
						current = null;
					}
				}
			}
			return blocks;
		}

		static string WithoutComment(string line) {
			line = System.Text.RegularExpressions.Regex.Replace(line, @"/\*.*?\*/", "");
			int comment = line.IndexOf("//");
			return ( comment < 0 ? line : line.Substring(0, comment) ).Trim();
		}

		static bool StartsWithWord(string line, string word) {
			return line.StartsWith(word + " ", StringComparison.OrdinalIgnoreCase) || line.StartsWith(word + "\t", StringComparison.OrdinalIgnoreCase);
		}

		// The standard event an event name stands for: Start, Refresh, or Grid1.Load (the
		// load event GridEvents writes).
		static Helper.StandardEvent? StandardEventOf(string eventName) {
			if ( string.Equals(eventName, "Start", StringComparison.OrdinalIgnoreCase) ) return Helper.StandardEvent.Start;
			if ( string.Equals(eventName, "Refresh", StringComparison.OrdinalIgnoreCase) ) return Helper.StandardEvent.Refresh;
			if ( string.Equals(eventName, "Grid1.Load", StringComparison.OrdinalIgnoreCase) ) return Helper.StandardEvent.Load;
			return null;
		}

		// The lines between Event and EndEvent of that standard event; null when the object has
		// no such event.
		List<string> StandardEventBody(Helper.StandardEvent standardEvent) {
			foreach ( CodeBlock block in Blocks() ) {
				if ( block.IsEvent && StandardEventOf(block.Name) == standardEvent ) return block.Lines.GetRange(1, block.Lines.Count - 2);
			}
			return null;
		}

		static int MarkerIndex(List<string> body) {
			for ( int i = 0 ; i < body.Count ; i++ ) {
				if ( body[i].Trim() == GeneratedCodeMarker ) return i;
			}
			return -1;
		}
	}

	// The tab's code hooks: `codes/code` elements, each of a `type` (Start, Refresh, Load,
	// Subroutine, Script, ...) holding event-language code as its text.
	public class CodesData {
		XmlNode m_MainNode;

		public CodesData(XmlNode mainNode) {
			m_MainNode = mainNode;
		}

		public bool HasCodeData(string codeType) {
			return GetCodeData(codeType) != "";
		}

		// The code of every hook of that type, in document order.
		public string GetCodeData(string codeType) {
			List<string> codes = new List<string>();
			foreach ( XmlNode codeNode in CodeNodes(codeType) ) codes.Add(CodeLines.Normalize(codeNode.InnerText));
			return CodeLines.Join(codes);
		}

		// Script hooks hold JavaScript, one statement a line, written with double quotes (each
		// line becomes a single-quoted string), each line added to &Scripts, which the page runs
		// at the end of the HTML. Every caller passes false for inline.
		public string Scripts(bool inline) {
			List<string> scriptLines = new List<string>();
			foreach ( XmlNode codeNode in CodeNodes("Script") ) {
				string code = CodeLines.Normalize(codeNode.InnerText);
				if ( code == "" ) continue;
				foreach ( string line in code.Split(new string[] { "\r\n" }, StringSplitOptions.None) ) {
					if ( line.Trim() != "" ) scriptLines.Add(line.Trim());
				}
			}
			if ( scriptLines.Count == 0 ) return "";

			List<string> lines = new List<string>();
			foreach ( string scriptLine in scriptLines ) lines.Add("&Scripts.Add('" + scriptLine + "')");
			return string.Join("\r\n", lines);
		}

		List<XmlNode> CodeNodes(string codeType) {
			List<XmlNode> nodes = new List<XmlNode>();
			foreach ( XmlNode codeNode in m_MainNode.SelectNodes("codes/code") ) {
				if ( Helper.Global.AttributeValue(codeNode, "type") == codeType ) nodes.Add(codeNode);
			}
			return nodes;
		}
	}

	// The prompt buttons of the grid: `prompts/prompt` with name (the control), object (the
	// prompt called), parameters, description (tooltip), condition (when it shows) and popup.
	public class PromptLists {
		XmlNodeList m_Prompts;

		public PromptLists(XmlNode mainNode) {
			m_Prompts = mainNode.SelectNodes("prompts/prompt");
		}

		// Links each prompt control to its prompt object.
		public string StartCode() {
			List<string> lines = new List<string>();
			foreach ( XmlNode promptNode in m_Prompts ) {
				string controlName = Helper.Global.NodeName(promptNode);
				lines.Add(controlName + ".Link = " + Helper.Global.AttributeValue(promptNode, "object") + ".Link(" + Helper.Global.AttributeValue(promptNode, "parameters") + ")");
				if ( Helper.Global.NodeDescription(promptNode) != "" ) lines.Add(controlName + ".TooltipText = \"" + Helper.Global.NodeDescription(promptNode) + "\"");
			}
			return string.Join("\r\n", lines);
		}

		// Prompts marked popup open in a window of the page instead of replacing it.
		public string ScriptCode() {
			List<string> lines = new List<string>();
			foreach ( XmlNode promptNode in m_Prompts ) {
				if ( Helper.Global.AttributeValue(promptNode, "popup").ToLower() == "true" ) {
					lines.Add("&Scripts.Add('PromptPopup(\"' + " + Helper.Global.NodeName(promptNode) + ".InternalName + '\")')");
				}
			}
			return string.Join("\r\n", lines);
		}

		// A prompt with a condition shows only while the condition holds.
		public string RefreshCode() {
			List<string> lines = new List<string>();
			foreach ( XmlNode promptNode in m_Prompts ) {
				string condition = Helper.Global.AttributeValue(promptNode, "condition");
				if ( condition == "" ) continue;
				string controlName = Helper.Global.NodeName(promptNode);
				lines.Add("If " + condition);
				lines.Add("\t" + controlName + ".Visible = Boolean.True");
				lines.Add("Else");
				lines.Add("\t" + controlName + ".Visible = Boolean.False");
				lines.Add("EndIf");
			}
			return string.Join("\r\n", lines);
		}
	}

	// The commander tabs above the grid: `commanders/commander` with name, caption and button
	// (the control whose event a click on the tab runs).
	public class Commanders {
		XmlNodeList m_Commanders;

		public Commanders(XmlNode mainNode) {
			m_Commanders = mainNode.SelectNodes("commanders/commander");
		}

		public int Count {
			get { return m_Commanders.Count; }
		}

		// Fills the &Commanders collection, one item per commander.
		public string Start() {
			List<string> lines = new List<string>();
			foreach ( XmlNode commanderNode in m_Commanders ) {
				lines.Add("&Commander = new()");
				lines.Add("&Commander.Name    = '" + Helper.Global.NodeName(commanderNode) + "'");
				lines.Add("&Commander.Caption = '" + Helper.Global.AttributeValue(commanderNode, "caption") + "'");
				lines.Add("&Commanders.Add(&Commander)");
			}
			return string.Join("\r\n", lines);
		}

		// Binds each item to the script function that Script() declares for it.
		public string JSEvent() {
			List<string> lines = new List<string>();
			for ( int i = 0 ; i < m_Commanders.Count ; i++ ) {
				lines.Add("&Commanders.Item(" + (i + 1).ToString() + ").JSEvent = '" + Helper.Global.NodeName(m_Commanders[i]) + "Click()'");
			}
			return string.Join("\r\n", lines);
		}

		// Declares, per commander, the function that clicks its button.
		public string Script() {
			List<string> lines = new List<string>();
			foreach ( XmlNode commanderNode in m_Commanders ) {
				lines.Add("&Script = \"function " + Helper.Global.NodeName(commanderNode) + "Click() { document.getElementById('\" + " + Helper.Global.AttributeValue(commanderNode, "button") + ".InternalName + \"').click(); }\"");
				lines.Add("PPEXE_AddScript(&Script)");
			}
			return string.Join("\r\n", lines);
		}
	}

	// Access control of the panel: the tab's checkSecurity flag and its `security` element
	// (function: the object whose permission is asked for, mode: the mode asked for, e.g.
	// TrnMode.Display; notAuthorized: the object shown when it is denied).
	public class SecurityContext {
		bool m_CheckSecurity;
		XmlNode m_SecurityNode;

		public SecurityContext(XmlNode mainNode) {
			m_CheckSecurity = Helper.Global.AttributeValue(mainNode, "checkSecurity").ToLower() == "true";
			m_SecurityNode  = mainNode.SelectSingleNode("security");
		}

		public bool CheckSecurity {
			get { return m_CheckSecurity; }
		}

		// Asks for the permission into &IsAuthorized, the way the actions ask for theirs, and
		// leaves the panel when it is denied.
		public string StartCode() {
			string securityFunction = Helper.Global.AttributeValue(m_SecurityNode, "function");
			if ( securityFunction == "" ) return "";
			string notAuthorized = Helper.Global.AttributeValue(m_SecurityNode, "notAuthorized");
			List<string> lines = new List<string>();
			lines.Add(Helper.ActionSecurity.SecurityControl(null, false, securityFunction, Helper.Global.AttributeValue(m_SecurityNode, "mode"), "", "", "IsAuthorized"));
			lines.Add("If not &IsAuthorized");
			// Without an object to show, the event just stops.
			lines.Add("\t" + (notAuthorized != "" ? notAuthorized + ".Call(&Pgmname)" : "Return"));
			lines.Add("EndIf");
			return string.Join("\r\n", lines);
		}
	}

	// Grid variables with an input mask: `attributes/variable` elements with a `picture`.
	public class PictureVariables {
		XmlNode m_LayoutNode;

		public PictureVariables(XmlNode layoutNode) {
			m_LayoutNode = layoutNode;
		}

		public bool HasPictureVariables() {
			return PictureNodes().Count > 0;
		}

		// One mask script per picture column of Grid1. Every caller passes false for
		// selectedGrid.
		public string Scripts(bool selectedGrid) {
			List<string> lines = new List<string>();
			foreach ( XmlNode variableNode in PictureNodes() ) {
				// The column id is the upper-cased variable name without "&" after "_", e.g.
				// &Qty gives "_QTY".
				string columnName = "_" + Helper.Global.NodeName(variableNode).TrimStart('&').ToUpper();
				lines.Add("&Scripts.Add('GridColumnPicture(\"' + Grid1.InternalName + '\" ,\"" + columnName + "\" ,\"" + Helper.Global.AttributeValue(variableNode, "picture") + "\")')");
			}
			return string.Join("\r\n", lines);
		}

		List<XmlNode> PictureNodes() {
			List<XmlNode> nodes = new List<XmlNode>();
			foreach ( XmlNode variableNode in m_LayoutNode.SelectNodes("attributes/variable") ) {
				if ( Helper.Global.AttributeValue(variableNode, "picture") != "" ) nodes.Add(variableNode);
			}
			return nodes;
		}
	}

	// The saved state of the grid form (filters, page, order, page size and rows) kept in
	// &FormState between requests.
	public class FormState {
		DktGridParameters m_Parameters;

		public FormState(DktGridParameters parameters) {
			m_Parameters = parameters;
		}

		// Sub 'LoadGridState' restores the state, Sub 'SaveGridState' stores it, and Sub
		// 'SaveGridStateData' puts the rows collection into it. "" when the tab keeps no state.
		public string Subrutines() {
			if ( ! m_Parameters.NeedGridState ) return "";
			DktGridParameters parameters = m_Parameters;
			// The rows are saved with the state where GridEvents writes Sub 'SaveGridRows'.
			bool hasRows = parameters.ForceGridLoad || parameters.UseMultiRowSDT || parameters.TrnAsBC;

			List<string> values = new List<string>();
			if ( parameters.NeedPaging ) values.Add("CurrentPage");
			if ( parameters.HasOrder ) values.Add("OrderSelected");
			if ( parameters.AllowPageRowsChange ) values.Add("PageRows");

			List<string> lines = new List<string>();
			lines.Add("Sub 'LoadGridState'");
			lines.Add("\t&FormState = LoadFormState.Udp(&PgmName)");
			// An empty state (the first visit) keeps the values that Start set.
			lines.Add("\tIf not &FormState.GridState.IsEmpty()");
			foreach ( XmlNode filterVariable in parameters.FilterVariables ) {
				string variableName = Helper.Variables.ObjectVar(Helper.Global.NodeName(filterVariable));
				lines.Add("\t\t" + variableName + ".FromString(&FormState.GridState.Filters.Get('" + variableName.Substring(1) + "'))");
			}
			foreach ( string value in values ) lines.Add("\t\t&" + value + " = &FormState.GridState." + value);
			lines.Add("\tEndIf");
			lines.Add("EndSub");
			lines.Add("");

			lines.Add("Sub 'SaveGridState'");
			lines.Add("\t&FormState = LoadFormState.Udp(&PgmName)");
			foreach ( XmlNode filterVariable in parameters.FilterVariables ) {
				string variableName = Helper.Variables.ObjectVar(Helper.Global.NodeName(filterVariable));
				lines.Add("\t&FormState.GridState.Filters.Set('" + variableName.Substring(1) + "' ," + variableName + ".ToString())");
			}
			foreach ( string value in values ) lines.Add("\t&FormState.GridState." + value + " = &" + value);
			if ( hasRows ) {
				lines.Add("\tDo 'SaveGridRows'");
				lines.Add("\tDo 'SaveGridStateData'");
			}
			lines.Add("\tSaveFormState.Call(&PgmName ,&FormState)");
			lines.Add("EndSub");

			// The two-pane dialog's 'AddAll' stores its rows through this one too.
			if ( hasRows ) {
				lines.Add("");
				lines.Add("Sub 'SaveGridStateData'");
				lines.Add("\t&FormState.GridState.Data = &GridRows.ToJson()");
				lines.Add("EndSub");
			}
			return string.Join("\r\n", lines);
		}
	}

	// Events that ask before they act: `confirms/confirm` with name (the event), message and
	// subroutine (run when the user agrees).
	public class Confirms {
		XmlNodeList m_Confirms;

		public Confirms(XmlNode mainNode) {
			m_Confirms = mainNode.SelectNodes("confirms/confirm");
		}

		public string Events() {
			List<string> events = new List<string>();
			foreach ( XmlNode confirmNode in m_Confirms ) {
				List<string> lines = new List<string>();
				lines.Add("Event '" + Helper.Global.NodeName(confirmNode) + "'");
				lines.Add("\tIf Confirm('" + Helper.Global.AttributeValue(confirmNode, "message") + "')");
				lines.Add("\t\tDo '" + Helper.Global.AttributeValue(confirmNode, "subroutine") + "'");
				lines.Add("\tEndIf");
				lines.Add("EndEvent");
				events.Add(string.Join("\r\n", lines));
			}
			return string.Join("\r\n\r\n", events);
		}
	}
}
