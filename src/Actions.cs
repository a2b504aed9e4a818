// The actions of a grid tab: the elements under its <actions> node, the transaction modes and the
// two-pane actions under its <modes> node, and the event code each of them writes.
//
// XML read here (every attribute optional unless marked; flags are "true"/"false", absent = false):
//
// <tab ...>
//   <actions>
//     <!-- Per-row actions of the grid. controlType="Combo": an item of the grid's &Actions combo
//          (value name, text description), run by Sub '<subroutine>' (default: the name) from
//          Event &Actions.Click; confirmMessage makes the combo ask first. controlType="Image" (the
//          default): a grid column variable &<name> showing enabledImage (disabledImage when the
//          condition fails), run by Event &<name>.Click. -->
//     <gridAction name="Edit" (required) description="Edit this invoice" controlType="Combo|Image"
//                 subroutine="DoEdit" condition="InvoiceStatus = 'O'" enabledImage="edit.gif"
//                 disabledImage="edit_off.gif" tooltipText="Edit" confirmMessage="Edit it?"
//                 object="Invoice" mode="TrnMode.Update" checkSecurity="true">
//       <parameters><parameter name="TrnMode.Update"/><parameter name="InvoiceId"/></parameters>
//       <code><![CDATA[...event code, run after the call...]]></code>
//     </gridAction>
//
//     <!-- Buttons above (top), below (bottom) and beside (fixed) the grid, run by Event '<name>';
//          controlName is the form control. The condition sets its Enabled (Visible with
//          disabledBehavior="Hide"), once in Start, or at every refresh (in
//          Sub 'CheckSecurityForActions') with conditionOnLoad. -->
//     <topButton name="Approve" (required) controlName="btnApprove" (required)
//                condition="&amp;CanApprove" conditionOnLoad="true" disabledBehavior="Disable|Hide"
//                object="ApproveInvoices" mode="" checkSecurity="true"
//                selectionRows="true" nonSelectedError="true" nonSelectedMessage="Select a row"
//                nonUnselectedError="true" nonUnselectedMessage="Leave a row unselected"
//                clearSelectionRows="true" selectedRow="true" backLink="true">
//       <parameters><parameter name="&amp;GridRows"/></parameters>
//       <code><![CDATA[...]]></code>
//     </topButton>
//     <bottomButton .../>   <fixedButton .../>      (the attributes of topButton)
//
//     <!-- Image actions outside the grid (image) and fixed beside it (fixedImage), run by
//          Event '<name>': the attributes of topButton but conditionOnLoad, plus the pictures of
//          the two states. -->
//     <image name="Print" (required) controlName="imgPrint" (required) image="print.gif"
//            disabledImage="print_off.gif" .../>
//     <fixedImage .../>
//
//     <!-- A combo of actions outside the grid: Event <name>.Click runs the chosen item. Its items
//          have the attributes of topButton but controlName, conditionOnLoad and disabledBehavior,
//          plus description (the item's text). An item with a condition (or a permission) makes
//          the combo rebuild its items at every refresh, after an empty item showing the combo's
//          description. -->
//     <combo name="&amp;MoreActions" (required) description="(More actions)">
//       <item name="Archive" (required) description="Archive" condition="" object="ArchiveInvoices" .../>
//     </combo>
//
//     <!-- A generic action with no control of its own, run by Event '<name>' (raised by a control
//          of the form or by code): object with its <parameters> and <code>, selectionRows with
//          nonSelectedError, nonSelectedMessage, nonUnselectedError, nonUnselectedMessage and
//          clearSelectionRows, selectedRow and backLink. -->
//     <event name="Recalculate" (required) object="RecalcTotals" .../>
//   </actions>
//
//   <!-- Transaction modes. Unless the grid is a business component (trnAsBC), each enabled mode
//        is an image action run by Event '<name>' (control: controlName, else the ControlName of
//        the settings' StandardAction of that name) that calls the level's transaction with
//        TrnMode.<name> and the transaction key (nullvalue() of it for Insert), or with the mode's
//        own parameters. Update, Delete and Display act on the selected line. The four two-pane
//        elements, with no attributes, are there when the two-pane dialog offers that action. -->
//   <modes chartWidth="&lt;default&gt;" chartHeight="&lt;default&gt;">
//     <mode name="Insert|Update|Delete|Display" (required) enabled="true" condition="&amp;CanInsert"
//           controlName="imgInsert" image="insert.gif" disabledImage="insert_off.gif"
//           disabledBehavior="Disable|Hide" checkSecurity="true">
//       <parameters><parameter name="TrnMode.Insert"/>...</parameters>
//     </mode>
//     <addSelected/>   <addAll/>   <removeSelected/>   <removeAll/>
//   </modes>
// </tab>
//
// What the attributes do in an event:
// - object and <parameters>: <object>.Call(<parameters>); then the lines of <code>.
// - checkSecurity: only when the tab checks security (checkSecurity on the tab); Start asks for the
//   permission to run object (in mode) into &l<name>, which the condition then requires too.
// - selectionRows (top buttons, images, combo items, events): the action works on the checked
//   rows. nonSelectedError / nonUnselectedError: it runs only when some row is checked / unchecked
//   ('Check Selected Rows' / 'Check Unselected Rows', the message shown otherwise);
//   clearSelectionRows: the selection is cleared once it ran ('ClearGridRows').
// - selectedRow: with grid selection, the call runs on the grid's selected line.
// - backLink: the event returns to the caller at the end (bottom and fixed buttons only when the
//   tab's backLinkEnabled is set).
// - Before the call the grid state ('SaveGridState') or the grid rows ('SaveGridRows') are saved
//   when the tab keeps them.

using System.Collections.Generic;
using System.Xml;
using Artech.Architecture.Common.Objects;
using Helper = PuntoExe.Patterns.PXTools.Helper;

namespace PuntoExe.Patterns.PXWorkWith.Helpers {
	// What every action element shares: its attributes, its permission, its enabled expression and
	// the body of the event that runs it. Lines are built as lists and joined once, so nesting only
	// adds tabs.
	internal sealed class ActionNode {
		readonly XmlNode m_Node;
		readonly DktGridParameters m_Parameters;

		// A transaction mode calls the level's transaction in its own mode, with the transaction's
		// key unless the mode lists its parameters; all but Insert act on a line of the grid.
		bool m_IsMode;
		bool m_ActsOnRow;
		string m_ModeObject;
		string m_ModeName;
		List<string> m_ModeParameters;

		public ActionNode(XmlNode node, DktGridParameters parameters) {
			m_Node = node;
			m_Parameters = parameters;
		}

		public void CallTransaction(string transactionName, string mode, List<string> parameters, bool actsOnRow) {
			m_IsMode = true;
			m_ModeObject = transactionName;
			m_ModeName = mode;
			m_ModeParameters = parameters;
			m_ActsOnRow = actsOnRow;
		}

		public XmlNode Node { get { return m_Node; } }
		public DktGridParameters Parameters { get { return m_Parameters; } }
		public bool IsMode { get { return m_IsMode; } }

		public string Attr(string name) { return Helper.Global.AttributeValue(m_Node, name); }
		public bool Flag(string name) { return Attr(name).ToLower() == "true"; }

		public string Name { get { return Helper.Global.NodeName(m_Node); } }
		public string Condition { get { return Attr("condition").Trim(); } }

		// The object the action calls and the mode it is called in, when it is a transaction.
		string CalledObject { get { return m_IsMode ? m_ModeObject : Attr("object"); } }
		string CalledMode { get { return m_IsMode ? m_ModeName : Attr("mode"); } }

		// The permission is checked only where the tab checks security at all.
		public bool HasSecurity {
			get {
				return Flag("checkSecurity") && CalledObject != "" && m_Parameters.SecurityContext.CheckSecurity;
			}
		}

		// &l<name>: the action's permission, set in Start by the security function.
		public string SecurityVariable {
			get { return "&l" + Name.TrimStart('&').Replace(" ", ""); }
		}

		public string SecurityFunction() {
			if ( ! HasSecurity ) return "";
			// The control's state is set with the action's condition, so only the permission is
			// asked; an object that is not a transaction is asked for with no mode.
			return Helper.ActionSecurity.SecurityControl(null, false, CalledObject, CalledMode, "", "", SecurityVariable);
		}

		// The condition and the permission together; "" when the action is always enabled.
		public string EnabledExpression() {
			string condition = Condition;
			if ( ! HasSecurity ) return condition;
			if ( condition == "" ) return SecurityVariable;
			return "(" + condition + ") and " + SecurityVariable;
		}

		// The arguments of the call, as the node lists them.
		List<string> CallParameters() {
			if ( m_IsMode && m_Node.SelectSingleNode("parameters") == null ) return m_ModeParameters;
			List<string> list = new List<string>();
			foreach ( XmlNode parameter in m_Node.SelectNodes("parameters/parameter") )
				list.Add(Helper.Global.NodeName(parameter));
			return list;
		}

		// The call of the action's object, then the action's own code.
		public List<string> CallLines() {
			List<string> lines = new List<string>();
			if ( CalledObject != "" )
				lines.Add(CalledObject + ".Call(" + string.Join(", ", CallParameters()) + ")");
			XmlNode code = m_Node.SelectSingleNode("code");
			if ( code != null && code.InnerText.Trim() != "" )
				lines.AddRange(ActionCode.Lines(CodeLines.Normalize(code.InnerText)));
			return lines;
		}

		// A multi-row action works on the rows checked in the grid.
		public bool IsMultiRow { get { return Flag("selectionRows"); } }

		// The body of the event that runs the action. The grid rows (or the whole grid state) are
		// saved first so the action and the row checks see what is on screen; a multi-row action
		// runs only when the check of its rows passes; a back link returns to the caller once it ran.
		// Empty when there is nothing to run.
		public List<string> Body(bool multiRowSelection, bool allowReturn, bool gridSelection, bool forceGridLoad, bool gridState) {
			List<string> core = CallLines();
			bool calls = core.Count > 0;
			bool backLink = allowReturn && Flag("backLink");
			if ( ! calls && ! backLink ) return core;

			// The action reads the values of the grid's selected line.
			if ( gridSelection && calls && ( Flag("selectedRow") || m_ActsOnRow ) )
				core = ActionCode.Block("For Each Selected Line In Grid1", core, "EndFor");

			bool multiRow = multiRowSelection && IsMultiRow;
			if ( multiRow && Flag("clearSelectionRows") ) core.Add("Do 'ClearGridRows'");
			if ( backLink ) core.Add("Return");
			if ( multiRow ) {
				if ( Flag("nonUnselectedError") ) core = RowsCheck("Check Unselected Rows", Attr("nonUnselectedMessage"), core);
				if ( Flag("nonSelectedError") ) core = RowsCheck("Check Selected Rows", Attr("nonSelectedMessage"), core);
			}

			// An action that only goes back has nothing to save.
			List<string> lines = new List<string>();
			if ( calls ) {
				if ( gridState ) lines.Add("Do 'SaveGridState'");
				else if ( forceGridLoad || ( multiRow && m_Parameters.UseMultiRowSDT ) ) lines.Add("Do 'SaveGridRows'");
			}
			lines.AddRange(core);
			return lines;
		}

		// The check subroutine sets &SelectedError; the message, when given, tells the user why.
		static List<string> RowsCheck(string subroutine, string message, List<string> core) {
			List<string> lines = new List<string>();
			lines.Add("Do '" + subroutine + "'");
			if ( message == "" ) {
				lines.AddRange(ActionCode.Block("If not &SelectedError", core, "EndIf"));
				return lines;
			}
			List<string> error = new List<string>();
			error.Add("msg(" + ActionCode.Quote(message) + ")");
			lines.AddRange(ActionCode.IfElse("&SelectedError", error, core));
			return lines;
		}

		// The property a false condition turns off: Enabled, or Visible for an action that hides.
		public string ControlProperty {
			get { return Attr("disabledBehavior").ToLower() == "hide" ? "Visible" : "Enabled"; }
		}

		// Sets a control's property from an expression.
		public static List<string> PropertyFromExpression(string control, string property, string expression) {
			List<string> enabled = new List<string>();
			enabled.Add(control + "." + property + " = Boolean.True");
			List<string> disabled = new List<string>();
			disabled.Add(control + "." + property + " = Boolean.False");
			return ActionCode.IfElse(expression, enabled, disabled);
		}
	}

	// Small helpers over lists of event-language lines.
	internal static class ActionCode {
		public static string Join(List<string> lines) { return string.Join("\r\n", lines); }

		public static List<string> Lines(string text) {
			return new List<string>(Helper.Global.SplitLines(text));
		}

		public static List<string> Indent(List<string> lines, int tabs) {
			string prefix = new string('\t', tabs);
			List<string> result = new List<string>();
			foreach ( string line in lines ) result.Add(line == "" ? line : prefix + line);
			return result;
		}

		public static List<string> Block(string open, List<string> body, string close) {
			List<string> lines = new List<string>();
			lines.Add(open);
			lines.AddRange(Indent(body, 1));
			lines.Add(close);
			return lines;
		}

		// A string literal: double quotes unless the text holds one.
		public static string Quote(string text) {
			return text.Contains("\"") ? "'" + text + "'" : "\"" + text + "\"";
		}

		// If expression, the lines for true, Else, the lines for false, EndIf.
		public static List<string> IfElse(string expression, List<string> whenTrue, List<string> whenFalse) {
			List<string> lines = Block("If " + expression, whenTrue, "Else");
			lines.AddRange(Indent(whenFalse, 1));
			lines.Add("EndIf");
			return lines;
		}

		// The event (or subroutine) around a body; "" when the body is empty.
		public static string Wrap(string open, List<string> body, string close) {
			if ( body.Count == 0 ) return "";
			return Join(Block(open, body, close));
		}
	}

	// An action on each line of the grid: an item of the &Actions combo or an image column.
	public class GridAction {
		public enum ControlEnumType { Combo, Image }

		readonly ActionNode m_Action;

		public GridAction(XmlNode node, DktGridParameters parameters) {
			m_Action = new ActionNode(node, parameters);
		}

		public string Name { get { return m_Action.Name; } }

		// The subroutine Event &Actions.Click runs for a combo item.
		public string SubrutineName {
			get {
				string subroutine = m_Action.Attr("subroutine");
				return subroutine != "" ? subroutine : Name;
			}
		}

		public ControlEnumType ControlType {
			get { return m_Action.Attr("controlType").ToLower() == "combo" ? ControlEnumType.Combo : ControlEnumType.Image; }
		}

		// The column variable of an image action.
		string Variable { get { return Helper.Variables.ObjectVar(Name); } }

		internal string EnabledExpression() { return m_Action.EnabledExpression(); }
		internal bool HasConfirm { get { return ControlType == ControlEnumType.Combo && m_Action.Attr("confirmMessage") != ""; } }

		public string SecurityFunction() {
			return m_Action.SecurityFunction();
		}

		// Refresh, before the lines load: a variable keeps its value from line to line, so an image
		// action whose state does not depend on the line is set once here.
		public string SetStart() {
			if ( ControlType != ControlEnumType.Image ) return "";
			List<string> lines = new List<string>();
			string tooltip = m_Action.Attr("tooltipText");
			if ( tooltip != "" ) lines.Add(Variable + ".Tooltiptext = " + ActionCode.Quote(tooltip));
			if ( m_Action.Condition == "" ) lines.AddRange(ImageState(m_Action.EnabledExpression()));
			return ActionCode.Join(lines);
		}

		// 'Internal Grid Load', per line: an image action with a condition shows its state for the
		// line; with conditional combo items the combo, cleared for each line, gets the items the
		// line allows.
		public string Link(bool hasTextGridConditionActions) {
			if ( ControlType == ControlEnumType.Combo ) {
				if ( ! hasTextGridConditionActions ) return "";
				string item = "&Actions.AddItem(" + ActionCode.Quote(Name) + ", " + ActionCode.Quote(Description) + ")";
				string expression = m_Action.EnabledExpression();
				if ( expression == "" ) return item;
				List<string> body = new List<string>();
				body.Add(item);
				return ActionCode.Join(ActionCode.Block("If " + expression, body, "EndIf"));
			}
			if ( m_Action.Condition == "" ) return "";
			return ActionCode.Join(ImageState(m_Action.EnabledExpression()));
		}

		string Description {
			get {
				string description = Helper.Global.NodeDescription(m_Action.Node);
				return description != "" ? description : Name;
			}
		}

		// The gxui grid extension loads each line's image itself.
		public string LoadFromEnabledImage() {
			if ( ControlType != ControlEnumType.Image ) return "";
			string image = m_Action.Attr("enabledImage");
			if ( image == "" ) return "";
			return Variable + ".FromImage(!\"" + image + "\")";
		}

		// The image and the Enabled property of the column for an enabled expression ("" = always).
		List<string> ImageState(string expression) {
			string enabledImage = m_Action.Attr("enabledImage");
			string disabledImage = m_Action.Attr("disabledImage");
			List<string> enabled = new List<string>();
			if ( enabledImage != "" ) enabled.Add(Variable + ".FromImage(!\"" + enabledImage + "\")");
			if ( expression == "" ) return enabled;
			enabled.Add(Variable + ".Enabled = Boolean.True");
			List<string> disabled = new List<string>();
			if ( disabledImage != "" ) disabled.Add(Variable + ".FromImage(!\"" + disabledImage + "\")");
			disabled.Add(Variable + ".Enabled = Boolean.False");
			return ActionCode.IfElse(expression, enabled, disabled);
		}

		// A line of the combo's onchange script: the confirm question of this item.
		public string ConfirmBody() {
			if ( ! HasConfirm ) return "";
			string question = m_Action.Attr("confirmMessage").Replace("\"", "'").Replace("'", "\\'");
			return "&Script += \"if (cmbActions.value == '" + Name.Replace("'", "\\'") + "') confirmFlag = confirm('" + question + "'); \"";
		}

		// The event of an image column, or the subroutine of a combo item.
		public string GridEvent() {
			DktGridParameters parameters = m_Action.Parameters;
			List<string> body = m_Action.Body(false, false, false, parameters.ForceGridLoad, parameters.NeedGridState);
			if ( ControlType == ControlEnumType.Combo )
				return ActionCode.Wrap("Sub '" + SubrutineName + "'", body, "EndSub");
			return ActionCode.Wrap("Event " + Variable + ".Click", body, "EndEvent");
		}
	}

	// The grid's actions, in the order of the instance.
	public class GridActionList : List<GridAction> {
		// Some combo item asks to be confirmed.
		public bool HasTextGridConfirmActions() {
			foreach ( GridAction action in this )
				if ( action.HasConfirm ) return true;
			return false;
		}
	}

	// A button above, below or beside the grid, run by Event '<name>'.
	public class ActionButton {
		readonly ActionNode m_Action;

		public ActionButton(XmlNode node, DktGridParameters parameters) {
			m_Action = new ActionNode(node, parameters);
		}

		string ControlName { get { return m_Action.Attr("controlName"); } }

		// The condition is evaluated at every refresh, in 'CheckSecurityForActions', not once in Start.
		internal bool HasConditionOnLoad {
			get { return m_Action.Flag("conditionOnLoad") && m_Action.Condition != ""; }
		}

		public string SecurityFunction() {
			return m_Action.SecurityFunction();
		}

		// Start: the button's state from its condition and permission, once.
		public string StartCode() {
			if ( HasConditionOnLoad ) return "";
			return ControlState();
		}

		// 'CheckSecurityForActions': the button's state from its condition, at every refresh.
		public string ButtonLoad() {
			if ( ! HasConditionOnLoad ) return "";
			return ControlState();
		}

		string ControlState() {
			string expression = m_Action.EnabledExpression();
			if ( expression == "" || ControlName == "" ) return "";
			return ActionCode.Join(ActionNode.PropertyFromExpression(ControlName, m_Action.ControlProperty, expression));
		}

		public string ButtonEvent(bool multiRowSelection, bool backLinkEnabled, bool gridSelection, bool forceGridLoad, bool gridState) {
			List<string> body = m_Action.Body(multiRowSelection, backLinkEnabled, gridSelection, forceGridLoad, gridState);
			return ActionCode.Wrap("Event '" + m_Action.Name + "'", body, "EndEvent");
		}
	}

	// Buttons of one place.
	public class ActionButtonList : List<ActionButton> {
		public bool HasActionConditionsOnLoad() {
			foreach ( ActionButton button in this )
				if ( button.HasConditionOnLoad ) return true;
			return false;
		}
	}

	// An image action outside the grid, run by Event '<name>'; also a transaction mode, or a
	// standard action of the settings.
	public class ImageAction {
		readonly ActionNode m_Action;
		readonly string m_ControlName;

		public ImageAction(XmlNode node, DktGridParameters parameters) {
			m_Action = new ActionNode(node, parameters);
			m_ControlName = m_Action.Attr("controlName");
			// A mode with no control of its own uses the standard action's of its name.
			if ( m_ControlName == "" && node.Name == "mode" ) {
				ImageAction standard = StandardAction(m_Action.Name, parameters.Instance.Model);
				if ( standard != null ) m_ControlName = standard.ControlName;
			}
		}

		// A standard action of the settings: <StandardAction name=".." ControlName=".."/>.
		ImageAction(XmlNode settingsNode) {
			m_ControlName = Helper.Global.AttributeValue(settingsNode, "ControlName");
		}

		public string ControlName { get { return m_ControlName; } }

		internal ActionNode Action { get { return m_Action; } }

		public static string Indent(string text, int n) {
			return Helper.TextFunctions.Indent(text, n);
		}

		// The settings' standard action of that name; null when the settings have none.
		public static ImageAction StandardAction(string name, KBModel model) {
			XmlDocument settings = PXWorkWithSettings.Get(model).ToXmlDocument();
			foreach ( XmlNode node in settings.SelectNodes("/*/StandardActions/StandardAction") )
				if ( Helper.Global.NodeName(node) == name )
					return new ImageAction(node);
			return null;
		}

		public string SecurityFunction() {
			return m_Action.SecurityFunction();
		}

		// The image's state from its condition and permission; its picture too when it has one for
		// each state.
		public string Link() {
			string expression = m_Action.EnabledExpression();
			if ( expression == "" || m_ControlName == "" ) return "";
			List<string> lines = new List<string>();
			// Start asks for no mode's permission elsewhere, so a mode asks for its own here.
			if ( m_Action.IsMode && m_Action.HasSecurity ) lines.Add(m_Action.SecurityFunction());
			string property = m_Action.ControlProperty;
			string image = m_Action.Attr("image");
			string disabledImage = m_Action.Attr("disabledImage");
			List<string> enabled = new List<string>();
			enabled.Add(m_ControlName + "." + property + " = Boolean.True");
			List<string> disabled = new List<string>();
			disabled.Add(m_ControlName + "." + property + " = Boolean.False");
			if ( image != "" && disabledImage != "" ) {
				enabled.Add(m_ControlName + ".FromImage(\"" + image + "\")");
				disabled.Add(m_ControlName + ".FromImage(\"" + disabledImage + "\")");
			}
			lines.AddRange(ActionCode.IfElse(expression, enabled, disabled));
			return ActionCode.Join(lines);
		}

		public string ImageEvent(bool multiRowSelection, bool gridSelection, bool forceGridLoad, bool gridState) {
			List<string> body = m_Action.Body(multiRowSelection, true, gridSelection, forceGridLoad, gridState);
			return ActionCode.Wrap("Event '" + m_Action.Name + "'", body, "EndEvent");
		}
	}

	// A combo of actions outside the grid: Event <combo>.Click runs the item chosen.
	public class ComboActions {
		readonly ActionNode m_Combo;
		readonly List<ActionNode> m_Items = new List<ActionNode>();

		public ComboActions(XmlNode node, DktGridParameters parameters) {
			m_Combo = new ActionNode(node, parameters);
			foreach ( XmlNode item in node.SelectNodes("item") )
				m_Items.Add(new ActionNode(item, parameters));
		}

		string Variable { get { return Helper.Variables.ObjectVar(m_Combo.Name); } }

		// Some item depends on a condition or a permission, so the items are rebuilt at each refresh.
		internal bool HasConditionOnLoad {
			get {
				foreach ( ActionNode item in m_Items )
					if ( item.EnabledExpression() != "" ) return true;
				return false;
			}
		}

		public string SecurityFunction() {
			List<string> lines = new List<string>();
			foreach ( ActionNode item in m_Items ) {
				string security = item.SecurityFunction();
				if ( security != "" ) lines.Add(security);
			}
			return ActionCode.Join(lines);
		}

		public string Event(bool multiRowSelection, bool backLinkEnabled, bool gridSelection, bool forceGridLoad, bool gridState) {
			List<string> cases = new List<string>();
			foreach ( ActionNode item in m_Items ) {
				List<string> body = item.Body(multiRowSelection, backLinkEnabled, gridSelection, forceGridLoad, gridState);
				if ( body.Count == 0 ) continue;
				cases.Add("Case " + Variable + " = " + ActionCode.Quote(item.Name));
				cases.AddRange(ActionCode.Indent(body, 1));
			}
			if ( cases.Count == 0 ) return "";
			// The combo goes back to its empty item, so the same action can be chosen again.
			List<string> lines = ActionCode.Block("Do Case", cases, "EndCase");
			lines.Add(Variable + " = nullvalue(" + Variable + ")");
			return ActionCode.Wrap("Event " + Variable + ".Click", lines, "EndEvent");
		}

		// 'CheckSecurityForActions': the items the current state allows, after the empty item (the
		// combo's description); a combo with no item left is disabled.
		public string Load() {
			if ( ! HasConditionOnLoad ) return "";
			string empty = Helper.Global.NodeDescription(m_Combo.Node);
			if ( empty == "" ) empty = GlobalWorkWithConfig.Config.Grid("EmptyActionItemText");
			List<string> lines = new List<string>();
			lines.Add(Variable + ".Clear()");
			lines.Add(Variable + ".AddItem(\"\", " + ActionCode.Quote(empty) + ")");
			foreach ( ActionNode item in m_Items ) {
				string description = Helper.Global.NodeDescription(item.Node);
				string addItem = Variable + ".AddItem(" + ActionCode.Quote(item.Name) + ", " + ActionCode.Quote(description != "" ? description : item.Name) + ")";
				string expression = item.EnabledExpression();
				if ( expression == "" ) {
					lines.Add(addItem);
					continue;
				}
				List<string> body = new List<string>();
				body.Add(addItem);
				lines.AddRange(ActionCode.Block("If " + expression, body, "EndIf"));
			}
			lines.AddRange(ActionNode.PropertyFromExpression(Variable, "Enabled", Variable + ".Count > 1"));
			return ActionCode.Join(lines);
		}
	}

	// The combos of actions.
	public class ComboActionsList : List<ComboActions> {
		public bool HasActionConditionsOnLoad() {
			foreach ( ComboActions combo in this )
				if ( combo.HasConditionOnLoad ) return true;
			return false;
		}
	}

	// A generic action with no control of its own, run by Event '<name>'.
	public class ActionEvent {
		readonly ActionNode m_Action;

		public ActionEvent(XmlNode node, DktGridParameters parameters) {
			m_Action = new ActionNode(node, parameters);
		}

		public string Subroutine(bool multiRowSelection, bool backLinkEnabled, bool gridSelection, bool forceGridLoad, bool gridState) {
			List<string> body = m_Action.Body(multiRowSelection, backLinkEnabled, gridSelection, forceGridLoad, gridState);
			return ActionCode.Wrap("Event '" + m_Action.Name + "'", body, "EndEvent");
		}
	}

	// The transaction modes of the grid tab (<modes>) and its two-pane actions.
	public class GridModes {
		static readonly string[] s_ModeNames = { "Insert", "Update", "Delete", "Display" };

		readonly DktGridParameters m_Parameters;
		readonly XmlNode m_ModesNode;
		List<ImageAction> m_ImageActions;

		public GridModes(DktGridParameters parameters) {
			m_Parameters = parameters;
			m_ModesNode = parameters.MainNode.SelectSingleNode("modes");
		}

		static XmlNode ModeNode(string mode, XmlNode modesNode) {
			if ( modesNode == null ) return null;
			foreach ( XmlNode node in modesNode.SelectNodes("mode") )
				if ( string.Equals(Helper.Global.NodeName(node), mode, System.StringComparison.OrdinalIgnoreCase) )
					return node;
			return null;
		}

		// The condition of a mode, "" when it has none.
		public static string GetModeCondition(string mode, XmlNode modesNode) {
			return Helper.Global.AttributeValue(ModeNode(mode, modesNode), "condition").Trim();
		}

		public bool IsModeEnabled(string mode) {
			return Helper.Global.AttributeValue(ModeNode(mode, m_ModesNode), "enabled").ToLower() == "true";
		}

		public bool HasTrnModesImageActions() {
			return TrnModesToImageActions().Count > 0;
		}

		// The enabled modes as image actions that call the level's transaction in that mode. A
		// business component grid edits in place instead, so it has none.
		public List<ImageAction> TrnModesToImageActions() {
			if ( m_ImageActions != null ) return m_ImageActions;
			m_ImageActions = new List<ImageAction>();
			if ( m_Parameters.TrnAsBC || m_Parameters.Transaction == null ) return m_ImageActions;
			foreach ( string mode in s_ModeNames ) {
				XmlNode node = ModeNode(mode, m_ModesNode);
				if ( ! IsModeEnabled(mode) ) continue;
				ImageAction action = new ImageAction(node, m_Parameters);
				// The mode first, then the transaction's key: the line's for the modes that act on
				// a line, none for Insert.
				List<string> callParameters = new List<string>();
				callParameters.Add("TrnMode." + mode);
				foreach ( Artech.Genexus.Common.Parts.TransactionAttribute key in m_Parameters.Transaction.Structure.Root.PrimaryKey )
					callParameters.Add(mode == "Insert" ? "nullvalue(" + key.Name + ")" : key.Name);
				action.Action.CallTransaction(m_Parameters.Transaction.Name, "TrnMode." + mode, callParameters, mode != "Insert");
				m_ImageActions.Add(action);
			}
			return m_ImageActions;
		}

		// The two-pane action's element; null when the dialog does not offer it.
		XmlNode TwoPaneAction(string element) {
			return m_ModesNode == null ? null : m_ModesNode.SelectSingleNode(element);
		}

		public XmlNode AddSelectedAction { get { return TwoPaneAction("addSelected"); } }
		public XmlNode AddAllAction { get { return TwoPaneAction("addAll"); } }
		public XmlNode RemoveSelectedAction { get { return TwoPaneAction("removeSelected"); } }
		public XmlNode RemoveAllAction { get { return TwoPaneAction("removeAll"); } }
	}
}
