/*
 * Six template classes that each write one fixed block of event-language code, shaped by a few
 * inputs. Every instance keeps its inputs in its own PropertyTable, which CreatePropertiesTable
 * builds with one spec per key. The typed properties read and write that table by key name.
 * Value-typed properties fall back to a default when the key is unset; reference-typed ones do
 * not, so RenderCode checks them before use. The caller sets the inputs first and then calls
 * RenderCode, which writes through base.Write; CreateEmptyPropertiesTable clears all inputs
 * between uses.
 */
namespace Artech.TemplateEngine {
	using Helper = PuntoExe.Patterns.PXTools.Helper;

	// The six blocks GridEvents renders inside its events. Each one keeps its inputs in its own
	// PropertyTable (the keys GridEvents sets on it) and writes event-language lines, one tab in
	// per level, each ending with "\r\n".

	/// <summary>
	/// Links the grid columns that XPath selects under Node: the column that shows the level's
	/// description attribute gets a link to the level's view.
	/// </summary>
	[System.Serializable()]
	public class AttributesLink : Template, ITemplateInterface, ITemplateInfoInterface {
		/// <summary>
		/// Static, and the instance property DirectoryName writes to it, so a value set through any
		/// one AttributesLink is seen by every instance.
		/// </summary>
		static string myDirectoryName = "P:\\Patterns\\PuntoExe\\5.0\\for MelmeLia\\DktCompiler\\PXWorkWith\\";
		public static string myLanguageString = "C#";
		public static string myDescription = "Attributes and Variables Links";
		public static string myTargetLanguage = "GX";

		/// <summary>
		/// Each instance starts with its own fresh table, so inputs set on one instance never reach
		/// another unless PropertiesObject is given the same table.
		/// </summary>
		protected Artech.Helper.PropertyTable m_Properties = CreatePropertiesTable();

		public AttributesLink() {}

		/// <summary>
		/// The setters of these four properties write the static fields, not per-instance state.
		/// </summary>
		public virtual string DirectoryName { get { return myDirectoryName; } set { myDirectoryName = value; } }
		public virtual string LanguageString { get { return myLanguageString; } set { myLanguageString = value; } }
		public virtual string Description { get { return myDescription; } set { myDescription = value; } }
		public virtual string TargetLanguage { get { return myTargetLanguage; } set { myTargetLanguage = value; } }
		/// <summary>
		/// Swapping the table here changes what every accessor below reads, since each accessor
		/// looks its key up in m_Properties at call time.
		/// </summary>
		public virtual Artech.Helper.PropertyTable PropertiesObject { get { return m_Properties; } set { m_Properties = value; } }

		/// <summary>
		/// Node, XPath, ViewLink and DescriptionAttribute have no fallback; Indentation reads 0 and
		/// both flags read false while their keys are unset.
		/// </summary>
		[System.ComponentModel.Description("")]
		public virtual System.Xml.XmlNode Node { get { return (System.Xml.XmlNode)m_Properties["Node"]; } set { m_Properties["Node"] = value; } }
		[System.ComponentModel.Description("")]
		public virtual string XPath { get { return (string)m_Properties["XPath"]; } set { m_Properties["XPath"] = value; } }
		[System.ComponentModel.Description("")]
		public virtual string ViewLink { get { return (string)m_Properties["ViewLink"]; } set { m_Properties["ViewLink"] = value; } }
		[System.ComponentModel.Description("")]
		public virtual string DescriptionAttribute { get { return (string)m_Properties["DescriptionAttribute"]; } set { m_Properties["DescriptionAttribute"] = value; } }
		[System.ComponentModel.Description("")]
		public virtual int Indentation { get { return (int)(m_Properties["Indentation"] ?? 0); } set { m_Properties["Indentation"] = value; } }
		[System.ComponentModel.Description("")]
		public virtual bool ClickEvent { get { return (bool)(m_Properties["ClickEvent"] ?? false); } set { m_Properties["ClickEvent"] = value; } }
		[System.ComponentModel.Description("")]
		public virtual bool TrnAsBC { get { return (bool)(m_Properties["TrnAsBC"] ?? false); } set { m_Properties["TrnAsBC"] = value; } }

		/// <summary>
		/// Installs a fresh table, so every input set earlier reads as unset again.
		/// </summary>
		public virtual void CreateEmptyPropertiesTable() {
			m_Properties = CreatePropertiesTable();
		}

		/// <summary>
		/// Walks the columns that XPath selects under Node and writes a Link assignment for each
		/// visible column that shows DescriptionAttribute.
		/// </summary>
		public virtual void RenderCode(System.IO.TextWriter writer) {
			// Without a view there is nothing to link to; a column with its own click event
			// navigates from that event instead of a link.
			if ( Node == null || string.IsNullOrEmpty(ViewLink) || ClickEvent ) return;
			// True until the first link is written, so the header comment appears once and only
			// when at least one column matches.
			bool LinkComment = true;
			// XPath is evaluated relative to Node, so the same path picks different columns for
			// different levels.
			foreach ( System.Xml.XmlNode ColumnNode in Node.SelectNodes(XPath) ) {
				// Lowercased before comparing, so "True" and "TRUE" count as visible; any other
				// value skips the column.
				if ( Helper.Global.AttributeValue( ColumnNode , "visible" ).ToLower() != "true" ) continue;
				string Name = Helper.Global.NodeName(ColumnNode);
				string Column;
				string Shows;
				// The element's name decides the kind: "variable" elements are variables, every
				// other element is treated as an attribute column.
				if ( ColumnNode.Name == "variable" ) {
					// A variable column shows the description when it is based on that attribute.
					Column = ( Name.StartsWith("&") ? "" : "&" ) + Name;
					// For a variable, the compared value is its basedOn attribute, not its own
					// name, while Column still names the variable.
					Shows  = Helper.Global.AttributeValue( ColumnNode , "basedOn" );
				} else {
					// With BC logic the grid shows the attribute through its "Grid" variable.
					Column = TrnAsBC ? "&" + Name + "Grid" : Name;
					// An attribute column is compared by its own name even when TrnAsBC turns
					// Column into "&" + Name + "Grid".
					Shows  = Name;
				}
				// Ordinal, case-sensitive match; the empty check means an empty
				// DescriptionAttribute links no column at all.
				if ( Shows != string.Empty && Shows == DescriptionAttribute ) {
					// A blank line and the header are written before the first link only.
					if ( LinkComment ) {
						base.Write(writer, "\r\n");
						base.Write(writer, Helper.TextFunctions.Indent("// Link to the view.", Indentation));
						base.Write(writer, "\r\n");
						LinkComment = false;
					}
					// For example, CustomerName.Link = Link(ViewCustomer, CustomerId, "").
					base.Write(writer, Helper.TextFunctions.Indent(Column + ".Link = Link(" + ViewLink + ")", Indentation));
					base.Write(writer, "\r\n");
				}
			}
		}

		/// <summary>
		/// Holds nothing that needs releasing.
		/// </summary>
		public virtual void DisposeDomain() {}

		/// <summary>
		/// The spec names must match the string keys the accessors use, one spec per property.
		/// </summary>
		static Artech.Helper.PropertyTable CreatePropertiesTable() {
			Artech.Helper.PropertyTable tempPropertyTable = new Artech.Helper.PropertyTable();
			// Registered with the type the matching accessor casts to.
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("Node", typeof(System.Xml.XmlNode), "", ""));
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("XPath", typeof(string), "", ""));
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("ViewLink", typeof(string), "", ""));
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("DescriptionAttribute", typeof(string), "", ""));
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("Indentation", typeof(int), "", ""));
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("ClickEvent", typeof(bool), "", ""));
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("TrnAsBC", typeof(bool), "", ""));
			return tempPropertyTable;
		}
	}

	/// <summary>
	/// Loads the program's context in Event Start: the context kept under the program name and
	/// the utility parameters read from it (&PXToolsParameters, used by the paging code).
	/// </summary>
	[System.Serializable()]
	public class ContextBlock : Template, ITemplateInterface, ITemplateInfoInterface {
		static string myDirectoryName = "P:\\Patterns\\PuntoExe\\5.0\\for MelmeLia\\DktCompiler\\PXWorkWith\\";
		public static string myLanguageString = "C#";
		public static string myDescription = "Context Loading";
		public static string myTargetLanguage = "GX";

		/// <summary>
		/// Own table per instance, with Platform as its only key.
		/// </summary>
		protected Artech.Helper.PropertyTable m_Properties = CreatePropertiesTable();

		public ContextBlock() {}

		public virtual string DirectoryName { get { return myDirectoryName; } set { myDirectoryName = value; } }
		public virtual string LanguageString { get { return myLanguageString; } set { myLanguageString = value; } }
		public virtual string Description { get { return myDescription; } set { myDescription = value; } }
		public virtual string TargetLanguage { get { return myTargetLanguage; } set { myTargetLanguage = value; } }
		public virtual Artech.Helper.PropertyTable PropertiesObject { get { return m_Properties; } set { m_Properties = value; } }

		/// <summary>
		/// Reads GeneXus while the key is unset.
		/// </summary>
		[System.ComponentModel.Description("")]
		public virtual Helper.Global.Platform Platform { get { return (Helper.Global.Platform)(m_Properties["Platform"] ?? Helper.Global.Platform.GeneXus); } set { m_Properties["Platform"] = value; } }

		public virtual void CreateEmptyPropertiesTable() {
			m_Properties = CreatePropertiesTable();
		}

		/// <summary>
		/// Writes three tab-indented lines: a comment naming Platform, then the LoadContext call,
		/// then the read of PXToolsParameters.
		/// </summary>
		public virtual void RenderCode(System.IO.TextWriter writer) {
			base.Write(writer, "\t// ");
			base.Write(writer, Platform);
			// &PXToolsParameters is read from &Context, so the LoadContext line must stay first.
			base.Write(writer, " context loading.\r\n\t&Context = LoadContext(&Pgmname)\r\n\t&PXToolsParameters = &Context.PXToolsParameters\r\n");
		}

		public virtual void DisposeDomain() {}

		static Artech.Helper.PropertyTable CreatePropertiesTable() {
			Artech.Helper.PropertyTable tempPropertyTable = new Artech.Helper.PropertyTable();
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("Platform", typeof(Helper.Global.Platform), "", ""));
			return tempPropertyTable;
		}
	}

	/// <summary>
	/// Checks in Event Start that the user may run the object. A panel sends an unauthorized user
	/// to the not-authorized panel; a component cannot leave the page it sits in, so it returns
	/// and shows nothing.
	/// </summary>
	[System.Serializable()]
	public class SecurityBlock : Template, ITemplateInterface, ITemplateInfoInterface {
		static string myDirectoryName = "P:\\Patterns\\PuntoExe\\5.0\\for MelmeLia\\DktCompiler\\PXWorkWith\\";
		public static string myLanguageString = "C#";
		public static string myDescription = "Object Security";
		public static string myTargetLanguage = "GX";

		/// <summary>
		/// Own table per instance, with ObjType as its only key.
		/// </summary>
		protected Artech.Helper.PropertyTable m_Properties = CreatePropertiesTable();

		public SecurityBlock() {}

		public virtual string DirectoryName { get { return myDirectoryName; } set { myDirectoryName = value; } }
		public virtual string LanguageString { get { return myLanguageString; } set { myLanguageString = value; } }
		public virtual string Description { get { return myDescription; } set { myDescription = value; } }
		public virtual string TargetLanguage { get { return myTargetLanguage; } set { myTargetLanguage = value; } }
		public virtual Artech.Helper.PropertyTable PropertiesObject { get { return m_Properties; } set { m_Properties = value; } }

		/// <summary>
		/// Reads WebPanel while the key is unset, which sends that case down the panel branch.
		/// </summary>
		[System.ComponentModel.Description("")]
		public virtual Helper.Global.ObjType ObjType { get { return (Helper.Global.ObjType)(m_Properties["ObjType"] ?? Helper.Global.ObjType.WebPanel); } set { m_Properties["ObjType"] = value; } }

		/// <summary>
		/// Dropping the table resets ObjType to its WebPanel fallback.
		/// </summary>
		public virtual void CreateEmptyPropertiesTable() {
			m_Properties = CreatePropertiesTable();
		}

		/// <summary>
		/// Writes an If block that checks &amp;Pgmname in display mode and chooses the action taken
		/// when the check fails.
		/// </summary>
		public virtual void RenderCode(System.IO.TextWriter writer) {
			// Exactly these four types count as components; every other value, the unset default
			// included, gets the NotAuthorized call.
			bool IsComponent = ObjType == Helper.Global.ObjType.WebComponent || ObjType == Helper.Global.ObjType.WebComponentWithTwoGrids ||
				ObjType == Helper.Global.ObjType.ComponentPrompt || ObjType == Helper.Global.ObjType.ComponentWithTwoGridsPrompt;
			// The leading blank line separates this block from what was written before it.
			base.Write(writer, "\r\n\t// ");
			base.Write(writer, ObjType);
			// The ObjType value is written into the comment, and the check always uses display
			// mode.
			base.Write(writer, " security check.\r\n\tIf not IsAuthorized.Udp(&Pgmname, TrnMode.Display)\r\n\t\t");
			// For example, a WebComponent writes Return and a WebPanel writes
			// NotAuthorized.Call(&Pgmname).
			base.Write(writer, IsComponent ? "Return" : "NotAuthorized.Call(&Pgmname)");
			base.Write(writer, "\r\n\tEndIf\r\n");
		}

		public virtual void DisposeDomain() {}

		static Artech.Helper.PropertyTable CreatePropertiesTable() {
			Artech.Helper.PropertyTable tempPropertyTable = new Artech.Helper.PropertyTable();
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("ObjType", typeof(Helper.Global.ObjType), "", ""));
			return tempPropertyTable;
		}
	}

	/// <summary>
	/// Names, at the top of Event Start, the pattern instance the code was generated from.
	/// </summary>
	[System.Serializable()]
	public class ReferenceBlock : Template, ITemplateInterface, ITemplateInfoInterface {
		static string myDirectoryName = "P:\\Patterns\\PuntoExe\\5.0\\for MelmeLia\\DktCompiler\\PXWorkWith\\";
		public static string myLanguageString = "C#";
		public static string myDescription = "Instance Reference";
		public static string myTargetLanguage = "GX";

		/// <summary>
		/// Own table per instance, with PatternInstance as its only key.
		/// </summary>
		protected Artech.Helper.PropertyTable m_Properties = CreatePropertiesTable();

		public ReferenceBlock() {}

		public virtual string DirectoryName { get { return myDirectoryName; } set { myDirectoryName = value; } }
		public virtual string LanguageString { get { return myLanguageString; } set { myLanguageString = value; } }
		public virtual string Description { get { return myDescription; } set { myDescription = value; } }
		public virtual string TargetLanguage { get { return myTargetLanguage; } set { myTargetLanguage = value; } }
		public virtual Artech.Helper.PropertyTable PropertiesObject { get { return m_Properties; } set { m_Properties = value; } }

		/// <summary>
		/// No fallback: unset reads as no instance.
		/// </summary>
		[System.ComponentModel.Description("")]
		public virtual Artech.Packages.Patterns.Objects.PatternInstance PatternInstance { get { return (Artech.Packages.Patterns.Objects.PatternInstance)m_Properties["PatternInstance"]; } set { m_Properties["PatternInstance"] = value; } }

		public virtual void CreateEmptyPropertiesTable() {
			m_Properties = CreatePropertiesTable();
		}

		/// <summary>
		/// Writes one comment line naming the instance.
		/// </summary>
		public virtual void RenderCode(System.IO.TextWriter writer) {
			// Without an instance nothing is written, not even a blank line.
			if ( PatternInstance == null ) return;
			base.Write(writer, "\t// Generated from the pattern instance '");
			// The name is written between the quotes exactly as it is.
			base.Write(writer, PatternInstance.Name);
			base.Write(writer, "'.\r\n");
		}

		public virtual void DisposeDomain() {}

		static Artech.Helper.PropertyTable CreatePropertiesTable() {
			Artech.Helper.PropertyTable tempPropertyTable = new Artech.Helper.PropertyTable();
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("PatternInstance", typeof(Artech.Packages.Patterns.Objects.PatternInstance), "", ""));
			return tempPropertyTable;
		}
	}

	/// <summary>
	/// Adds the panel to the user's recent links under its description (its name when it has
	/// none). Only panels a user opens register; prompts, components and reports do not.
	/// </summary>
	[System.Serializable()]
	public class RecentLinkBlock : Template, ITemplateInterface, ITemplateInfoInterface {
		static string myDirectoryName = "P:\\Patterns\\PuntoExe\\5.0\\for MelmeLia\\DktCompiler\\PXWorkWith\\";
		public static string myLanguageString = "C#";
		public static string myDescription = "Recent Link";
		public static string myTargetLanguage = "GX";

		/// <summary>
		/// Own table per instance, holding Node and ObjType.
		/// </summary>
		protected Artech.Helper.PropertyTable m_Properties = CreatePropertiesTable();

		public RecentLinkBlock() {}

		public virtual string DirectoryName { get { return myDirectoryName; } set { myDirectoryName = value; } }
		public virtual string LanguageString { get { return myLanguageString; } set { myLanguageString = value; } }
		public virtual string Description { get { return myDescription; } set { myDescription = value; } }
		public virtual string TargetLanguage { get { return myTargetLanguage; } set { myTargetLanguage = value; } }
		public virtual Artech.Helper.PropertyTable PropertiesObject { get { return m_Properties; } set { m_Properties = value; } }

		[System.ComponentModel.Description("")]
		public virtual System.Xml.XmlNode Node { get { return (System.Xml.XmlNode)m_Properties["Node"]; } set { m_Properties["Node"] = value; } }
		/// <summary>
		/// Reads WebPanel while unset, so an unset ObjType still registers the link.
		/// </summary>
		[System.ComponentModel.Description("")]
		public virtual Helper.Global.ObjType ObjType { get { return (Helper.Global.ObjType)(m_Properties["ObjType"] ?? Helper.Global.ObjType.WebPanel); } set { m_Properties["ObjType"] = value; } }

		public virtual void CreateEmptyPropertiesTable() {
			m_Properties = CreatePropertiesTable();
		}

		/// <summary>
		/// Writes one AddRecentLink call whose caption comes from Node.
		/// </summary>
		public virtual void RenderCode(System.IO.TextWriter writer) {
			// Returns without output when Node is null or ObjType is anything other than WebPanel
			// or WorkPanel.
			if ( Node == null || ( ObjType != Helper.Global.ObjType.WebPanel && ObjType != Helper.Global.ObjType.WorkPanel ) ) return;
			string Caption = Helper.Global.NodeDescription(Node);
			// Falls back to the node's name, so a node "Customers" with no description writes
			// AddRecentLink.Call(&Pgmname ,'Customers').
			if ( Caption == string.Empty ) Caption = Helper.Global.NodeName(Node);
			// The caption is placed inside single quotes exactly as it is.
			base.Write(writer, "\r\n\t// Recent links registration.\r\n\tAddRecentLink.Call(&Pgmname ,'");
			base.Write(writer, Caption);
			base.Write(writer, "')\r\n");
		}

		public virtual void DisposeDomain() {}

		static Artech.Helper.PropertyTable CreatePropertiesTable() {
			Artech.Helper.PropertyTable tempPropertyTable = new Artech.Helper.PropertyTable();
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("Node", typeof(System.Xml.XmlNode), "", ""));
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("ObjType", typeof(Helper.Global.ObjType), "", ""));
			return tempPropertyTable;
		}
	}

	/// <summary>
	/// Body of Sub 'PrepareTransaction': saves the context the transaction opens with, naming the
	/// caller and carrying the value of each instanced attribute parameter, so the transaction
	/// starts with the grid's fixed values (for example the customer whose invoices are shown).
	/// </summary>
	[System.Serializable()]
	public class PrepareTransactionBlock : Template, ITemplateInterface, ITemplateInfoInterface {
		static string myDirectoryName = "P:\\Patterns\\PuntoExe\\5.0\\for MelmeLia\\DktCompiler\\PXWorkWith\\";
		public static string myLanguageString = "C#";
		public static string myDescription = "Transaction Context";
		public static string myTargetLanguage = "GX";

		/// <summary>
		/// Own table per instance, holding the three keys listed in CreatePropertiesTable.
		/// </summary>
		protected Artech.Helper.PropertyTable m_Properties = CreatePropertiesTable();

		public PrepareTransactionBlock() {}

		public virtual string DirectoryName { get { return myDirectoryName; } set { myDirectoryName = value; } }
		public virtual string LanguageString { get { return myLanguageString; } set { myLanguageString = value; } }
		public virtual string Description { get { return myDescription; } set { myDescription = value; } }
		public virtual string TargetLanguage { get { return myTargetLanguage; } set { myTargetLanguage = value; } }
		public virtual Artech.Helper.PropertyTable PropertiesObject { get { return m_Properties; } set { m_Properties = value; } }

		// The level's transaction element of the instance, not the KB transaction.
		[System.ComponentModel.Description("")]
		public virtual System.Xml.XmlNode Transaction { get { return (System.Xml.XmlNode)m_Properties["Transaction"]; } set { m_Properties["Transaction"] = value; } }
		/// <summary>
		/// Reads false while unset, which yields CallerOnDelete = Boolean.True.
		/// </summary>
		[System.ComponentModel.Description("")]
		public virtual bool CallerIsRecord { get { return (bool)(m_Properties["CallerIsRecord"] ?? false); } set { m_Properties["CallerIsRecord"] = value; } }
		/// <summary>
		/// No fallback: unset reads as no list, and the loop below then adds no attributes.
		/// </summary>
		[System.ComponentModel.Description("")]
		public virtual Helper.ParameterList ParameterList { get { return (Helper.ParameterList)m_Properties["ParameterList"]; } set { m_Properties["ParameterList"] = value; } }

		public virtual void CreateEmptyPropertiesTable() {
			m_Properties = CreatePropertiesTable();
		}

		/// <summary>
		/// Builds &amp;TrnContext field by field and ends with its Save call, which comes after
		/// every attribute is added.
		/// </summary>
		public virtual void RenderCode(System.IO.TextWriter writer) {
			// The new() line must come before any field assignment to &TrnContext.
			base.Write(writer, "\t&TrnContext = new()\r\n\t&TrnContext.CallerObject    = &Pgmname\r\n");
			// A caller that shows one record cannot be returned to once that record is deleted; a
			// list can.
			base.Write(writer, "\t&TrnContext.CallerOnDelete  = ");
			// CallerIsRecord true writes Boolean.False; false or unset writes Boolean.True.
			base.Write(writer, CallerIsRecord ? "Boolean.False" : "Boolean.True");
			base.Write(writer, "\r\n");
			// The TransactionName line is omitted when the level's transaction node yields an
			// empty name.
			if ( Helper.Global.NodeName(Transaction) != string.Empty ) {
				base.Write(writer, "\t&TrnContext.TransactionName = '");
				base.Write(writer, Helper.Global.NodeName(Transaction));
				base.Write(writer, "'\r\n");
			}
			// Variables are the panel's own; only attribute parameters fixed by the instance are
			// values the transaction knows.
			for ( int i = 0 ; ParameterList != null && i < ParameterList.Count ; i++ ) {
				// Both conditions must hold; for example, with CustomerId instanced and &Mode a
				// variable, only CustomerId gets an entry.
				if ( ParameterList.IsInstanced(i) && ! Helper.Global.IsVariable(ParameterList[i]) ) {
					// Each match writes a fresh &TrnContextAtt, so entries do not share values.
					base.Write(writer, "\t&TrnContextAtt = new()\r\n\t&TrnContextAtt.AttributeName  = '");
					base.Write(writer, ParameterList[i]);
					// The name goes in as a quoted literal and the value as the attribute's
					// ToString() in the generated code.
					base.Write(writer, "'\r\n\t&TrnContextAtt.AttributeValue = ");
					base.Write(writer, ParameterList[i]);
					base.Write(writer, ".ToString()\r\n\t&TrnContext.Attributes.Add(&TrnContextAtt)\r\n");
				}
			}
			// Written even when no attributes were added, so the context is always saved.
			base.Write(writer, "\t&TrnContext.Save()\r\n");
		}

		public virtual void DisposeDomain() {}

		/// <summary>
		/// One spec for each of the three keys the accessors use.
		/// </summary>
		static Artech.Helper.PropertyTable CreatePropertiesTable() {
			Artech.Helper.PropertyTable tempPropertyTable = new Artech.Helper.PropertyTable();
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("Transaction", typeof(System.Xml.XmlNode), "", ""));
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("CallerIsRecord", typeof(bool), "", ""));
			tempPropertyTable.Properties.Add(new Artech.Helper.PropertySpec("ParameterList", typeof(Helper.ParameterList), "", ""));
			return tempPropertyTable;
		}
	}
}
