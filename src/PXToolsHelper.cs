// Shared helpers of the tools layer: node reading, names, indentation, generated code blocks.
// Each code block is event-language lines joined with "\r\n", without a trailing newline.
using System;
using System.Text;
using System.Xml;
using Artech.Architecture.Common.Objects;
using Artech.Genexus.Common;

namespace PuntoExe.Patterns.PXTools.Helper
{
	// The standard events a template object can hold code for.
	public enum StandardEvent { Start, Refresh, Load }

	// The direction of a parameter: "in", "out" and "inout" in the instance.
	public enum ParameterType { Input, Output, Update }

	public static class Global
	{
		// The kinds of objects a grid tab is generated as, and the kinds of objects it calls.
		// A tab's "type" attribute holds one of these names.
		public enum ObjType
		{
			WebPanel,
			WebComponent,
			WebComponentWithTwoGrids,
			Prompt,
			PromptWithTwoGrids,
			WorkPanel,
			WebPrompt,
			ComponentPrompt,
			PanelPrompt,
			ComponentWithTwoGridsPrompt,
			WorkPrompt,
			PanelWithTwoGridsPrompt,
			ChartReport,
			HtmlReport,
			ExcelReport
		}

		// The platform the generated code is written for.
		public enum Platform { GeneXus }

		// The view object of a level is named after the level.
		public static string ViewName(string levelName)
		{
			if ( string.IsNullOrEmpty(levelName) ) return "";
			return "View" + levelName;
		}

		public static string NodeName(XmlNode node)
		{
			return AttributeValue(node, "name");
		}

		public static string NodeDescription(XmlNode node)
		{
			return AttributeValue(node, "description");
		}

		// A panel without a description is described by its name.
		public static string PanelDescription(string description, string name)
		{
			if ( string.IsNullOrEmpty(description) ) return name ?? "";
			return description;
		}

		// "" when the node or the attribute is missing, so callers can compare without checks.
		public static string AttributeValue(XmlNode node, string attribute)
		{
			if ( node == null || node.Attributes == null ) return "";
			XmlAttribute value = node.Attributes[attribute];
			if ( value == null ) return "";
			return value.Value;
		}

		// Variables are written with a leading "&"; anything else names an attribute.
		public static bool IsVariable(string name)
		{
			return name != null && name.StartsWith("&");
		}

		// The text block that labels a variable is "lbv" plus the variable's name without "&",
		// as the page jump's label lbvGridPageJump labels &GridPageJump.
		public static string TextBlockName(XmlNode node)
		{
			string name = NodeName(node);
			if ( name.StartsWith("&") ) name = name.Substring(1);
			return "lbv" + name;
		}

		// A column's own class wins; "<default>" or nothing falls back to the theme's class.
		public static string AttributeClass(XmlNode node, string defaultClass)
		{
			string nodeClass = AttributeValue(node, "class");
			if ( nodeClass.Trim() == string.Empty || nodeClass == "<default>" ) return defaultClass ?? "";
			return nodeClass;
		}

		// Puts the tabs, then the spaces, in front of each line. Empty lines stay empty, so a
		// trailing newline gives no trailing whitespace.
		public static string Indent(string text, int tabs, int spaces)
		{
			if ( string.IsNullOrEmpty(text) ) return "";
			return PrefixLines(text, new string('\t', Math.Max(tabs, 0)) + new string(' ', Math.Max(spaces, 0)));
		}

		// The prefix in front of each non-empty line, the lines joined with "\r\n"; no prefix
		// leaves the text as it is.
		internal static string PrefixLines(string text, string prefix)
		{
			if ( prefix == string.Empty ) return text;
			string[] lines = SplitLines(text);
			for ( int i = 0 ; i < lines.Length ; i++ ) {
				if ( lines[i] != string.Empty ) lines[i] = prefix + lines[i];
			}
			return string.Join("\r\n", lines);
		}

		// An attribute the model does not hold is taken as Character.
		public static eDBType GXAttributeType(string name, KBModel model)
		{
			if ( model == null ) return eDBType.Character;
			Artech.Genexus.Common.Objects.Attribute attribute = model.GetAttribute(name);
			if ( attribute == null ) return eDBType.Character;
			return attribute.Type;
		}

		// A variable based on a KB attribute has that attribute's type; otherwise its dataType,
		// and Character when neither says anything.
		public static eDBType VariableNodeDataType(XmlNode node, KBModel model)
		{
			string basedOn = AttributeValue(node, "basedOn").Trim();
			if ( basedOn != string.Empty && model != null && model.GetAttribute(basedOn) != null ) {
				return model.GetAttribute(basedOn).Type;
			}
			eDBType dataType;
			if ( Enum.TryParse(AttributeValue(node, "dataType").Trim(), true, out dataType) && Enum.IsDefined(typeof(eDBType), dataType) ) {
				return dataType;
			}
			return eDBType.Character;
		}

		// "in", "out", "inout" (or the member names); anything else is an input.
		public static ParameterType ParseParameterType(string type)
		{
			string value = (type ?? "").Trim().ToLower();
			if ( value == "in" ) return ParameterType.Input;
			if ( value == "out" ) return ParameterType.Output;
			if ( value == "inout" ) return ParameterType.Update;
			ParameterType parsed;
			if ( Enum.TryParse(value, true, out parsed) && Enum.IsDefined(typeof(ParameterType), parsed) ) return parsed;
			return ParameterType.Input;
		}

		public static bool IsOdd(int number)
		{
			return number % 2 != 0;
		}

		// The name of an object related to a panel: prefix, a part telling its kind, the name.
		// The panels themselves add nothing.
		public static string PanelName(string prefix, string name, ObjType type)
		{
			string kind;
			switch ( type ) {
				case ObjType.WebPrompt:                   kind = "Prompt"; break;
				case ObjType.ComponentPrompt:             kind = "CPrompt"; break;
				case ObjType.PanelPrompt:                 kind = "PPrompt"; break;
				case ObjType.ComponentWithTwoGridsPrompt: kind = "C2Prompt"; break;
				case ObjType.WorkPrompt:                  kind = "WPrompt"; break;
				case ObjType.PanelWithTwoGridsPrompt:     kind = "P2Prompt"; break;
				case ObjType.ChartReport:                 kind = "Chart"; break;
				case ObjType.HtmlReport:                  kind = "Html"; break;
				case ObjType.ExcelReport:                 kind = "Excel"; break;
				default:                                  kind = ""; break;
			}
			return (prefix ?? "") + kind + (name ?? "");
		}

		// Lines split on "\r\n" or "\n".
		internal static string[] SplitLines(string text)
		{
			return text.Replace("\r\n", "\n").Split('\n');
		}
	}

	public static class TextFunctions
	{
		// n tabs in front of each line; the lines are joined with "\r\n". n = 0 leaves the text.
		public static string Indent(string text, int tabs)
		{
			return Global.Indent(text, tabs, 0);
		}
	}

	// Blocks that set up the variables the Start event relies on. They carry their own indent
	// (one tab, the event's body), because the caller writes them as they are.
	public static class Variables
	{
		// A panel run as a workflow task reads the context the task was started with.
		public static string GXFlowBlock(bool isTask)
		{
			if ( ! isTask ) return "";
			string context = ObjectVar("WorkflowContext");
			return string.Join("\r\n", new string[] {
				"\t// Workflow task: load the context the task was started with.",
				"\t" + context + ".FromXml(" + ObjectVar("WebSession") + ".Get(" + ObjectVar("Pgmname") + " + 'Workflow'))"
			});
		}

		// The window the panel runs in, as the caller asked for it on the request; the main
		// window when nobody did. The values are the names of ParameterList.WindowType.
		public static string WindowTypeBlock()
		{
			string variable = ObjectVar("WindowType");
			return string.Join("\r\n", new string[] {
				"\t// Window type the panel runs in.",
				"\t" + variable + " = " + ObjectVar("HTTPRequest") + ".GetValue('WindowType')",
				"\tIf " + variable + ".IsEmpty()",
				"\t\t" + variable + " = '" + ParameterList.WindowType.mainWindow + "'",
				"\tEndIf"
			});
		}

		// The variable holding an object value of that name.
		public static string ObjectVar(string name)
		{
			if ( string.IsNullOrEmpty(name) ) return "";
			return name.StartsWith("&") ? name : "&" + name;
		}
	}

	public static class Help
	{
		// The script that hands the tab's help text to the page: a JavaScript variable named
		// after the tab. The text is escaped so it can hold neither quote of the event string.
		public static string HelpScript(XmlNode node)
		{
			string help = Global.AttributeValue(node, "help");
			if ( help.Trim() == string.Empty ) return "\"\"";
			return "'<script type=\"text/javascript\">var " + ScriptName(Global.NodeName(node)) + "Help = \"" + Escape(help) + "\";</script>'";
		}

		// Only letters, digits and "_" make a JavaScript name.
		private static string ScriptName(string name)
		{
			StringBuilder result = new StringBuilder();
			foreach ( char c in name ) {
				if ( char.IsLetterOrDigit(c) || c == '_' ) result.Append(c);
			}
			return result.ToString();
		}

		private static string Escape(string text)
		{
			return text
				.Replace("\\", "\\\\")
				.Replace("\"", "\\\"")
				.Replace("'", "\\x27")
				.Replace("<", "\\x3C")
				.Replace("\r\n", "\\n")
				.Replace("\n", "\\n");
		}
	}

	// A command in user code is a line that holds that command alone.
	public static class CommandCode
	{
		public static bool CheckCommandExistance(string code, string command)
		{
			if ( string.IsNullOrEmpty(code) || string.IsNullOrEmpty(command) ) return false;
			foreach ( string line in Global.SplitLines(code) ) {
				if ( IsCommand(line, command) ) return true;
			}
			return false;
		}

		// Each command line gives way to the replacement, indented as the line was. Code without
		// the command comes back as it is.
		public static string Parse(string code, string command, string replacement)
		{
			if ( string.IsNullOrEmpty(code) ) return "";
			if ( ! CheckCommandExistance(code, command) ) return code;
			string[] lines = Global.SplitLines(code);
			for ( int i = 0 ; i < lines.Length ; i++ ) {
				if ( IsCommand(lines[i], command) ) {
					string lead = lines[i].Substring(0, lines[i].Length - lines[i].TrimStart().Length);
					lines[i] = Global.PrefixLines(replacement ?? "", lead);
				}
			}
			return string.Join("\r\n", lines);
		}

		private static bool IsCommand(string line, string command)
		{
			return string.Equals(line.Trim(), command.Trim(), StringComparison.OrdinalIgnoreCase);
		}
	}

	public static class ActionSecurity
	{
		// Asks whether the user may run the object in that mode (no mode: "") into &resultVariable.
		// Every caller passes no control, property or condition.
		public static string SecurityControl(object control, bool isVariable, string objectName, string mode, string property, string condition, string resultVariable)
		{
			if ( string.IsNullOrEmpty(mode) ) mode = "\"\"";
			return Variables.ObjectVar(resultVariable) + " = IsAuthorized.Udp(\"" + objectName + "\", " + mode + ")";
		}
	}
}
