/*
 * Generates the GeneXus events source of a work-with grid tab as text. RenderCode writes an Events
 * <Part> whose CDATA holds the Start, Refresh and Grid1.Load events, the subroutines they call,
 * and the action, paging, search, order, business-component, export and chart events. Its
 * decisions come from a DktGridParameters built from the Instance, GridElement and GridNode stored
 * in the property table, and from global configuration reloaded from the model settings at the
 * start of each render. Many generated pieces come in pairs under matching conditions: a Do 'X' in
 * one event and the Sub 'X' written later, or an If or For opened in one section and closed in
 * another.
 */
namespace Artech.TemplateEngine {
	using PuntoExe.Patterns.PXWorkWith;
	using Helper = PuntoExe.Patterns.PXTools.Helper;
	using Helpers = PuntoExe.Patterns.PXWorkWith.Helpers;

	[System.Serializable()]
	public class GridEvents : Template, ITemplateInterface, ITemplateInfoInterface {
		/// <summary>
		/// Static, so a value set through DirectoryName on any instance is seen by every instance;
		/// the same holds for the three fields below and the LanguageString, Description and
		/// TargetLanguage properties that read and write them.
		/// </summary>
		static string myDirectoryName = "P:\\Patterns\\PuntoExe\\5.0\\for MelmeLia\\DktCompiler\\PXWorkWith\\";
		public static string myLanguageString = "C#";
		public static string myDescription = "Selection and Grid Tab Variables";
		public static string myTargetLanguage = "GX";

		/// <summary>
		/// Reusable template blocks. Each is replaced by a new instance in its Compile method right
		/// before RenderCode sets its properties and renders it, so each render configures a fresh
		/// block.
		/// </summary>
		protected Template m_AttributesLink;
		protected Template m_ContextBlock;
		protected Template m_SecurityBlock;
		protected Template m_ReferenceBlock;
		protected Template m_RecentLinkBlock;
		protected Template m_PrepareTransactionBlock;

		/// <summary>
		/// Holds the Instance, GridElement and GridNode values that RenderCode reads; the field
		/// initializer gives each new object its own table with those three keys declared.
		/// </summary>
		protected Artech.Helper.PropertyTable m_Properties = CreatePropertiesTable();

		public GridEvents() {}

		public virtual string DirectoryName {
			get {
				return myDirectoryName;
			}
			set {
				myDirectoryName = value;
			}
		}

		public virtual string LanguageString {
			get {
				return myLanguageString;
			}
			set {
				myLanguageString = value;
			}
		}

		public virtual string Description {
			get {
				return myDescription;
			}
			set {
				myDescription = value;
			}
		}

		public virtual string TargetLanguage {
			get {
				return myTargetLanguage;
			}
			set {
				myTargetLanguage = value;
			}
		}

		/// <summary>
		/// Replacing the table swaps all three inputs at once; the typed properties below always
		/// read whichever table is current.
		/// </summary>
		public virtual Artech.Helper.PropertyTable PropertiesObject {
			get {
				return m_Properties;
			}
			set {
				m_Properties = value;
			}
		}

		/// <summary>
		/// The cast expects a PXWorkWithInstance under the "Instance" key. RenderCode reads its
		/// Model for the settings, standard actions and attribute types, so it must be set before
		/// rendering.
		/// </summary>
		[System.ComponentModel.Description("")]
		public virtual PuntoExe.Patterns.PXWorkWith.PXWorkWithInstance Instance {
			get {
				return (PuntoExe.Patterns.PXWorkWith.PXWorkWithInstance)m_Properties["Instance"];
			}
			set {
				m_Properties["Instance"] = value;
			}
		}

		/// <summary>
		/// Passed together with Instance and GridNode to DktGridParameters, which derives every
		/// rendering flag RenderCode uses.
		/// </summary>
		[System.ComponentModel.Description("")]
		public virtual PuntoExe.Patterns.PXWorkWith.UGridElement GridElement {
			get {
				return (PuntoExe.Patterns.PXWorkWith.UGridElement)m_Properties["GridElement"];
			}
			set {
				m_Properties["GridElement"] = value;
			}
		}

		[System.ComponentModel.Description("")]
		public virtual System.Xml.XmlNode GridNode {
			get {
				return (System.Xml.XmlNode)m_Properties["GridNode"];
			}
			set {
				m_Properties["GridNode"] = value;
			}
		}

		/// <summary>
		/// Drops the current table and any values stored in it, leaving the three keys declared
		/// again; the typed properties must be assigned anew before the next RenderCode.
		/// </summary>
		public virtual void CreateEmptyPropertiesTable() {
			m_Properties = CreatePropertiesTable();
		}

		/// <summary>
		/// Each Compile method creates a new block and stores it in its field, replacing any
		/// earlier one; RenderCode calls each just before setting that block's properties.
		/// </summary>
		private void CompileAttributesLink() {
			m_AttributesLink = new AttributesLink();
		}

		private void CompileContextBlock() {
			m_ContextBlock = new ContextBlock();
		}

		private void CompileSecurityBlock() {
			m_SecurityBlock = new SecurityBlock();
		}

		private void CompileReferenceBlock() {
			m_ReferenceBlock = new ReferenceBlock();
		}

		private void CompileRecentLinkBlock() {
			m_RecentLinkBlock = new RecentLinkBlock();
		}

		private void CompilePrepareTransactionBlock() {
			m_PrepareTransactionBlock = new PrepareTransactionBlock();
		}

		/// <summary>
		/// Writes the whole events part in one pass, in the order the generated source must appear:
		/// part header, Start, Refresh, the optional reload subroutines, Grid1.Load, 'Add Rows
		/// Inserted', 'Internal Grid Load', paging subroutines, then action, paging, search, order,
		/// business-component, export, chart and two-pane events, user code and the closing tags.
		/// Locals computed near the top (PanelName, ViewLink, Subtype, the pagination flags,
		/// hasActionsWithSecurity) are read again far below, so moving them affects several
		/// sections.
		/// </summary>
		public virtual void RenderCode(System.IO.TextWriter writer) {
			// The part header comes first; the closing "]]></Source></Part>" written at the very
			// end is its counterpart, and everything in between lands inside this element.
			base.Write(writer, "<Part type=\"");
			base.Write(writer, Artech.Genexus.Common.PartType.Events);
			base.Write(writer, "\">\r\n");

			// Get Pattern Config Files Objects Reference and Load if lost.
			PXWorkWithSettings settings = PXWorkWithSettings.Get(this.Instance.Model);
			// Both global configuration objects are reloaded from the model's settings before any
			// other step, because later calls such as Config.Label, Config.Grid, Config.Form,
			// Config.Image and Config.Theme read them.
			Helpers.GlobalWorkWithConfig.FromXml(settings.ToXmlDocument());
			Helper.GlobalConfigGeneral.FromXml(settings.ToXmlDocument());

			// Setting GridParameter Variables
			Helpers.DktGridParameters parameters = new Helpers.DktGridParameters(Instance, GridElement, GridNode);
			// parameters supplies every flag and node used below (Type, TrnAsBC, NeedPaging,
			// MainNode, LayoutNode and so on). indentation is a shared level reused by several
			// later sections; each one resets it before use and raises or lowers it around the If
			// and For blocks it opens.
			int indentation                      = 1;
			string ExtendedTable                 = "TableSearch";
			// Prefix for client-side names: a panel named Orders gives "Orders_", so the
			// select-all checkbox later is named Orders__SELECTEDTITLE. Prompts clear it below,
			// which leaves _SELECTEDTITLE.
			string PanelName                     = parameters.PanelName + "_";

			// Set Parameters for Attribute Link in case of Grids weren't Main Grids in Panels.
			string ViewLink    = "";
			// The parent-view link is built only when the main node's parent has a view child;
			// otherwise ViewLink stays empty and is passed as such to both link blocks rendered in
			// 'Internal Grid Load'.
			string ViewName = Helper.Global.ViewName( Helper.Global.NodeName( parameters.MainNode.ParentNode ) );
			if (false == ( parameters.MainNode.ParentNode.SelectSingleNode("view") == null ) ) {
				Helper.ParameterList AttributeParmList = new Helper.ParameterList( parameters.MainNode.ParentNode.SelectSingleNode("view") );
				string Divisor;
				string ParameterListString = "";
				if ( parameters.TrnAsBC ) ParameterListString = AttributeParmList.List("&", "Grid");
				else ParameterListString = AttributeParmList.List();
				// Worked case: with view name V and parameter list "A, B", ViewLink becomes V, A,
				// B, "" ; with an empty list the divisor is dropped, giving V, "".
				if ( ParameterListString != "" ) Divisor = ", ";
				else Divisor = "";
				ViewLink = ViewName + Divisor + ParameterListString + ", \"\"";
			}

			// Set Parameters to ShowMsgs if Structure is To Short.
			string Subtype               = Helper.Global.NodeName( parameters.LevelNode.SelectSingleNode("descriptionAttribute") );
			// Subtype above names the level's description attribute and is passed as
			// DescriptionAttribute to both link blocks. Both prompt kinds clear PanelName here,
			// before any name is built from it.
			if ( parameters.Type == Helper.Global.ObjType.Prompt || parameters.Type == Helper.Global.ObjType.PromptWithTwoGrids ) PanelName = "";
			string PanelDescription = "";
			// Web components describe themselves with the main node's name, other types with the
			// panel name; the result is used only as the quoted Form.Caption fallback for web and
			// work panels.
			if ( parameters.Type == Helper.Global.ObjType.WebComponent ) PanelDescription = Helper.Global.PanelDescription( Helper.Global.NodeDescription( parameters.MainNode ) ,Helper.Global.NodeName(parameters.MainNode) );
			else PanelDescription = Helper.Global.PanelDescription( Helper.Global.NodeDescription( parameters.MainNode ) , parameters.PanelName );

			// Include Code to control the One Load Command in PXToolsParameters-&LoadCommand Variables.
			bool hasTopActionButtonsWithConditions    = parameters.TopActionButtons.HasActionConditionsOnLoad();
			// These four flags feed hasActionsWithSecurity, which decides both the Do
			// 'CheckSecurityForActions' call in Refresh and whether that subroutine is written
			// near the end; the combo flag also gates the combo part of that subroutine.
			bool hasBottomActionButtonsWithConditions = parameters.BottomActionButtons.HasActionConditionsOnLoad();
			bool hasFixedActionButtonsWithConditions  = parameters.FixedActionButtons.HasActionConditionsOnLoad();
			bool hasCombosActionsWithConditions       = parameters.CombosActions.HasActionConditionsOnLoad();
			bool hasActionsWithSecurity               = (hasTopActionButtonsWithConditions || hasBottomActionButtonsWithConditions || hasFixedActionButtonsWithConditions || hasCombosActionsWithConditions);

			// Set if Use the PaginateGridCollection Function.
			bool useSimplePaginationFunction = parameters.ParameterList.IncludesAttributes() || parameters.MainNode.SelectNodes("filter/conditions/condition").Count > 0;
			// Simple pagination holds when the parameter list includes attributes or the main node
			// has filter conditions; the extended form also holds with conditional order options
			// or any layout attribute. Only the extended flag is read later: it enables the
			// records-not-found check in Refresh and moves the 'Check GridPages and Relations'
			// call from after the Load into each row of 'Internal Grid Load'.
			bool useExtendedPaginationFunction = useSimplePaginationFunction || parameters.OrderOptions.ConditionOptions.Count > 0 || parameters.LayoutNode.SelectNodes("attributes/attribute").Count > 0;

			// Opens the CDATA source and the Start event; the matching EndEvent follows the Start
			// section's standard end code.
			base.Write(writer, "<Source><![CDATA[Event Start\r\n");
			
			// The block renders into the inherited Response with m_NewLinePending passed by
			// reference, so its pending-newline state carries into the writes that follow; the
			// context, security, recent-link, link and prepare-transaction blocks do the same.
			this.CompileReferenceBlock();
			if ( this.m_ReferenceBlock != null ) {
				m_ReferenceBlock.SetProperty("IndentLevel", base.IndentLevel);
				m_ReferenceBlock.SetProperty("PatternInstance", Helpers.GlobalWW.GetPatternInstance( Instance ) );
				m_ReferenceBlock.Render(Response, ref m_NewLinePending);
			}

			// Standard start code of the Start event from the template helper, written before the
			// context and security blocks.
			base.Write(writer, parameters.TemplateHelper.GetObjectStandardEventStartCode(Helper.StandardEvent.Start));
			base.Write(writer, "\r\n");

			this.CompileContextBlock();
			if ( this.m_ContextBlock != null ) {
				m_ContextBlock.SetProperty("IndentLevel", base.IndentLevel);
				m_ContextBlock.SetProperty("Platform", Helper.Global.Platform.GeneXus);
				m_ContextBlock.Render(Response, ref m_NewLinePending);
			}

			this.CompileSecurityBlock();
			if ( this.m_SecurityBlock != null ) {
				m_SecurityBlock.SetProperty("IndentLevel", base.IndentLevel);
				m_SecurityBlock.SetProperty("ObjType", parameters.Type);
				m_SecurityBlock.Render(Response, ref m_NewLinePending);
			}

			// The GXFlow block depends on whether this object is a GXFlow task; it and the
			// window-type block are written for every object type, in this order.
			base.Write(writer, Helper.Variables.GXFlowBlock(parameters.IsGXFlowTask));
			base.Write(writer, "\r\n");

			base.Write(writer, Helper.Variables.WindowTypeBlock());
			base.Write(writer, "\r\n");

			// Web components, single or with two grids, get no recent-link block; every other
			// object type does.
			if ( parameters.Type != Helper.Global.ObjType.WebComponent && parameters.Type != Helper.Global.ObjType.WebComponentWithTwoGrids ) {
				this.CompileRecentLinkBlock();
				if ( this.m_RecentLinkBlock != null ) {
					m_RecentLinkBlock.SetProperty("IndentLevel", base.IndentLevel);
					m_RecentLinkBlock.SetProperty("Node", parameters.MainNode);
					m_RecentLinkBlock.SetProperty("ObjType", parameters.Type);
					m_RecentLinkBlock.Render(Response, ref m_NewLinePending);
				}
			}

			// With autoRefresh true (compared case-insensitively) Start enables Timer1, and the
			// Timer1.Elapsed event that calls Refresh is written near the end under the same
			// attribute test.
			if ( Helper.Global.AttributeValue( parameters.MainNode , "autoRefresh" ).ToLower() == "true" ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "//AutoRefresh Enabled.\r\n\tTimer1.Enabled = True\r\n");
			}

			// Scroll support wraps the grid in a div whose opening and closing HTML come back in
			// &sHTML; the two-pane dialog repeats this for the Selected grid. The same GridScroll
			// flag later adds the GridDivFix scripts.
			if ( parameters.GridScroll ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Scrollable Grid support.\r\n\tcall(PPEXE_DeDIV04 ,\"");
				base.Write(writer, PanelName);
				base.Write(writer, "\" ,\"GridDiv\" ,'' ,Boolean.False ,'' ,'0' ,'0' ,&sHTML )\r\n\thtmDivIni.Caption = &sHTML.Initial\r\n\thtmDivFin.Caption = &sHTML.Final\r\n");

				if ( parameters.UseTwoPaneDialog ) {
					base.Write(writer, "\r\n\t");
					base.Write(writer, "// Scrollable Grid Selected support.\r\n\tcall(PPEXE_DeDIV04 ,\"");
					base.Write(writer, PanelName);
					base.Write(writer, "\" ,\"GridDiv\" ,\"Selected\" ,Boolean.False ,'' ,'0' ,'0' ,&sHTML )\r\n\thtmDivSelectedIni.Caption = &sHTML.Initial\r\n\thtmDivSelectedFin.Caption = &sHTML.Final\r\n");
				}
			}

			// Prompt initialization goes in Start unless this is a business-component grid
			// rendered with gxui.GridExtension; that case writes the same StartCode inside
			// 'Internal Grid Load' instead. The two tests are exact complements, so exactly one
			// place gets it.
			if ( ! parameters.TrnAsBC || parameters.CustomRender != "gxui.GridExtension" ) {
				string PromptLists = parameters.PromptLists.StartCode();
				if ( PromptLists != string.Empty ) {
					base.Write(writer, "\r\n\t");
					base.Write(writer, "// Prompts initialization.\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(PromptLists, 1));
					base.Write(writer, "\r\n");
				}
			}

			// Each tab under filter/tabs gets a new &Tab added to &sTabs; for two tabs the Add
			// block is written twice, then one call fills htmTabIni and htmTabFin.
			if ( Helpers.GlobalWW.HasFilterTabs( parameters.LayoutNode ) ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Filter Tabs support.\r\n");
				foreach ( System.Xml.XmlNode TabNode in parameters.LayoutNode.SelectNodes("filter/tabs/tab") ) {
					base.Write(writer, "\t");
					base.Write(writer, "&Tab = new()\r\n\t&Tab.Description = '");
					base.Write(writer, Helper.Global.NodeDescription(TabNode));
					base.Write(writer, "'\r\n\t&Tab.Visible     = Boolean.True\r\n\t&sTabs.Tabs.Add(&Tab)\r\n");
				}
				base.Write(writer, "\t");
				base.Write(writer, "&sTabs.Type   = TabType.Component\r\n\tcall(PPEXE_DeTab06 ,&Pgmname ,&sTabs ,&sHTML )\r\n\thtmTabIni.Caption = &sHTML.Initial\r\n\thtmTabFin.Caption = &sHTML.Final\r\n");
			}

			// Commanders emit three pieces in fixed order, each indented one level: tab start
			// code, JavaScript event definitions, then script declarations.
			if ( parameters.Commanders.Count > 0 ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Commanders Tabs Initialization\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.Commanders.Start(), 1));

				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Commanders JSEvents Definition.\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.Commanders.JSEvent(), 1));

				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Commanders Scripts Declaration.\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.Commanders.Script(), 1));
				base.Write(writer, "\r\n");
			}

			// The select-all checkbox is written as HTML into the &Selected column title with
			// title format 2, except for grids rendered with gxui.GridExtension.
			if ( parameters.HasMultiRowActionsWithSelectionRows && parameters.CustomRender != "gxui.GridExtension" ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "//Multirow <Select All>/<Unselect All> Checkbox\r\n\t&Selected.TitleFormat = 2\r\n\t&Selected.Title       = '<input name=\"");
				base.Write(writer, PanelName);
				base.Write(writer, "_SELECTEDTITLE\" onclick=\"GridSelectedChange(this)\" type=\"checkbox\" value=\"0\"/>'\r\n");
			}

			// &CurrentPage starts at 1 whenever paging or the paging status is on; the page and
			// page-count variables are hidden only when real paging is needed.
			if ( parameters.NeedPaging || parameters.ShowPagingStatus ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Paging Variables initialization.\r\n\t&CurrentPage         = 1\r\n");
				if ( parameters.NeedPaging ) {
					base.Write(writer, "\t");
					base.Write(writer, "&CurrentPage.Visible = Boolean.False\r\n\t&GridPages.Visible   = Boolean.False\r\n");
				}
			}
			
			if ( parameters.NeedPaging ) {
				base.Write(writer, "\t\r\n\t");
				base.Write(writer, "// PageRows initialization.\r\n");
				// The literal "&PageRows" means the row count is read from &PXToolsParameters at
				// run time, with the PPEXE_DeScr04 udp as fallback when it is null; any other
				// value is written as a constant, e.g. PageSize 10 gives &PageRows = 10.
				if ( parameters.PageSize == "&PageRows" ) {
					base.Write(writer, "\t");
					base.Write(writer, "&PageRows = &PXToolsParameters.PageRows\r\n\tIf null(&PageRows)\r\n\t\t&PageRows = PPEXE_DeScr04.udp()\r\n\tEndIf\r\n");
				} else {
					base.Write(writer, "\t");
					base.Write(writer, "&PageRows = ");
					base.Write(writer, parameters.PageSize);
					base.Write(writer, "\r\n");
				}
				// Only the GeneXus paging style hands the page size to the grid's own Rows
				// property; the PXTools style decides per row in 'Internal Grid Load' instead.
				if ( parameters.PagingProgrammingStyle == "GeneXus" ) {
					base.Write(writer, "\t");
					base.Write(writer, parameters.GridName);
					base.Write(writer, ".Rows = &PageRows\r\n");
				}
			}

			if ( parameters.HasOrder ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Initialize Order value.\r\n");
				// &OrderedBy starts at the first combo option only when a choice is offered;
				// &OrderSelected always starts at 1 and stays hidden, and Refresh derives
				// &OrderedBy from it.
				if ( parameters.NeedsOrderChoice ) {
					base.Write(writer, "\t");
					base.Write(writer, "&OrderedBy     = 1\r\n");
				}
				base.Write(writer, "\t");
				base.Write(writer, "&OrderSelected = 1\r\n\t&OrderSelected.Visible = Boolean.False\r\n");
			}

			// variables & actions constants assignment (variables assignment should be placed in LOAD event to allow interaction events).
			if ( parameters.SecurityContext.CheckSecurity ) {
				// ActionComment is shared by all seven loops below, so the "Actions with Security
				// support" heading is written once, before the first non-empty security function
				// of any collection, and not at all when every function is empty.
				bool ActionComment = true;
				foreach ( Helpers.GridAction oGridAction in parameters.Actions ) {
					string SecurityFunction = oGridAction.SecurityFunction();
					if ( SecurityFunction != string.Empty ) {
						if ( ActionComment ) {
							base.Write(writer, "\r\n\t");
							base.Write(writer, "// Actions with Security support.\r\n");
							ActionComment = false;
						}
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SecurityFunction, 1));
                        base.Write(writer, "\r\n");
					}
				}

				foreach ( Helpers.ActionButton oTopButton in parameters.TopActionButtons ) {
					string SecurityFunction = oTopButton.SecurityFunction();
					if ( SecurityFunction != string.Empty ) {
						if ( ActionComment ) {
							base.Write(writer, "\r\n\t");
							base.Write(writer, "// Actions with Security support.\r\n");
							ActionComment = false;
						}
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SecurityFunction, 1));
                        base.Write(writer, "\r\n");
					}
				}

				foreach ( Helpers.ActionButton oBottomButton in parameters.BottomActionButtons ) {
					string SecurityFunction = oBottomButton.SecurityFunction();
					if ( SecurityFunction != string.Empty ) {
						if ( ActionComment ) {
							base.Write(writer, "\r\n\t");
							base.Write(writer, "// Actions with Security support.\r\n");
							ActionComment = false;
						}
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SecurityFunction, 1));
                        base.Write(writer, "\r\n");
					}
				}

				foreach ( Helpers.ActionButton oFixedButton in parameters.FixedActionButtons ) {
					string SecurityFunction = oFixedButton.SecurityFunction();
					if ( SecurityFunction != string.Empty ) {
						if ( ActionComment ) {
							base.Write(writer, "\r\n\t");
							base.Write(writer, "// Actions with Security support.\r\n");
							ActionComment = false;
						}
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SecurityFunction, 1));
                        base.Write(writer, "\r\n");
					}
				}

				// Control Security for ImageActions (Variables and Controls)
				foreach ( Helpers.ImageAction oImageAction in parameters.ImageActions ) {
					string SecurityFunction = oImageAction.SecurityFunction();
					if ( SecurityFunction != string.Empty ) {
						if ( ActionComment ) {
							base.Write(writer, "\r\n\t");
							base.Write(writer, "// Actions with Security support.\r\n");
							ActionComment = false;
						}
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SecurityFunction, 1));
                        base.Write(writer, "\r\n");
					}
				}

				// Control Security for FixedImageActions (Variables and Controls)
				foreach ( Helpers.ImageAction oFixedImageAction in parameters.FixedImageActions ) {
					string SecurityFunction = oFixedImageAction.SecurityFunction();
					if ( SecurityFunction != string.Empty ) {
						if ( ActionComment ) {
							base.Write(writer, "\r\n\t");
							base.Write(writer, "// Actions with Security support.\r\n");
							ActionComment = false;
						}
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SecurityFunction, 1));
                        base.Write(writer, "\r\n");
					}
				}

				// Control Security for CombosActions (Variables and Controls)
				foreach ( Helpers.ComboActions oComboAction in parameters.CombosActions ) {
					string SecurityFunction = oComboAction.SecurityFunction();
					if ( SecurityFunction != string.Empty ) {
						if ( ActionComment ) {
							base.Write(writer, "\r\n\t");
							base.Write(writer, "// Actions with Security support.\r\n");
							ActionComment = false;
						}
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SecurityFunction, 1));
                        base.Write(writer, "\r\n");
					}
				}
			}

			// User Start code is placed after the action security setup and before the security
			// context start code.
			if ( parameters.CodesData.HasCodeData("Start") ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Start Code\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.CodesData.GetCodeData("Start"), 1));
				base.Write(writer, "\r\n\r\n");
			}

			if ( parameters.SecurityContext.CheckSecurity ) {
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.SecurityContext.StartCode(), 1));
				base.Write(writer, "\r\n");
			}

			// Control Variables and Controls properties of Actions close to TrnModes Actions.
			bool ActionModeComment = true;
			// TrnModes actions contribute their link code first; the flag is then reset, so the
			// "Actions Buttons initialization" heading is written once across top, bottom and
			// fixed buttons.
			if ( parameters.Modes.HasTrnModesImageActions() ) {
				foreach ( Helpers.ImageAction oModeAction in parameters.Modes.TrnModesToImageActions() ) {
					string ActionLink = oModeAction.Link();
					if ( ActionLink != string.Empty ) {
						if ( ActionModeComment ) {
							base.Write(writer, "\r\n\t");
							base.Write(writer, "// TrnModes Actions.\r\n");
							ActionModeComment = false;
						}
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(ActionLink, 1));
                        base.Write(writer, "\r\n");
					}
				}
			}

			// Control Variables and Controls properties of Normal Action Buttons.
			ActionModeComment = true;
			foreach ( Helpers.ActionButton oNormalButton in parameters.TopActionButtons ) {
				string ActionLink = oNormalButton.StartCode();
				if ( ActionLink != string.Empty ) {
					if ( ActionModeComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Actions Buttons initialization.\r\n");
						ActionModeComment = false;
					}
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(ActionLink, 1));
                    base.Write(writer, "\r\n");
				}
			}

			// Control Variables and Controls properties of Special Action Buttons (Next, Prev and Cancel).
			foreach ( Helpers.ActionButton oSpecialButton in parameters.BottomActionButtons ) {
				string ActionLink = oSpecialButton.StartCode();
				if ( ActionLink != string.Empty ) {
					if ( ActionModeComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Actions Buttons initialization.\r\n");
						ActionModeComment = false;
					}
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(ActionLink, 1));
                    base.Write(writer, "\r\n");
				}
			}

			// Control Variables and Controls properties of Fixed Action Buttons.
			foreach ( Helpers.ActionButton oFixedButton in parameters.FixedActionButtons ) {
				string ActionLink = oFixedButton.StartCode();
				if ( ActionLink != string.Empty ) {
					if ( ActionModeComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Actions Buttons initialization.\r\n");
						ActionModeComment = false;
					}
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(ActionLink, 1));
                    base.Write(writer, "\r\n");
				}
			}

			// Filter Variables Default Initialization.
			bool FilterComment = true;
			// Filter names missing the leading & get one, so a filter named Status is written as
			// &Status. allValue adds a nullvalue item labelled with the AllInCombo label at
			// position 1, and a non-empty default becomes an assignment; both share one heading.
			foreach ( System.Xml.XmlNode filterVariable in parameters.FilterVariables ) {
				string filterVariableName = Helper.Global.NodeName(filterVariable);
				if ( filterVariableName.Substring(0, 1) != "&" ) {
					filterVariableName = "&" + filterVariableName;
				}
				if ( Helper.Global.AttributeValue(filterVariable, "allValue").ToLower() == "true" ) {
					if ( FilterComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Filter Variables initialization.\r\n");
						FilterComment = false;
					}
					base.Write(writer, "    ");
					base.Write(writer, filterVariableName);
					base.Write(writer, ".AddItem(nullvalue(");
					base.Write(writer, filterVariableName);
					base.Write(writer, "), \"");
					base.Write(writer, Helpers.GlobalWorkWithConfig.Config.Label("AllInCombo"));
					base.Write(writer, "\" ,1)\r\n");
				}
				if ( Helper.Global.AttributeValue(filterVariable, "default") != "" ) {
					if ( FilterComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Filter Variables initialization.\r\n");
						FilterComment = false;
					}
					base.Write(writer, "    ");
					base.Write(writer, filterVariableName);
					base.Write(writer, " ");
					base.Write(writer, "= ");
					base.Write(writer, Helper.Global.AttributeValue(filterVariable, "default"));
					base.Write(writer, "\r\n");
				}
			}

			// Only web and work panels set Form.Caption: the caption attribute as written, or else
			// the panel description in single quotes.
			if ( parameters.Type == Helper.Global.ObjType.WebPanel || parameters.Type == Helper.Global.ObjType.WorkPanel ) {
				string FormsTitle = Helper.Global.AttributeValue( parameters.MainNode , "caption");
				if ( FormsTitle == "" ) FormsTitle = "'" + PanelDescription + "'";
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Form Caption initialization.\r\n\tForm.Caption = ");
				base.Write(writer, FormsTitle);
				base.Write(writer, "\r\n");
			}

			// Detect pseudovariables and empty constants and set them as invisible.
			if ( ! parameters.TrnAsBC ) {
				// Skipped for business-component grids. A parameter is hidden when it is not a
				// variable, is not shown in the grid and is instanced; the heading precedes the
				// first such one only.
				bool ParameterComment = true;
				for ( int i = 0 ; i < parameters.ParameterList.Count ; i++ ) {
					if (
						(
							! Helper.Global.IsVariable(parameters.ParameterList[i]) &&
							! Helpers.GlobalWW.GridEvents.AttributePresentInGrid(parameters.ParameterList[i], parameters.MainNode)
						) && parameters.ParameterList.IsInstanced(i)
					) {
						if ( ParameterComment ) {
							base.Write(writer, "\r\n\t");
							base.Write(writer, "// \"Hidden\" attributes - sometimes necesarry for GX to infer the correct navigation scheme.\r\n");
							ParameterComment = false;
						}
						base.Write(writer, "\t");
						base.Write(writer, parameters.ParameterList[i]);
						base.Write(writer, ".Visible = Boolean.False\r\n");
					}
				}
			}

			// &RowSelected is hidden here and set to True in the Grid1.OnLineActivate event
			// written later under the same flag.
			if ( parameters.HasRowSelectedControl ) {
				base.Write(writer, "\t");
				base.Write(writer, "&RowSelected.Visible     = Boolean.False\r\n");
			}

			// &ReloadSelected = True pairs with the Do 'ReloadGridRows' in Refresh and with the
			// subroutine defined after Refresh; all three use the same ForceGridLoad and not
			// InitializeSelectedVariable test.
			if ( parameters.ForceGridLoad && ! parameters.InitializeSelectedVariable ) {
				base.Write(writer, "\t");
				base.Write(writer, "&ReloadSelected = True\r\n");
			}

			// Business-component grids start in display mode with empty insert counters and
			// &DeleteEmptyRecords False, which 'ConfirmEdit' sets True. Other grids call
			// 'PrepareTransaction' when they use a transaction context, and that subroutine is
			// likewise written only on the non-business-component path.
			if ( parameters.TrnAsBC ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Transaction As Business Component Vars Initialization\r\n\t&MainMode                = TrnMode.Display\r\n\t&RowsInserted.SetEmpty()\r\n\t&RowsLotInserted.SetEmpty()\r\n\t&MainMode.Visible        = Boolean.False\r\n\t&RowsInserted.Visible    = Boolean.False\r\n\t&RowsLotInserted.Visible = Boolean.False\r\n\t&DeleteEmptyRecords\t\t = False\r\n");
			} else {
				if ( parameters.UseTrnContext ) {
					base.Write(writer, "\r\n\t");
					base.Write(writer, "// Prepare Transaction to initialize context.\r\n");
					base.Write(writer, "\tDo 'PrepareTransaction'\r\n");
				}
			}

			// Cleaning HTML Richtext Variables.
			bool RichTextComment = true;
			// Visible attributes with a tooltip get an &<Name>_TTpTxt variable with Format 1;
			// visible, read-only variables with a tooltip get <name>_TTpTxt, the name already
			// carrying its &. Grid1.Load fills both kinds under the same tests.
			foreach ( System.Xml.XmlNode AttributeHtmlNode in parameters.LayoutNode.SelectNodes("attributes/attribute") ) {
				if ( Helper.Global.AttributeValue( AttributeHtmlNode , "tooltipText") != string.Empty && Helper.Global.AttributeValue( AttributeHtmlNode , "visible").ToLower() == "true" ) {
					if ( RichTextComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Set Tooltiptext auxiliary variables into RowHTML Format.\r\n");
						RichTextComment = false;
					}
					base.Write(writer, "\t");
					base.Write(writer, "&");
					base.Write(writer, Helper.Global.NodeName(AttributeHtmlNode) + "_TTpTxt");
					base.Write(writer, ".Format = 1\r\n");
				}
			}

			foreach ( System.Xml.XmlNode variableHtmlNode in parameters.LayoutNode.SelectNodes("attributes/variable") ) {
				if ( Helper.Global.AttributeValue( variableHtmlNode , "tooltipText") != string.Empty && Helper.Global.AttributeValue( variableHtmlNode , "visible").ToLower() == "true" && Helper.Global.AttributeValue( variableHtmlNode , "readOnly").ToLower() == "true" ) {
					if ( RichTextComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Set Tooltiptext auxiliary variables to HTML Format.\r\n");
						RichTextComment = false;
					}
					base.Write(writer, "\t");
					base.Write(writer, Helper.Global.NodeName(variableHtmlNode) + "_TTpTxt");
					base.Write(writer, ".Format = 1\r\n");
				}
			}

			// Disable Editable Grid Control when Not is a Configurable Grid.
			if ( parameters.CheckGridConfigurable ) {
				base.Write(writer, "\r\n\t");
				// When IsGridConfigurable.Udp(&PgmName) is false every layout column is locked:
				// menu disabled, not resizable, not hideable and locked.
				base.Write(writer, "// Check if Grid is Configurable\r\n\tIf not IsGridConfigurable.Udp(&PgmName)\r\n");
				foreach ( System.Xml.XmlNode variableNode in parameters.LayoutNode.SelectNodes("attributes/*") ) {
					string ColumnName =  Helper.Global.NodeName(variableNode);
					// A business-component grid shows its attribute columns as &<Name>Grid variables.
					if ( parameters.TrnAsBC && variableNode.Name == "attribute" ) ColumnName = "&" + ColumnName + "Grid";
					base.Write(writer, "\t\t");
					base.Write(writer, ColumnName);
					base.Write(writer, ".MenuDisabled = True\r\n\t\t");
					base.Write(writer, ColumnName);
					base.Write(writer, ".Resizable    = False\r\n\t\t");
					base.Write(writer, ColumnName);
					base.Write(writer, ".Hideable     = False\r\n\t\t");
					base.Write(writer, ColumnName);
					base.Write(writer, ".Lock         = True\r\n");
				}
				base.Write(writer, "\t");
				base.Write(writer, "EndIf\r\n");
			}

			base.Write(writer, "\r\n\t");
			// htmScript starts from the main node's help script; only the WebComponent type
			// appends PDefaultScriptsParameters with the SelfEnumType object variable.
			base.Write(writer, "// Initialize Script TextBlock.\r\n\thtmScript.Caption  = ");
			base.Write(writer, Helper.Help.HelpScript(parameters.MainNode));
			base.Write(writer, "\r\n");
			if ( parameters.Type != Helper.Global.ObjType.WebComponentWithTwoGrids && parameters.Type == Helper.Global.ObjType.WebComponent ) {
				base.Write(writer, "\t");
				base.Write(writer, "htmScript.Caption += PDefaultScriptsParameters(");
				base.Write(writer, Helper.Variables.ObjectVar( "SelfEnumType" ) );
				base.Write(writer, ")\r\n");
			}

			base.Write(writer, "\t");
			// &RunScripts is cleared every time. The PLoadScripts/PSetScripts block follows only
			// when at least one of the eight listed features needs a script, and each of those
			// features then adds its own entries in the same order as the test.
			base.Write(writer, "&RunScripts        = \"\"\r\n");
			string RefreshCode = parameters.PromptLists.ScriptCode();
			if (
				parameters.GridScroll ||
				parameters.CodesData.Scripts(false) != string.Empty ||
				parameters.HasGridSelection ||
				RefreshCode != string.Empty ||
				parameters.RefreshOnLostFocus ||
				parameters.PictureVariables.HasPictureVariables() ||
				( parameters.PagingProgrammingStyle == "PXTools" && parameters.ShowPagingStatus ) ||
				Helpers.GlobalWW.HasFilterTabs( parameters.MainNode )
			) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Define Scripts to run at the end of the HTML.\r\n\tPLoadScripts.call(&Scripts )\r\n");

				if ( parameters.GridScroll ) {
					base.Write(writer, "\t");
					// At run time StrReplace removes the literal GRID1 from the grid's internal
					// name, so only the rest of that name is passed along with PanelName.
					base.Write(writer, "&Scripts.Add('GridDivFix(\"");
					base.Write(writer, PanelName);
					base.Write(writer, "\",\"' + StrReplace(");
					base.Write(writer, "Grid1");
					base.Write(writer, ".InternalName ,\"");
					base.Write(writer, "GRID1");
					base.Write(writer, "\" ,\"\") + '\");')\r\n");
					if ( parameters.UseTwoPaneDialog ) {
						base.Write(writer, "\t");
						base.Write(writer, "&Scripts.Add('GridDivFix(\"");
						base.Write(writer, PanelName);
						base.Write(writer, "\",\"' + StrReplace(");
						base.Write(writer, "Grid1");
						base.Write(writer, ".InternalName ,\"");
						base.Write(writer, "GRID1");
						base.Write(writer, "\" ,\"\") + '\",null,\"Selected\");')\r\n");
					}
				}
				if ( parameters.CodesData.Scripts(false) != string.Empty ) {
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.CodesData.Scripts(false), 1));
					base.Write(writer, "\r\n");
				}
				if ( parameters.HasGridSelection ) {
					base.Write(writer, "\t");
					// The grid selection fix is queued only when the request method is GET.
					base.Write(writer, "If (&HTTPRequest.Method = HttpMethod.Get)\r\n\t\t&Scripts.Add('GridSelectionFix(\"");
					base.Write(writer, "Grid1");
					base.Write(writer, "\",\"' + StrReplace(");
					base.Write(writer, "Grid1");
					base.Write(writer, ".InternalName ,\"");
					base.Write(writer, "GRID1");
					base.Write(writer, "\" ,\"\") + '\");')\r\n\tEndIf\r\n");
				}
				if ( RefreshCode != string.Empty ) {
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(RefreshCode, 1));
					base.Write(writer, "\r\n");
				}
				if ( parameters.RefreshOnLostFocus ) {
					foreach ( System.Xml.XmlNode AttributeNode in parameters.LayoutNode.SelectNodes("attributes/attribute") ) {
						if ( Helper.Global.AttributeValue( AttributeNode , "refreshOnLostFocus").ToLower() == "true" ) {
							// Column names for lost-focus refresh are an underscore, the
							// upper-cased name and GRID, e.g. attribute Price gives _PRICEGRID.
							// The script clicks btnTrmAsBCRefresh, whose 'TrnAsBCRefresh' event is
							// written near the end under RefreshOnLostFocus.
							string AttributeColumnName = "_" + Helper.Global.NodeName(AttributeNode).ToUpper() + "GRID";
							base.Write(writer, "\t");
							base.Write(writer, "&Scripts.Add('GridColumnOnLostFocusDefinition(\"' + ");
							base.Write(writer, "Grid1");
							base.Write(writer, ".InternalName + '\" ,\"");
							base.Write(writer, "Grid1");
							base.Write(writer, "\" ,\"");
							base.Write(writer, AttributeColumnName);
							base.Write(writer, "\" ,\"document.forms[' + '0' + '].' + btnTrmAsBCRefresh.InternalName + '.click();\")')\r\n");
						}
					}
				}
				if ( parameters.PictureVariables.HasPictureVariables() ) {
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.PictureVariables.Scripts(false), 1));
					base.Write(writer, "\r\n");
				}
				if ( parameters.PagingProgrammingStyle == "PXTools" && parameters.ShowPagingStatus ) {
					base.Write(writer, "\t");
					base.Write(writer, "&Scripts.Add('PagingGridPagesUpdate(\"' + &GridPages.InternalName + '\" ,\"' + txtGridPages.InternalName + '\")')\r\n");
				}
				if ( Helpers.GlobalWW.HasFilterTabs( parameters.MainNode ) ) {
					base.Write(writer, "\t");
					base.Write(writer, "&Scripts.Add('TabDivFix()')\r\n");
				}
				base.Write(writer, "\t");
				base.Write(writer, "PSetScripts.call(&Scripts )\r\n");
			}

			// Closes Start with the helper's standard end code, then opens Refresh, which runs
			// until the EndEvent after its own standard end code.
			base.Write(writer, parameters.TemplateHelper.GetObjectStandardEventEndCode(Helper.StandardEvent.Start));
			base.Write(writer, "\r\n");
			base.Write(writer, "EndEvent\r\n\r\nEvent Refresh\r\n");
			base.Write(writer, parameters.TemplateHelper.GetObjectStandardEventStartCode(Helper.StandardEvent.Refresh));
			base.Write(writer, "\r\n");

			bool ActionResetComment = true;
			// Grid actions' SetStart code comes first in Refresh, then the Link code of image and
			// fixed image actions, each group with its own heading flag reset before it.
			foreach ( Helpers.GridAction oGridAction in parameters.Actions ) {
				string SetActionVariables = oGridAction.SetStart();
				if ( SetActionVariables != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Grid Actions initialization.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SetActionVariables, 1));
                    base.Write(writer, "\r\n");
				}
			}

			// Control Variables and Controls properties of Normal Enable Image Actions.
			ActionResetComment = true;
			foreach ( Helpers.ImageAction oImageAction in parameters.ImageActions ) {
				string SetActionVariables = oImageAction.Link();
				if ( SetActionVariables != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Image Non Grid Actions initialization.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, Helpers.ImageAction.Indent(SetActionVariables, 1));
                    base.Write(writer, "\r\n");
				}
			}

			// Control Variables and Controls properties of Fixed Enable Image Actions.
			ActionResetComment = true;
			foreach ( Helpers.ImageAction oFixedImageAction in parameters.FixedImageActions ) {
				string SetActionVariables = oFixedImageAction.Link();
				if ( SetActionVariables != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Fixed Image Actions initialization.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, Helpers.ImageAction.Indent(SetActionVariables, 1));
                    base.Write(writer, "\r\n");
				}
			}

			/* CONTROL MODE UPDATE IMPLEMENTATION */
			if ( parameters.TrnAsBC && parameters.Modes.IsModeEnabled("Update") ) {
				// For business-component grids with Update mode on, Refresh emits the
				// TrnMode.Update security control for the transaction, built with the name
				// lUpdate. The Update case in 'Internal Grid Load' reads &lUpdate and uses
				// Boolean.False when Update is off, so the two mode tests must agree.
				string ProtectUpdate = Helper.ActionSecurity.SecurityControl( null, true, parameters.Transaction.Name, "TrnMode.Update", "", "", "lUpdate");
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Check Update Mode in Business Component Logic.\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(ProtectUpdate, 1));
                base.Write(writer, "\r\n");
			}

			if ( parameters.NeedGridState ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Restore grid state.\r\n\tDo 'LoadGridState'\r\n");
			}

			// Initialize values when Force Grid Load     
			if ( parameters.ForceGridLoad && ! parameters.InitializeSelectedVariable ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Reload GridRows\r\n\tDo 'ReloadGridRows'\r\n");
			}

			// Configuration for the Page Jump and Page Rows features.
			if ( ( parameters.NeedPaging && parameters.AllowPageJump ) || parameters.ShowPagingStatus ) {
				// &GridPageJump mirrors &CurrentPage only when page jumps are allowed, and
				// txtGridPage shows the page number only when the status is shown.
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Paging Initialization.\r\n");
				if ( parameters.NeedPaging && parameters.AllowPageJump ) {
					base.Write(writer, "\t");
					base.Write(writer, "&GridPageJump        = &CurrentPage\r\n");
				}
				if ( parameters.ShowPagingStatus ) {
					base.Write(writer, "\t");
					base.Write(writer, "txtGridPage.Caption  = &CurrentPage.ToString()\r\n");
				}
			}

			// Control include or not add to filter "Select" value when Order Choice is included and selected is out of range because choice&order filters have been deactivated.
			if ( parameters.NeedsOrderChoice ) {
				base.Write(writer, "\t");
				base.Write(writer, "\r\n\t");
				// Column sorts set &OrderSelected past the combo range (combo count plus column
				// index plus 1, see Grid1.OnSortChange), and the combo then shows 0. With 3 combo
				// options a column sort giving 4 sets &OrderedBy to 0, while 2 is copied through.
				base.Write(writer, "// Clear Order Combo if Column Order is Selected.\r\n\tIf &OrderSelected > ");
				base.Write(writer, parameters.OrderOptions.ComboOptions.Count);
				base.Write(writer, "\r\n\t\t");
				base.Write(writer, "&OrderedBy = 0\r\n\tElse\r\n\t\t&OrderedBy = &OrderSelected\r\n\tEndIf\r\n");
			}

			// Control Conditional Order
			if ( parameters.OrderOptions.HasConditions() ) {
				base.Write(writer, "\r\n\t");
				// Rebuilds the order combo at run time: combo option i is added as item i+1,
				// inside an If when it has a condition, counting included options in &OrderOptions
				// and recording the first one in &FirstOrder and whether &OrderSelected is among
				// them.
				base.Write(writer, "// Conditional Order evaluation.\r\n\t&OrderOptions          = 0\r\n\t&FirstOrder            = 0\r\n\t&OrderSelectedIncluded = False\r\n");
				if ( parameters.HasColumnsOrder ) {
					base.Write(writer, "\t");
					base.Write(writer, "&OrderedBy.AddItem(0 ,\"");
					base.Write(writer, Helpers.GlobalWorkWithConfig.Config.Label("SelectOrderBy"));
					base.Write(writer, "\")\r\n");
				}
				for ( int i = 0 ; i < parameters.OrderOptions.ComboOptions.Count ; i++ ) {
					if ( ( ( Helpers.OrderOption ) parameters.OrderOptions.ComboOptions[i] ).Condition != string.Empty ) {
						base.Write(writer, "\t");
						base.Write(writer, "If ");
						base.Write(writer, ( ( Helpers.OrderOption ) parameters.OrderOptions.ComboOptions[i] ).Condition);
						base.Write(writer, "\r\n");
					}
					base.Write(writer, "\t\t");
					base.Write(writer, "&OrderedBy.AddItem(");
					base.Write(writer, ( i + 1 ));
					base.Write(writer, ",\"");
					base.Write(writer, ( ( Helpers.OrderOption ) parameters.OrderOptions.ComboOptions[i] ).Name);
					base.Write(writer, "\")\r\n\t\t&OrderOptions += 1\r\n\t\tIf &OrderOptions = 1\r\n\t\t   &FirstOrder = ");
					base.Write(writer, ( i + 1 ));
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "EndIf\r\n\t\tIf &OrderSelected = ");
					base.Write(writer, ( i + 1 ));
					base.Write(writer, "\r\n\t\t\t");
					base.Write(writer, "&OrderSelectedIncluded = True\r\n\t\tEndIf\r\n");
					if ( ( ( Helpers.OrderOption ) parameters.OrderOptions.ComboOptions[i] ).Condition != string.Empty ) {
						base.Write(writer, "\t");
						base.Write(writer, "EndIf\r\n");
					}
				}
				// The threshold is 0 with column ordering and 1 without. Without it, when one
				// option or none passes, the combo and its label hide and the order falls to
				// &FirstOrder. With column ordering the combo hides only when none pass, and a
				// combo-range selection is cleared.
				base.Write(writer, "\t");
				base.Write(writer, "If &OrderOptions <= ");
				base.Write(writer, (parameters.HasColumnsOrder?"0":"1"));
				base.Write(writer, "\r\n\t\t");
				base.Write(writer, "&OrderedBy.Visible  = 0\r\n\t\tOrderedText.Visible = 0\r\n");
				if ( ! parameters.HasColumnsOrder ) {
					base.Write(writer, "\t\t");
					base.Write(writer, "&OrderedBy          = &FirstOrder\r\n\t\t&OrderSelected      = &FirstOrder\r\n");
				} else {
					base.Write(writer, "\t\t");
					base.Write(writer, "&OrderedBy          = 0\r\n\t\tIf &OrderSelected <= ");
					base.Write(writer, parameters.OrderOptions.ComboOptions.Count);
					base.Write(writer, "\r\n\t\t\t");
					// When the combo is shown but the selected combo option was dropped by its
					// condition, the order falls back to the first included option; column
					// selections, above the combo count, are left as they are.
					base.Write(writer, "&OrderSelected = 0\r\n\t\tEndIf\r\n\tElse\r\n\t\tIf &OrderSelected <= ");
					base.Write(writer, parameters.OrderOptions.ComboOptions.Count);
					base.Write(writer, " ");
					base.Write(writer, "and not &OrderSelectedIncluded\r\n\t\t\t&OrderedBy = &FirstOrder\r\n\t\t\t&OrderSelected = &FirstOrder\r\n\t\tEndIf\r\n");
				}
				base.Write(writer, "\t");
				base.Write(writer, "EndIf\r\n");
			}

			if ( parameters.CodesData.HasCodeData("Refresh") ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Refresh Code\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.CodesData.GetCodeData("Refresh"), 1));
				base.Write(writer, "\r\n");
			}
			if ( parameters.CodesData.HasCodeData("RefreshForm") ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Form Code\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.CodesData.GetCodeData("RefreshForm"), 1));
				base.Write(writer, "\r\n\r\n");
			}
			// Paired with the 'CheckSecurityForActions' subroutine written later under the same
			// flag.
			if ( hasActionsWithSecurity ) {
				base.Write(writer, "\t");
				base.Write(writer, "// Execute Actions Security Control.\r\n\tDo 'CheckSecurityForActions'\r\n");
			}

			// The row counter is reset for PXTools paging, row numbers, selection,
			// business-component and collection-based grids; 'Internal Grid Load' increments it
			// under the same kinds of test.
			if ( parameters.NeedPaging || parameters.ShowPagingStatus || parameters.HasGridRowNumber || parameters.HasGridSelection || parameters.TrnAsBC || parameters.BasedOnCollection ) {
				base.Write(writer, "\r\n");

				if ( parameters.PagingProgrammingStyle == "PXTools" || parameters.HasGridRowNumber || parameters.HasGridSelection || parameters.TrnAsBC || parameters.BasedOnCollection ) {
					base.Write(writer, "\r\n\t");
					base.Write(writer, "// Initialize Rows Counter.\r\n\t&GridRowNumber = 0\r\n");
				}

				if ( parameters.NeedPaging && parameters.PagingProgrammingStyle == "GeneXus" ) {
					base.Write(writer, "\r\n\t");
					base.Write(writer, "// Initialize Rows.\r\n\t");
					base.Write(writer, parameters.GridName);
					base.Write(writer, ".Rows = &PageRows\r\n");
				}

				if ( parameters.NeedPaging || parameters.ShowPagingStatus ) {
					base.Write(writer, "\r\n\t");
					base.Write(writer, "// Check Total GridPages.\r\n\tDo 'Check GridPages and Relations'\r\n");
				}
			}

			// Control Set Variables to Texblocks that are Constants in Filter Tabs.
			bool SetCaptionComment = true;
			// Filter conditions whose description type is Variable get their text block caption
			// set from that description on every Refresh.
			foreach ( System.Xml.XmlNode filterCondition in parameters.FilterVariables ) {
				if ( Helper.Global.NodeDescription(filterCondition) != string.Empty && Helper.Global.AttributeValue( filterCondition, "descriptionType") == "Variable" ) {
					if ( SetCaptionComment ) {
						base.Write(writer, "\r\n\t");
						base.Write(writer, "// Set Texblocks Caption with Variables.\r\n");
						SetCaptionComment = false;
					}
					base.Write(writer, "\t");
					base.Write(writer, Helper.Global.TextBlockName(filterCondition));
					base.Write(writer, ".Caption = ");
					base.Write(writer, Helper.Global.NodeDescription(filterCondition));
					base.Write(writer, "\r\n");
				}
			}

			// Hides and display Buttons(Variable and Controls)
			string ButtonProperties = parameters.PromptLists.RefreshCode();
			// PromptLists.RefreshCode shows or hides the prompt buttons each Refresh; empty code
			// writes nothing.
			if ( ButtonProperties != string.Empty ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Conditional Prompts evaluation.\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent( ButtonProperties , 1));
				base.Write(writer, "\r\n");
			}

			// The business-component Refresh switches the UI by mode. Display hides insert,
			// confirm, cancel, delete and row alert, shows edit and search, clears the insert
			// counters and rows, enables editable filters, disables the &<Name>Grid columns and
			// shows the paging controls; the Else branch, edit mode, does the reverse.
			if ( parameters.TrnAsBC ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Business Component Logic Refresh\r\n\tIf &MainMode = TrnMode.Display\r\n\t\timgInsert.Visible      = Boolean.False\r\n\t\tbtnConfirmEdit.Visible = Boolean.False\r\n\t\tbtnCancelEdit.Visible  = Boolean.False\r\n\t\timgEdit.Visible        = Boolean.True\r\n\t\t&Delete.Visible        = Boolean.False\r\n\t\t&RowAlert.Visible      = Boolean.False\r\n");
				if ( parameters.GenerateSearch ) {
					base.Write(writer, "\t\t");
					base.Write(writer, Helpers.ImageAction.StandardAction("Search", Instance.Model ).ControlName);
					base.Write(writer, ".Visible = Boolean.True\r\n");
				}
				base.Write(writer, "\t\t");
				base.Write(writer, "&RowsInserted.SetEmpty()\r\n\t\t&RowsLotInserted.SetEmpty()\r\n\t\t&GridRows.Clear()\r\n\t\t\r\n\t\t// Enable Filters\r\n");
				foreach ( System.Xml.XmlNode filterVariable in parameters.FilterVariables ) {
					// In display mode a filter is re-enabled when readOnly is false and
					// enableOnDisplayMode is not false; the edit branch disables every filter
					// whose readOnly is false.
					if ( Helper.Global.AttributeValue( filterVariable , "readOnly" ).ToLower() == "false" && Helper.Global.AttributeValue( filterVariable, "enableOnDisplayMode" ).ToLower() != "false" ) {
						string filterVariableName = Helper.Global.NodeName(filterVariable);
						filterVariableName = (filterVariableName.StartsWith("&")?"":"&") + filterVariableName;
						base.Write(writer, "\t\t");
						base.Write(writer, filterVariableName);
						base.Write(writer, ".Enabled = Boolean.True\r\n");
					}
				}
				base.Write(writer, "\r\n\t\t");
				base.Write(writer, "// Disable Attribute as Variable in Grid\r\n");
				foreach ( System.Xml.XmlNode attributeGridNode in parameters.LayoutNode.SelectNodes("attributes/attribute") ) {
					string descriptionName = Helper.Global.NodeName(attributeGridNode);
					base.Write(writer, "\t\t");
					base.Write(writer, "&");
					base.Write(writer, descriptionName);
					base.Write(writer, "Grid.Enabled = Boolean.False\r\n\t\t&");
					base.Write(writer, descriptionName);
					base.Write(writer, "Grid.Class   = '");
					base.Write(writer, Helper.Global.AttributeClass(attributeGridNode, Helper.GlobalConfigGeneral.Config.Theme("GridAttribute")));
					base.Write(writer, "'\r\n");
				}
				if ( parameters.UsePagingButtons == "Template Elements" ) {
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "// Enable Paging Buttons\r\n");
					foreach ( PuntoExe.Patterns.PXTools.Helper.PagingButton actionButton in parameters.PagingButtons ) {
						base.Write(writer, "        ");
						base.Write(writer, actionButton.Name);
						base.Write(writer, ".Visible = Boolean.True\r\n");
					}
				}
				if ( parameters.AllowPageJump) {
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "// Enable Grid Page Jump.\r\n\t\tlbvGridPageJump.Visible = Boolean.True\r\n\t\t&GridPageJump.Visible   = Boolean.True\r\n\t\t");
					base.Write(writer, parameters.PagingPageJump.Name);
					base.Write(writer, ".Visible = Boolean.True\r\n");
				}
				if ( parameters.AllowPageRowsChange ) {
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "// Enable Page Rows.\r\n\t\tlbvPageRows.Visible = Boolean.True\r\n\t\t&PageRows.Visible   = Boolean.True\r\n\t\t");
					base.Write(writer, parameters.PagingPageRows.Name);
					base.Write(writer, ".Visible = Boolean.True\r\n");
				}
				base.Write(writer, "\t");
				base.Write(writer, "Else\r\n");
				
				// In edit mode imgInsert is shown only under the Insert mode condition from the
				// modes node, or always when there is none.
				string ConditionInsert = Helpers.GridModes.GetModeCondition( "Insert" , parameters.MainNode.SelectSingleNode("modes") );
				if ( ConditionInsert != string.Empty ) {
					base.Write(writer, "\t\t");
					base.Write(writer, "If ");
					base.Write(writer, ConditionInsert);
					base.Write(writer, "\r\n\t\t\t");
					base.Write(writer, "imgInsert.Visible = Boolean.True\r\n\t\tEndIf\r\n");
				} else {
					base.Write(writer, "\t\t");
					base.Write(writer, "imgInsert.Visible      = Boolean.True\r\n");
				}
				base.Write(writer, "\t\t");
				base.Write(writer, "btnConfirmEdit.Visible = Boolean.True\r\n\t\tbtnConfirmEdit.SetFocus()\r\n\t\tbtnCancelEdit.Visible  = Boolean.True\r\n\t\timgEdit.Visible        = Boolean.False\r\n\t\t&Delete.Visible        = Boolean.True\r\n\t\t&RowAlert.Visible      = Boolean.True\r\n");
				if ( parameters.GenerateSearch ) {
					base.Write(writer, "\t\t");
					base.Write(writer, Helpers.ImageAction.StandardAction("Search" , Instance.Model ).ControlName);
					base.Write(writer, ".Visible = Boolean.False\r\n");
				}
				base.Write(writer, "\t\t");
				base.Write(writer, "\r\n\t\t");
				base.Write(writer, "// Disable Filters\r\n");
				foreach ( System.Xml.XmlNode filterVariable in parameters.FilterVariables ) {
					if ( Helper.Global.AttributeValue( filterVariable , "readOnly" ).ToLower() == "false" ) {
						string filterVariableName = Helper.Global.NodeName(filterVariable);
						filterVariableName = (filterVariableName.StartsWith("&")?"":"&") + filterVariableName;
						base.Write(writer, "\t\t");
						base.Write(writer, filterVariableName);
						base.Write(writer, ".Enabled = Boolean.False\r\n");
					}
				}
				if ( parameters.UsePagingButtons == "Template Elements" ) {
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "// Disable Paging Buttons\r\n");
					foreach ( PuntoExe.Patterns.PXTools.Helper.PagingButton actionButton in parameters.PagingButtons ) {
						base.Write(writer, "        ");
						base.Write(writer, actionButton.Name);
						base.Write(writer, ".Visible = Boolean.False\r\n");
					}
				}
				if ( parameters.AllowPageJump ) {
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "// Disable Grid Page Jump.\r\n\t\tlbvGridPageJump.Visible = Boolean.False\r\n\t\t&GridPageJump.Visible   = Boolean.False\r\n\t\t");
					base.Write(writer, parameters.PagingPageJump.Name);
					base.Write(writer, ".Visible = Boolean.False\r\n");
				}
				if ( parameters.AllowPageRowsChange ) {
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "// Disable Page Rows.\r\n\t\tlbvPageRows.Visible = Boolean.False\r\n\t\t&PageRows.Visible   = Boolean.False\r\n\t\t");
					base.Write(writer, parameters.PagingPageRows.Name);
					base.Write(writer, ".Visible = Boolean.False\r\n");
				}
				base.Write(writer, "\t");
				base.Write(writer, "EndIf\r\n");
			}

			// Control when Records Not Found
			if ( Helpers.GlobalWorkWithConfig.Config.Grid("ShowRecordsNotFoundMessage").ToLower() == "true" && useExtendedPaginationFunction ) {
				base.Write(writer, "\t\r\n\t");
				// Counts rows with the same order, parameter where, filter conditions and object
				// rules as the grid's navigation, then shows the configured message when none are
				// found; written only when the config flag is true and the extended pagination
				// flag holds.
				base.Write(writer, "//Check Records Found.\r\n\t&RecordsCount = 0\r\n\tFor Each\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent( parameters.OrderOptions.ForEachOrderExpression() , 2));
				base.Write(writer, "\r\n");
				string RuleInForEach = parameters.ParameterList.WhereInForEach();
				if ( RuleInForEach != string.Empty ) {
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent( RuleInForEach , 2));
					base.Write(writer, "\r\n");
				}
				foreach ( System.Xml.XmlNode ConditionNode in parameters.MainNode.SelectNodes("filter/conditions/condition") ) {
					base.Write(writer, "\t\t");
					base.Write(writer, "Where ");
					base.Write(writer, Helper.Global.AttributeValue( ConditionNode , "value"));
					base.Write(writer, "\r\n");
				}
				base.Write(writer, Helper.Global.Indent( parameters.TemplateHelper.GetObjectRulesToWhereConditions() , 2 , 0 ));
				base.Write(writer, "\r\n\t\t");
				base.Write(writer, "&RecordsCount += 1\r\n\tEndFor\r\n\tIf &RecordsCount = 0\r\n\t\tMsg(\"");
				base.Write(writer, Helpers.GlobalWorkWithConfig.Config.Grid("RecordsNotFoundMessage"));
				base.Write(writer, "\")\r\n\tEndIf\r\n");
			}

			// &RowsLoaded is reset on each Refresh so the stop-after-page logic in the generated
			// Load starts over.
			if ( parameters.StopAfterLoadPagingRows ) {
				base.Write(writer, "\t");
				base.Write(writer, "&RowsLoaded = False\r\n");
			}
			base.Write(writer, parameters.TemplateHelper.GetObjectStandardEventEndCode(Helper.StandardEvent.Refresh));
			base.Write(writer, "\r\n");
			base.Write(writer, "EndEvent\r\n");

			// Sets subroutines as required
			string LoadCode = parameters.CodesData.GetCodeData("Load");
			string SubroutinesCode = parameters.CodesData.GetCodeData("Subroutine");
			// The user's Load and Subroutine code are both scanned for a Load command. If either
			// has one, RemoverCodeExists makes Grid1.Load write the parsed Load code without
			// appending the generated block, and the GeneXus paging style then emits its own Load.
			bool LoadCodeExists = Helper.CommandCode.CheckCommandExistance( LoadCode , "Load");
			bool SubroutinesCodeExists = Helper.CommandCode.CheckCommandExistance( SubroutinesCode , "Load");
			bool RemoverCodeExists = LoadCodeExists || SubroutinesCodeExists;

			// 'ReloadGridRows' refills &GridRows from the data: per row it copies each layout
			// attribute into &<Name>GridRow (Price gives &PriceGridRow = Price) and calls
			// 'Internal GridRows Load', then saves the grid state and the form state.
			if ( parameters.ForceGridLoad && ! parameters.InitializeSelectedVariable ) {
				string InitializeVariablesCode = "";
				foreach ( System.Xml.XmlNode variableNode in parameters.LayoutNode.SelectNodes("attributes/attribute") ) {
					string ColumnName = Helper.Global.NodeName(variableNode);
					string LoadVariableName = "&" + Helper.Global.NodeName(variableNode) + "GridRow";
					InitializeVariablesCode = InitializeVariablesCode + string.Format("{0} = {1}", LoadVariableName, ColumnName) + "\r\n";
				}
				// The copy lines are separated from the call by a blank line only when there were
				// attribute lines; the block then replaces the Load command in the user's Load
				// code.
				InitializeVariablesCode = InitializeVariablesCode + (InitializeVariablesCode != string.Empty ? "\r\n" : "") + "// Load command control.\r\nDo 'Internal GridRows Load'\r\n";
				string GridLoad = Helper.CommandCode.Parse(LoadCode, "Load", "\r\n" + InitializeVariablesCode + "\r\n");

				base.Write(writer, "\r\n");
				base.Write(writer, "Sub 'ReloadGridRows'\r\n\tIf &ReloadSelected\r\n\t\t&GridRows.Clear()\r\n");

				indentation = 2;
				// With a base table the body runs inside a For Each with the grid's order and
				// conditions, and the indentation rises from 2 to 3 to nest it.
				if ( parameters.HasBaseTable ) {
					indentation = indentation + 1;
					base.Write(writer, "\t\t");
					base.Write(writer, "For Each\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.ForEachOrderAndConditions(), 3));
					base.Write(writer, "\r\n");
				}
				// When the user's Load code holds its own Load command, the generated block has
				// already been injected at that point by CommandCode.Parse. It must not be written
				// a second time.
				if ( LoadCodeExists ) {
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Load Code.", indentation));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(GridLoad, indentation));
					base.Write(writer, "\r\n");
				} else {
					if ( GridLoad != string.Empty ) {
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Load Code.", indentation));
						base.Write(writer, "\r\n");
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(GridLoad, indentation));
						base.Write(writer, "\r\n");
					}
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(InitializeVariablesCode, indentation));
					base.Write(writer, "\r\n");
				}
				if ( parameters.HasBaseTable ) {
					base.Write(writer, "\t\t");
					base.Write(writer, "EndFor\r\n");
				}
				base.Write(writer, "\t\t");
				base.Write(writer, "Do 'SaveGridStateData'\r\n\t\tSaveFormState.Call(&PgmName ,&FormState)\r\n\tEndIf\r\nEndSub\r\n");
				base.Write(writer, "\r\n");
				// 'Internal GridRows Load' builds one &GridRow per call and, with multi-row
				// selection, keeps only selected rows. Attributes take &<Name>GridRow, while
				// variables lose their & for the field name, e.g. &Qty gives &GridRow.Qty = &Qty.
				base.Write(writer, "Sub 'Internal GridRows Load'\r\n");
				if ( parameters.HasMultiRowActionsWithSelectionRows ) {
					base.Write(writer, "\t");
					base.Write(writer, "If &Selected = Boolean.True\r\n");
				}
				base.Write(writer, "\t\t");
				base.Write(writer, "&GridRow = new()\r\n");
				if ( parameters.HasMultiRowActionsWithSelectionRows ) {
					base.Write(writer, "\t\t");
					base.Write(writer, "&GridRow.Selected = &Selected\r\n");
				}
				base.Write(writer, "\t\t");
				base.Write(writer, "\r\n");
				foreach ( System.Xml.XmlNode DynamicVariableNode in parameters.LayoutNode.SelectSingleNode("attributes").ChildNodes ) {
					string VariableName = "";
					string LoadVariableName = "";
					if ( DynamicVariableNode.Name == "attribute" ) {
						VariableName = Helper.Global.NodeName(DynamicVariableNode);
						LoadVariableName = "&" + Helper.Global.NodeName(DynamicVariableNode) + "GridRow";
					}
					else {
						VariableName = Helper.Global.NodeName(DynamicVariableNode).Substring(1);
						LoadVariableName = Helper.Global.NodeName(DynamicVariableNode);
					}
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent( string.Format("&GridRow.{0} = {1}" , VariableName , LoadVariableName ) , 2));
					base.Write(writer, "\r\n");
				}
				base.Write(writer, "\t\t");
				base.Write(writer, "&GridRows.Add(&GridRow)\r\n");
				if ( parameters.HasMultiRowActionsWithSelectionRows ) {
					base.Write(writer, "\t");
					base.Write(writer, "EndIf\r\n");
				}
				base.Write(writer, "EndSub\r\n");
			}
			// Opens Grid1.Load. Its body is built first in GridHTMLCode: tooltip HTML, the call to
			// 'Internal Grid Load' and the Load command logic, combined with the user's Load code.
			base.Write(writer, "\r\n");
			base.Write(writer, "Event ");
			base.Write(writer, "Grid1");
			base.Write(writer, ".Load\r\n");
			base.Write(writer, parameters.TemplateHelper.GetObjectStandardEventStartCode(Helper.StandardEvent.Load));
			base.Write(writer, "\r\n");

			string GridHTMLCode = "\r\n";
			bool RichTextGridComment = true;

			// Load of Grid Attributes with Hyperlink HTML in the Grid.
			foreach ( System.Xml.XmlNode AttributeHtmlNode in parameters.LayoutNode.SelectNodes("attributes/attribute") ) {
				if ( Helper.Global.AttributeValue( AttributeHtmlNode , "tooltipText" ) != string.Empty && Helper.Global.AttributeValue( AttributeHtmlNode , "visible" ).ToLower() == "true" ) {
					if ( RichTextGridComment ) {
						GridHTMLCode = GridHTMLCode + "// Set column variables tooltiptext.\r\n";
						RichTextGridComment = false;
					}
					// For an attribute the value is first copied into &<Name>_TTTBug and the
					// anchor wraps that copy's ToString. A Constant tooltip type is quoted; any
					// other type is used as an expression.
					string VariableName = "&" + Helper.Global.NodeName(AttributeHtmlNode) + "_TTpTxt";
					string VariableCode = "&" + Helper.Global.NodeName(AttributeHtmlNode) + "_TTTBug";
					string ToolTipText2Show = Helper.Global.AttributeValue( AttributeHtmlNode , "tooltipTextType" ) == "Constant" ? "'{0}'" : "{0}";
					ToolTipText2Show = string.Format(ToolTipText2Show, Helper.Global.AttributeValue( AttributeHtmlNode , "tooltipText" ) );
					// Continuation lines are padded by the variable name's length plus fixed
					// spaces: &Price_TTpTxt has 13 characters, so the style line starts with 19
					// spaces.
					string IndentSpaces     = "";
					for ( int i = 1 ; i <= VariableName.Length ; i++ ) {
						IndentSpaces     = IndentSpaces + " ";
					}
					GridHTMLCode = GridHTMLCode + VariableCode + " = " + Helper.Global.NodeName(AttributeHtmlNode) + "\r\n";
					GridHTMLCode = GridHTMLCode + VariableName + " = '<a title=\"' + " + ToolTipText2Show + " + '\" ' + \r\n" +
						IndentSpaces + "      'style=\"cursor:help\" ' + \r\n" +
						IndentSpaces + "      'onmouseover=\"window.status=' + \"'\" + " + ToolTipText2Show + " + \"'\" + '\" ' + \r\n" +
						IndentSpaces + "      'onmouseout=\"window.status=' + \"''\" + '\"' + \r\n" +
						IndentSpaces + "      '>' + \r\n" +
						IndentSpaces + "    " + VariableCode + ".ToString() + \r\n" +
						IndentSpaces + "   '</a>'\r\n";
				}
			}

			foreach ( System.Xml.XmlNode variableHtmlNode in parameters.LayoutNode.SelectNodes("attributes/variable") ) {
				if ( Helper.Global.AttributeValue( variableHtmlNode , "tooltipText" ) != string.Empty && Helper.Global.AttributeValue( variableHtmlNode , "visible" ).ToLower() == "true" && Helper.Global.AttributeValue( variableHtmlNode , "readOnly" ).ToLower() == "true" ) {
					if ( RichTextGridComment ) {
						GridHTMLCode = GridHTMLCode + "// Set column variables tooltiptext.\r\n";
						RichTextGridComment = false;
					}
					string VariableName = Helper.Global.NodeName(variableHtmlNode) + "_TTpTxt";
					string ToolTipText2Show = Helper.Global.AttributeValue( variableHtmlNode , "tooltipTextType" ) == "Constant" ? "'{0}'" : "{0}";
					ToolTipText2Show = string.Format(ToolTipText2Show, Helper.Global.AttributeValue( variableHtmlNode , "tooltipText" ) );
					string IndentSpaces     = "";
					for ( int i = 1 ; i <= VariableName.Length ; i++ ) {
						IndentSpaces     = IndentSpaces + " ";
					}
					GridHTMLCode = GridHTMLCode + VariableName + " = '<a title=\"' + " + ToolTipText2Show + " + '\" ' + \r\n" +
						IndentSpaces + "      'style=\"cursor:help\" ' + \r\n" +
						IndentSpaces + "      'onmouseover=\"window.status=' + \"'\" + " + ToolTipText2Show + " + \"'\" + '\" ' + \r\n" +
						IndentSpaces + "      'onmouseout=\"window.status=' + \"''\" + '\"' + \r\n" +
						IndentSpaces + "      '>' + \r\n" +
						IndentSpaces + "    " + Helper.Global.NodeName(variableHtmlNode) + ".ToString() + \r\n" +
						IndentSpaces + "   '</a>'\r\n";
				}
			}

			// Every generated Load body calls 'Internal Grid Load' first, which counts the row and
			// sets &GridLoad.
			GridHTMLCode = GridHTMLCode + "// Load command control to Active Page.\r\nDo 'Internal Grid Load'\r\n";

			// PXTools paging loads a row only when &GridLoad is True. With
			// StopAfterLoadPagingRows, once rows are loaded (&RowsLoaded True) the first later row
			// off the page ends the event with Exit. Without paging or two panes a plain Load
			// follows. The GeneXus style writes Load only when user code has its own Load command
			// or the grid is a business component.
			if ( parameters.PagingProgrammingStyle == "PXTools" ) {
				if ( parameters.NeedPaging || parameters.UseTwoPaneDialog) {
					GridHTMLCode = GridHTMLCode + "If &GridLoad = Boolean.True\r\n   Load\r\n";
					if ( parameters.StopAfterLoadPagingRows ) GridHTMLCode = GridHTMLCode + "   &RowsLoaded = True\r\nElse\r\n   If &RowsLoaded\r\n      Exit\r\n   EndIf\r\n";
					GridHTMLCode = GridHTMLCode + "EndIf\r\n";
				} else GridHTMLCode = GridHTMLCode + "Load\r\n";
			} else {
				if ( RemoverCodeExists || parameters.TrnAsBC ) GridHTMLCode = GridHTMLCode + "Load\r\n";
			}

			// Injects GridHTMLCode at the Load command of the user's Load code; RemoverCodeExists
			// decides below whether the block is also appended.
			LoadCode = Helper.CommandCode.Parse(LoadCode, "Load", "\r\n" + GridHTMLCode + "\r\n");

			indentation = 1;
			// Business-component grids read rows themselves: a For Each over the grid's order and
			// conditions copies each primary key into &<Key>ReadOnly and each layout attribute
			// into &<Name>Grid, with row mode Update. 'Add Rows Inserted' runs before this loop
			// when GridNewLinesPosition is First and after it when Last.
			if ( parameters.TrnAsBC ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Business Component Logic Base Table Simulation\r\n");

				if ( Helpers.GlobalWorkWithConfig.Config.Form("GridNewLinesPosition") == "First" ) {
					base.Write(writer, "\t");
					base.Write(writer, "Do 'Add Rows Inserted'\r\n");
				}
				// Add BC Logic Table Search
				base.Write(writer, "\t");
				base.Write(writer, "&RowMode = TrnMode.Update\r\n\tFor Each\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.ForEachOrderAndConditions() , 2));
				base.Write(writer, "\r\n");
				foreach (Artech.Genexus.Common.Parts.TransactionAttribute tAttribute in parameters.Transaction.Structure.Root.PrimaryKey)
				{
					base.Write(writer, "\t\t");
					base.Write(writer, "&");
					base.Write(writer, tAttribute.Name);
					base.Write(writer, "ReadOnly = ");
					base.Write(writer, tAttribute.Name);
					base.Write(writer, "\r\n");
				}
				foreach (System.Xml.XmlNode attributeGridNode in parameters.LayoutNode.SelectNodes("attributes/attribute")) {
					string columnName = Helper.Global.NodeName(attributeGridNode);
					base.Write(writer, "\t\t");
					base.Write(writer, "&");
					base.Write(writer, columnName);
					base.Write(writer, "Grid = ");
					base.Write(writer, columnName);
					base.Write(writer, "\r\n");
				}
				
				base.Write(writer, "\t\t");
				// Rows read from the table have no new id and take &GridRowNumber as lot order;
				// the body below is indented one level more.
				base.Write(writer, "&RowNewId.SetEmpty()\r\n\t\t&RowNewLotId.SetEmpty()\r\n\t\t&RowNewLotOrd = &GridRowNumber\r\n");
				indentation = indentation + 1;
			}

			// Add Load Code Personalized by User
			if ( RemoverCodeExists ) {
				// A Load command in user code already carries the generated block, so only the
				// parsed code is written; otherwise the else branch writes any user code, then the
				// block.
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Load Code.", indentation));
				base.Write(writer, "\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(LoadCode, indentation));
				base.Write(writer, "\r\n");
			} else {
				if ( LoadCode != string.Empty ) {
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Load Code.", indentation));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(LoadCode, indentation));
					base.Write(writer, "\r\n");
				}
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(GridHTMLCode, indentation));
				base.Write(writer, "\r\n");
			}

			if ( parameters.TrnAsBC ) {
				// Close BC Logic Table Search
				base.Write(writer, "\t");
				base.Write(writer, "EndFor\r\n");

				if ( Helpers.GlobalWorkWithConfig.Config.Form("GridNewLinesPosition") == "Last" ) {
					base.Write(writer, "\t");
					base.Write(writer, "Do 'Add Rows Inserted'\r\n");
				}
			}

			// Check Total GridPages after the Load when there is no Base Table.
			if ( ! useExtendedPaginationFunction && ( parameters.NeedPaging || parameters.ShowPagingStatus ) && parameters.PagingProgrammingStyle == "PXTools" ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// After Loads Check Total &GridPages.\r\n\tDo 'Check GridPages and Relations'\r\n");
			}
			base.Write(writer, parameters.TemplateHelper.GetObjectStandardEventEndCode(Helper.StandardEvent.Load));
			base.Write(writer, "\r\n");
			base.Write(writer, "EndEvent\r\n");

			// Just Code "Add Rows Inserted"
			if ( parameters.TrnAsBC ) {
				// 'Add Rows Inserted' adds &RowsInserted blank rows in update mode. With First it
				// counts down (5 rows give 5, 4, 3, 2, 1) and sets &RowNewLotId to the latest lot
				// once; with Last it counts from 1 up to &RowsInserted. Keys and columns are
				// emptied, or set False for Booleans, before each row loads.
				string OrderClauseFromInsert    = "";
				string ToValueInsertingCode     = "";
				string StepValueInsertingCode   = "";
				if ( Helpers.GlobalWorkWithConfig.Config.Form("GridNewLinesPosition") == "First" ) {
					OrderClauseFromInsert = "&RowsInserted";
					ToValueInsertingCode = "1";
					StepValueInsertingCode = "Step -1";
				} else {
					OrderClauseFromInsert = "1";
					ToValueInsertingCode = "&RowsInserted";
					StepValueInsertingCode = "";
				}

				// Sub 'Add Rows Inserted'
				base.Write(writer, "\r\n");
				base.Write(writer, "// Add Rows Inserted un Business Component Logic.\r\n");
				base.Write(writer, "Sub 'Add Rows Inserted'\r\n");
				base.Write(writer, "\tIf &MainMode = TrnMode.Update\r\n");
				base.Write(writer, "\t\t&RowMode      = TrnMode.Insert\r\n");

				// if NewLinesPosition Configuration is First, Reset the first NewLotId
				if ( Helpers.GlobalWorkWithConfig.Config.Form("GridNewLinesPosition") == "First" ) {
					base.Write(writer, "\t\t");
					base.Write(writer, "&RowNewLotId  = &RowsLotInserted\r\n");
				}

				base.Write(writer, "\t\t");
				base.Write(writer, "&RowNewLotOrd = 1\r\n");
				base.Write(writer, "\t\tFor &RowNewId = ");
				base.Write(writer, OrderClauseFromInsert);
				base.Write(writer, " ");
				base.Write(writer, "To ");
				base.Write(writer, ToValueInsertingCode);
				base.Write(writer, " ");
				base.Write(writer, StepValueInsertingCode);
				base.Write(writer, "\r\n");

				// Control primary key to Insert
				foreach (Artech.Genexus.Common.Parts.TransactionAttribute tAttribute in parameters.Transaction.Structure.Root.PrimaryKey)
				{
					string varName = tAttribute.Name;
					if (tAttribute.Attribute.Type == Artech.Genexus.Common.eDBType.Boolean)
					{
						base.Write(writer, "\t\t\t");
						base.Write(writer, "&");
						base.Write(writer, varName);
						base.Write(writer, "ReadOnly = False\r\n");
					}
					else
					{
						base.Write(writer, "\t\t\t");
						base.Write(writer, "&");
						base.Write(writer, varName);
						base.Write(writer, "ReadOnly.SetEmpty()\r\n");
					}
				}

				// Nullify attributes
				foreach (System.Xml.XmlNode childNode in parameters.LayoutNode.SelectNodes("attributes/*"))
				{
					if (childNode.Name == "attribute")
					{
						System.Xml.XmlNode attribute = childNode;
						string varName = Helper.Global.NodeName(attribute);
						Artech.Genexus.Common.eDBType varType = Helper.Global.GXAttributeType(varName, Instance.Model);
						if (varType == Artech.Genexus.Common.eDBType.Boolean)
						{
							base.Write(writer, "\t\t\t");
							base.Write(writer, "&");
							base.Write(writer, varName);
							base.Write(writer, "Grid = False\r\n");
						}
						else
						{
							base.Write(writer, "\t\t\t");
							base.Write(writer, "&");
							base.Write(writer, varName);
							base.Write(writer, "Grid.SetEmpty()\r\n");
						}
					}
					else
					{
						System.Xml.XmlNode variable = childNode;
						string varName = Helper.Global.NodeName(variable);
						if (!Helper.Global.NodeName(variable).StartsWith("&")) { varName = "&" + varName; }
						Artech.Genexus.Common.eDBType varType = Helper.Global.VariableNodeDataType(variable, Instance.Model);
						if (varType == Artech.Genexus.Common.eDBType.Boolean)
						{
							base.Write(writer, "\t\t\t");
							base.Write(writer, varName);
							base.Write(writer, " ");
							base.Write(writer, "= False\r\n");
						}
						else
						{
							base.Write(writer, "\t\t\t");
							base.Write(writer, varName);
							base.Write(writer, ".SetEmpty()\r\n");
						}
					}
				}

				// With Last, &RowNewLotId is set per row and the lot order only advances for rows
				// of the latest lot; with First it advances on every row.
				if ( Helpers.GlobalWorkWithConfig.Config.Form("GridNewLinesPosition") == "Last" ) {
					base.Write(writer, "\t\t\t");
					base.Write(writer, "&RowNewLotId = &RowsLotInserted\r\n");
				}
				base.Write(writer, "\t\t\t");
				base.Write(writer, "Do 'Internal Grid Load'\r\n\t\t\tLoad\r\n");

				if ( Helpers.GlobalWorkWithConfig.Config.Form("GridNewLinesPosition") == "First" ) {
					base.Write(writer, "\t\t\t");
					base.Write(writer, "&RowNewLotOrd += 1\r\n");
				} else {
					base.Write(writer, "\t\t\t");
					base.Write(writer, "If &RowNewLotId = &RowsLotInserted\r\n\t\t\t\t&RowNewLotOrd += 1\r\n\t\t\tEndIf\r\n");
				}

				base.Write(writer, "\t\t");
				base.Write(writer, "EndFor\r\n\tEndIf\r\nEndSub\r\n");
			}

			// Sub 'Internal Grid Load'
			base.Write(writer, "\r\n");
			// 'Internal Grid Load' runs once per row before the Load decision: it counts the row,
			// decides &GridLoad, sets row actions and link blocks, and restores editable values
			// saved in &GridRows.
			base.Write(writer, "// Load command control to Active Page.\r\n");
			base.Write(writer, "Sub 'Internal Grid Load'\r\n");
			if ( ( parameters.NeedPaging || parameters.ShowPagingStatus ) && parameters.PagingProgrammingStyle == "PXTools" || parameters.HasGridRowNumber || parameters.HasGridSelection || parameters.TrnAsBC || parameters.BasedOnCollection) {
				base.Write(writer, "\t");
				base.Write(writer, "// Increment Rows counter.\r\n");
				// Business-component insert rows are not counted, so new lines do not shift the
				// page of existing rows.
				if ( parameters.TrnAsBC ) {
					base.Write(writer, "\t");
					base.Write(writer, "If &RowMode <> TrnMode.Insert\r\n\t\t&GridRowNumber += 1\r\n\tEndIf\r\n");
				} else {
					base.Write(writer, "\t");
					base.Write(writer, "&GridRowNumber += 1\r\n");
				}
			}
			// The If opened here, under NeedPaging and the PXTools style, is closed by the EndIf
			// written before the 'Check GridPages and Relations' call under the same test, so
			// everything between runs only for rows of the current page. For business-component
			// insert rows &GridLoad is always True.
			if ( parameters.NeedPaging && parameters.PagingProgrammingStyle == "PXTools" ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Load command validation in CurrentPage.\r\n");
				if ( parameters.TrnAsBC ) {
					base.Write(writer, "\t");
					base.Write(writer, "If &RowMode <> TrnMode.Insert\r\n\t\t&GridLoad = udp(PPEXE_CtScr01 ,&GridRowNumber ,&CurrentPage ,&PageRows )\r\n\tElse\r\n\t\t&GridLoad = Boolean.True\r\n\tEndIf\r\n");
				} else {
					base.Write(writer, "\t");
					base.Write(writer, "&GridLoad = udp(PPEXE_CtScr01 ,&GridRowNumber ,&CurrentPage ,&PageRows )\r\n");
				}
				base.Write(writer, "\t");
				base.Write(writer, "If &GridLoad = Boolean.True\r\n");
			} else {
				// Without PXTools paging a two-pane dialog starts each row with &GridLoad True;
				// the restore section may set it False for selected rows.
				if ( parameters.UseTwoPaneDialog ) {
					base.Write(writer, "\t");
					base.Write(writer, "&GridLoad = Boolean.True\r\n");
				}
			}
			/* Note: the If &GridLoad condition is here because Excel and HTML reports contain all records. The Grid Page condition is best to include since the conditionalized statement will be safely ignored if the Grid contains all records (and even more safe if in the future it doesn't contain all records). */
			if ( parameters.HasTextGridActions ) {
				base.Write(writer, "\t\t");
				base.Write(writer, "// Reset Text Grid Actions Combo Box.\r\n\t\t&Actions = nullvalue(&Actions)\r\n");
			}
			// When actions have conditions the combo is rebuilt per row: cleared, given an empty
			// item with the configured text, filled by the actions' Link code below, and disabled
			// when only that empty item remains (&Actions.Count = 1).
			if ( parameters.HasTextGridConditionActions ) {
				base.Write(writer, "\r\n\t\t");
				base.Write(writer, "// Create dinamicaly the Grid Actions Combo Box Values because exists Actions with Conditions.\r\n\t\t&Actions.Clear()\r\n\t\t&Actions.AddItem(\"\" ,\"");
				base.Write(writer, Helpers.GlobalWorkWithConfig.Config.Grid("EmptyActionItemText"));
				base.Write(writer, "\")\r\n");
			}

			// Add Prompts Data Load Code
			if ( parameters.TrnAsBC && parameters.CustomRender == "gxui.GridExtension" ) {
				string PromptLists = parameters.PromptLists.StartCode();
				if ( PromptLists != string.Empty ) {
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "// Prompts initialization.\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent( PromptLists , 2));
					base.Write(writer, "\r\n");
				}
			}

			// Add Action Conditional Status (Enable/Disable)
			ActionResetComment = true;
			foreach ( Helpers.GridAction oGridAction in parameters.Actions ) {
				string SetActionVariables = oGridAction.Link(parameters.HasTextGridConditionActions);
				// With gxui.GridExtension, an action with no link code falls back to its
				// enabled-image load code.
				if ( SetActionVariables == string.Empty && parameters.CustomRender == "gxui.GridExtension" ) SetActionVariables = oGridAction.LoadFromEnabledImage();
				if ( SetActionVariables != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n\t\t");
						base.Write(writer, "// Add Values depending on valid Condition Actions.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SetActionVariables, 2));
					base.Write(writer, "\r\n");
				}
			}

			/* CONFIRM CODE IMPLEMENTATION */
			if ( parameters.Actions.HasTextGridConfirmActions() ) {
				// The confirm script hooks onchange of the actions combo, each combo action adds
				// its confirm body, and the event is fired with the last four characters of the
				// internal name: for a 12-character name &StringLength is 9 and SubStr(name, 9, 4)
				// takes positions 9 to 12.
				base.Write(writer, "\r\n\t\t");
				base.Write(writer, "// Confirm On Actions InGrid.\r\n        &Script = \"document.getElementById('\" + &Actions.InternalName + \"').onchange = function() { var cmbActions = document.getElementById('\" + &Actions.InternalName + \"'); var confirmFlag = true; \"\r\n");
				foreach ( Helpers.GridAction oGridAction in parameters.Actions ) {
					if ( oGridAction.ControlType == Helpers.GridAction.ControlEnumType.Combo && oGridAction.ConfirmBody() != string.Empty ) {
						base.Write(writer, Helper.Global.Indent(oGridAction.ConfirmBody(), 2, 0));
						base.Write(writer, "\r\n");
					}
				}							
				base.Write(writer, "\t\t");
				base.Write(writer, "&StringLength = Len(&Actions.InternalName) - 3\r\n\t    &Script += \"if (confirmFlag) gx.evt.execEvt('EVACTIONS.CLICK.\" + SubStr(&Actions.InternalName,&StringLength ,4) + \"',cmbActions); else cmbActions.selectedIndex = 0; }\"\r\n\t    PPEXE_AddScript(&Script)\r\n");
			}
			if ( parameters.HasTextGridConditionActions ) {
				base.Write(writer, "\r\n\t\t");
				base.Write(writer, "// Disable or Enable the Action Combo Box depending on having Values.\r\n\t\tIf &Actions.Count = 1\r\n\t\t\t&Actions.Enabled = 0\r\n\t\tElse\r\n\t\t\t&Actions.Enabled = 1\r\n\t\tEndIf\r\n");
			}

			// Add Variables to Grid in case of Business Component Logic Transactions
			indentation = 2;
			// In business-component grids the attribute and variable links apply only in display
			// mode; the indentation goes from 2 to 3 inside that If.
			if ( parameters.TrnAsBC ) {
				indentation = indentation + 1;
				base.Write(writer, "\t\t");
				base.Write(writer, "If &MainMode = TrnMode.Display\r\n");
			}

			// Add Attributes and Variables depending on them.
			AttributesLink AttributesLink = new AttributesLink();
			// Attributes are linked by a new local AttributesLink block and variables by
			// m_AttributesLink; both get the same ViewLink, description attribute, indentation and
			// model and differ only in XPath.
			AttributesLink.SetProperty("IndentLevel", base.IndentLevel);
			AttributesLink.SetProperty("Node", parameters.LayoutNode);
			AttributesLink.SetProperty("XPath", "attributes/attribute");
			AttributesLink.SetProperty("ViewLink", ViewLink);
			AttributesLink.SetProperty("DescriptionAttribute", Subtype);
			AttributesLink.SetProperty("Indentation", indentation);
			AttributesLink.SetProperty("KBModel", Instance.Model);
			AttributesLink.SetProperty("ClickEvent", false);
			AttributesLink.SetProperty("TrnAsBC", parameters.TrnAsBC);
			AttributesLink.Render(Response, ref m_NewLinePending);

			// Add Variables and Variables depending on them.
			this.CompileAttributesLink();
			if ( this.m_AttributesLink != null ) {
				m_AttributesLink.SetProperty("IndentLevel", base.IndentLevel);
				m_AttributesLink.SetProperty("Node", parameters.LayoutNode);
				m_AttributesLink.SetProperty("XPath", "attributes/variable");
				m_AttributesLink.SetProperty("ViewLink", ViewLink);
				m_AttributesLink.SetProperty("DescriptionAttribute", Subtype);
				m_AttributesLink.SetProperty("Indentation", indentation);
				m_AttributesLink.SetProperty("KBModel", Instance.Model);
				m_AttributesLink.SetProperty("ClickEvent", false);
				m_AttributesLink.SetProperty("TrnAsBC", parameters.TrnAsBC);
				m_AttributesLink.Render(Response, ref m_NewLinePending);
			}

			if ( parameters.TrnAsBC ) {
				base.Write(writer, "\t\t");
				base.Write(writer, "EndIf\r\n");
			}

			// Prompts set Link on the first visible column only, with the parameter link list;
			// with conditionToReturn the link is set to an empty string when that condition fails.
			if ( parameters.Type == Helper.Global.ObjType.Prompt ) {
				foreach ( System.Xml.XmlNode VariableNode in parameters.LayoutNode.SelectNodes("attributes/*") ) {
					if ( Helper.Global.AttributeValue( VariableNode , "visible" ).ToLower() == "true" ) {
						string ViewParameter;
						string VariableName = (VariableNode.Name == "variable" && ! Helper.Global.NodeName(VariableNode).StartsWith("&") ? "&":"") + Helper.Global.NodeName(VariableNode);
						ViewParameter   = VariableName + ".Link = " + parameters.ParameterList.LinkParms( Instance.Model );
						string IfNotCondition = VariableName + ".Link = \"\"";
						int LinksIndentation    = 2;
						bool LinkCondition = false;
						// Sets If Condition associated with the Attribute/Variable in the Order Grid Report
						if ( Helper.Global.AttributeValue( parameters.MainNode , "conditionToReturn") != string.Empty ) {
							LinkCondition = true;
							LinksIndentation = LinksIndentation + 1;
							base.Write(writer, "\t\t");
							base.Write(writer, "If ");
							base.Write(writer, Helper.Global.AttributeValue( parameters.MainNode , "conditionToReturn" ));
							base.Write(writer, "\r\n");
						}
						base.Write(writer, Helper.Global.Indent( ViewParameter , LinksIndentation , 0 ));
						base.Write(writer, "\r\n");
						if ( LinkCondition ) {
							// Sets Else Condition to Return NULL value to Links.
							base.Write(writer, "\t\t");
							base.Write(writer, "Else\r\n");
							base.Write(writer, Helper.Global.Indent( IfNotCondition , LinksIndentation , 0 ));
							base.Write(writer, "\r\n\t\t");
							base.Write(writer, "EndIf\r\n");
						}
						break;//Added because even in the Link=[?] variables Link assignment was performed.
					}
				}
			}

			// Add Variables Links with Codes.
			if ( parameters.HasCustomVariables ) {
				// Variables at any depth under attributes that have a loadCode get that code
				// written as is, indented two levels.
				foreach ( System.Xml.XmlNode VariableNode in parameters.LayoutNode.SelectNodes("attributes//variable") ) {
					if ( Helper.Global.AttributeValue( VariableNode , "loadCode" ) != string.Empty ) {
						base.Write(writer, "\r\n\t\t");
						base.Write(writer, "// Load code for variable '");
						base.Write(writer, Helper.Global.NodeName(VariableNode));
						base.Write(writer, "'\r\n");
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(Helper.Global.AttributeValue( VariableNode , "loadCode" ) , 2));
						base.Write(writer, "\r\n");
					}
				}
			}

			// Load PgmParmsLinks from Load Form Code. This is a null operation, if there aren't Links in Load Form Code nor a user defined LoadForm Code.
			if (
				Helper.Global.AttributeValue( parameters.MainNode , "loadFormCode" ) != string.Empty ||
				parameters.CodesData.HasCodeData("LoadForm")
			) {
				// The main node's loadFormCode and the user's LoadForm code are joined with a line
				// break only when both exist, e.g. A and B give A, a line break, then B.
				base.Write(writer, "\t\t");
				base.Write(writer, "// Load Form Code.\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(
											Helper.Global.AttributeValue( parameters.MainNode , "loadFormCode") +
											( Helper.Global.AttributeValue( parameters.MainNode , "loadFormCode" ) != string.Empty && parameters.CodesData.HasCodeData("LoadForm") ? "\r\n" : "" ) +
											parameters.CodesData.GetCodeData("LoadForm"),
											2
										));
				base.Write(writer, "\r\n");
			}

			// Write restore variables values for update mode in the grid.
			if ( parameters.ForceGridLoad || parameters.TrnAsBC || parameters.UseTwoPaneDialog ) {
				// Restores saved row values into the editable controls. The For over &GridRows
				// finds the saved row matching the current one (key ReadOnly copies and NewId for
				// business components, else visible editable variables marked gridLoadControl) and
				// restores its values. Indentation rises by one for each If or For opened and
				// drops back when it closes.
				indentation = 2;

				// Sets something to force Grid Control Load Event.
				if ( Helper.Global.AttributeValue( parameters.MainNode , "forceGridLoad" ).ToLower() == "false" && parameters.TrnAsBC) {
					// This Update-mode If, opened when forceGridLoad is "false", and the one
					// opened before the row-error check when it is "true", are both closed by the
					// EndIf written after EndCase.
					base.Write(writer, "\t\t");
					base.Write(writer, "If &MainMode = TrnMode.Update\r\n");
					indentation = indentation + 1;
				}

				if ( parameters.HasMultiRowActionsWithSelectionRows && parameters.InitializeSelectedVariable) {
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Initialize Selected CheckBox.", indentation));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&Selected = Boolean.False", indentation));
					base.Write(writer, "\r\n");
				}
				base.Write(writer, "\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Restore Grid Editable Variables.", indentation));
				base.Write(writer, "\r\n");
				if ( parameters.TrnAsBC ) {
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&RowErrorMessage.SetEmpty()", indentation));
					base.Write(writer, "\r\n");
				}
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("For &GridRow in &GridRows", indentation));
				base.Write(writer, "\r\n");
				indentation = indentation + 1;

				string WhereConditions = "";
				if ( parameters.TrnAsBC ) {
					foreach (Artech.Genexus.Common.Parts.TransactionAttribute tAttribute in parameters.Transaction.Structure.Root.PrimaryKey)
					{
						string columnName = tAttribute.Name + "ReadOnly";
						// Conditions are joined with .AND. and a line break, only the first
						// unindented. With key CustId it gives &GridRow.CustIdReadOnly =
						// &CustIdReadOnly .AND. and then &GridRow.NewId = &RowNewId on the next
						// line.
						WhereConditions = WhereConditions + (WhereConditions == string.Empty ? "" : " .AND. \r\n") + PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(string.Format("&GridRow.{0} = {1}", columnName, "&" + columnName), WhereConditions == string.Empty ? 0 : indentation + 1);
					}
					WhereConditions = WhereConditions + " .AND. \r\n" + PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&GridRow.NewId = &RowNewId", indentation + 1);
				} else {
					foreach ( System.Xml.XmlNode MainAttributeNode in parameters.LayoutNode.SelectNodes("attributes/*[name()!='variableReference']") ) {
						if (
							(
								( MainAttributeNode.Name == "variable" && Helper.Global.AttributeValue( MainAttributeNode , "visible" ).ToLower() == "true" && Helper.Global.AttributeValue( MainAttributeNode , "readOnly" ).ToLower() == "false" ) &&
								Helper.Global.AttributeValue( MainAttributeNode , "gridLoadControl" ).ToLower() == "true"
							)
						) {
							string ColumnName;
							if ( MainAttributeNode.Name == "attribute" ) ColumnName = Helper.Global.NodeName(MainAttributeNode);
							else ColumnName = Helper.Global.NodeName(MainAttributeNode).Substring(1);
							WhereConditions = WhereConditions + (WhereConditions == string.Empty ? "" : " .AND. \r\n") + PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(string.Format("&GridRow.{0} = {1}", ColumnName, Helper.Global.NodeName(MainAttributeNode)), WhereConditions == string.Empty ? 0 : indentation + 1);
						}
					}
				}

				if ( WhereConditions != string.Empty ) {
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Will Restore with the Collection element that match each non editable Column Saved with the actual Values.", indentation));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("If " + WhereConditions, indentation));
					base.Write(writer, "\r\n");
					indentation = indentation + 1;
				}

				// Restore Multirow Selection Variable.
				if ( parameters.HasMultiRowActionsWithSelectionRows ) {
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Restore Multirow Selected Variable.", indentation));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&Selected = &GridRow.Selected", indentation));
					base.Write(writer, "\r\n");
				}

				// In a two-pane dialog a saved row that is selected is not shown in Grid1
				// (&GridLoad False); only unselected rows restore their values.
				if ( parameters.UseTwoPaneDialog ) {
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("If &Selected = Boolean.True", indentation));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&GridLoad = Boolean.False", indentation + 1));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("Else", indentation));
					base.Write(writer, "\r\n");
					indentation = indentation + 1;
				}

				// Gets Values from the Collection depending on Value in the Attributes.
				ActionResetComment = true;
				// Every visible editable variable is restored from the saved row, e.g. &Qty =
				// &GridRow.Qty.
				foreach ( System.Xml.XmlNode MainAttributeNode in parameters.LayoutNode.SelectSingleNode("attributes").ChildNodes ) {
					if ( MainAttributeNode.Name == "variable" && Helper.Global.AttributeValue( MainAttributeNode , "visible" ).ToLower() == "true" && Helper.Global.AttributeValue( MainAttributeNode , "readOnly" ).ToLower() == "false" ) {
						if ( ActionResetComment ) {
							base.Write(writer, "\r\n");
							base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Restore all Editable Columns.", indentation));
							base.Write(writer, "\r\n");
							ActionResetComment = false;
						}
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(Helper.Global.NodeName(MainAttributeNode) + " = &GridRow." + Helper.Global.NodeName(MainAttributeNode).Substring(1) ,indentation));
						base.Write(writer, "\r\n");
					}
				}
				if ( parameters.UseTwoPaneDialog ) {
					indentation = indentation - 1;
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("EndIf", indentation));
					base.Write(writer, "\r\n");
				}

				if ( parameters.TrnAsBC ) {
					if ( Helper.Global.AttributeValue( parameters.MainNode , "forceGridLoad" ).ToLower() == "true" ) {
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("If &MainMode = TrnMode.Update", indentation));
						base.Write(writer, "\r\n");
						indentation = indentation +1;
					}

					// Insert special control for Attributes that are Booleans to Fill as Editable Variables into the Grid from the Load Event
					ActionResetComment = true;
					// Business components also restore editable attributes shown as &<Name>Grid,
					// and the row's mode, lot id, lot order and error message.
					foreach ( System.Xml.XmlNode MainAttributeNode in parameters.LayoutNode.SelectNodes("attributes/attribute") ) {
						if ( Helper.Global.AttributeValue( MainAttributeNode , "readOnly" ).ToLower() == "false" ) {
							string ColumnName = Helper.Global.NodeName(MainAttributeNode);
							if ( ActionResetComment ) {
								base.Write(writer, "\r\n");
								base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("// Restore Attribute As Variables in Business Component Logic.", indentation));
								base.Write(writer, "\r\n");
								ActionResetComment = false;
							}
							base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&"+ColumnName+"Grid = &GridRow."+ColumnName, indentation));
							base.Write(writer, "\r\n");
						}
					}

					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&RowMode         = &GridRow.Mode", indentation));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&RowNewLotId     = &GridRow.NewLotId", indentation));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&RowNewLotOrd    = &GridRow.NewLotOrd", indentation));
					base.Write(writer, "\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("&RowErrorMessage = &GridRow.ErrorMessage", indentation));
					base.Write(writer, "\r\n");

					if ( Helper.Global.AttributeValue( parameters.MainNode , "forceGridLoad" ).ToLower() == "true" ) {
						indentation = indentation -1;
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("EndIf", indentation));
						base.Write(writer, "\r\n");
					}
				}

				// Exit leaves the For once the matching row is restored, so only the first match
				// is used.
				base.Write(writer, "\r\n");
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("Exit", indentation));
				base.Write(writer, "\r\n");

				if ( WhereConditions != string.Empty ) {
					indentation = indentation - 1;
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("EndIf", indentation));
					base.Write(writer, "\r\n");
				}

				indentation = indentation - 1;
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("EndFor", indentation));
				base.Write(writer, "\r\n");

				if ( parameters.TrnAsBC ) {
					if ( Helper.Global.AttributeValue( parameters.MainNode , "forceGridLoad" ).ToLower() == "true" ) {
						base.Write(writer, "\t\t");
						base.Write(writer, "If &MainMode = TrnMode.Update\r\n");
					}
					base.Write(writer, "\t\t\t");
					base.Write(writer, "If not &RowErrorMessage.IsEmpty()\r\n");
					if ( parameters.CustomRender != "gxui.GridExtension" ) {
						base.Write(writer, "\t\t\t\t");
						base.Write(writer, "&RowAlert.Visible     = Boolean.True\r\n");
					}
					base.Write(writer, "\t\t\t\t");
					// Single quotes are turned into &#39; so the error text cannot end the quoted
					// tooltip attribute in the rendered HTML.
					base.Write(writer, "&RowAlert.Tooltiptext = &RowErrorMessage.Replace(\"'\",\"&#39;\")\r\n\t\t\t\t&RowAlert.FromImage(!\"");
					// The alert image switches between the configured GridAlert and
					// GridAlertDisabled images depending on whether the row has an error message.
					base.Write(writer, Helpers.GlobalWorkWithConfig.Config.Image("GridAlert"));
					base.Write(writer, "\")\r\n\t\t\tElse\r\n\t\t\t\t&RowAlert.Tooltiptext = \"\"\r\n\t\t\t\t&RowAlert.FromImage(!\"");
					base.Write(writer, Helpers.GlobalWorkWithConfig.Config.Image("GridAlertDisabled"));
					base.Write(writer, "\")\r\n\t\t\tEndIf\r\n\t\t\tDo Case\r\n\t\t\t\tCase &RowMode = TrnMode.Delete\r\n");

					// Deleted rows disable every column and prefix its class with Deleted.
					foreach ( System.Xml.XmlNode MainAttributeNode in parameters.LayoutNode.SelectNodes("attributes/attribute") ) {
						string ColumnName = Helper.Global.NodeName(MainAttributeNode);
						base.Write(writer, "\t\t\t\t\t");
						base.Write(writer, "&");
						base.Write(writer, ColumnName);
						base.Write(writer, "Grid.Enabled = Boolean.False\r\n\t\t\t\t\t&");
						base.Write(writer, ColumnName);
						base.Write(writer, "Grid.Class   = 'Deleted");
						base.Write(writer, Helper.Global.AttributeClass(MainAttributeNode, Helper.GlobalConfigGeneral.Config.Theme("GridAttribute")));
						base.Write(writer, "'\r\n");
					}
					base.Write(writer, "\t\t\t\t");
					base.Write(writer, "Case &RowMode = TrnMode.Update\r\n");

					foreach ( System.Xml.XmlNode MainAttributeNode in parameters.LayoutNode.SelectNodes("attributes/attribute") ) {
						string ColumnName = Helper.Global.NodeName(MainAttributeNode);
						// In Update rows a column is enabled by &lUpdate unless Update mode is
						// off, the column is read-only or it is a primary key attribute; in those
						// cases it is written as Boolean.False.
						string Enabled = "&lUpdate";
						if ( ! parameters.Modes.IsModeEnabled("Update") ) Enabled = "Boolean.False";
						else if ( Helper.Global.AttributeValue( MainAttributeNode , "readOnly" ).ToLower() == "true" ) Enabled = "Boolean.False";
						else {
							foreach (Artech.Genexus.Common.Parts.TransactionAttribute tAttribute in parameters.Transaction.Structure.Root.PrimaryKey)
							{
								if (ColumnName == tAttribute.Name)
								{
									Enabled = "Boolean.False";
									break;
								}
							}
						}

						base.Write(writer, "\t\t\t\t\t");
						base.Write(writer, "&");
						base.Write(writer, ColumnName);
						base.Write(writer, "Grid.Enabled = ");
						base.Write(writer, Enabled);
						base.Write(writer, "\r\n\t\t\t\t\t");
						base.Write(writer, "&");
						base.Write(writer, ColumnName);
						base.Write(writer, "Grid.Class   = '");
						base.Write(writer, Helper.Global.AttributeClass(MainAttributeNode, Helper.GlobalConfigGeneral.Config.Theme("GridAttribute")));
						base.Write(writer, "'\r\n");
					}
					base.Write(writer, "\t\t\t\t");
					base.Write(writer, "Case &RowMode = TrnMode.Insert\r\n");

					foreach ( System.Xml.XmlNode MainAttributeNode in parameters.LayoutNode.SelectNodes("attributes/attribute") ) {
						string ColumnName = Helper.Global.NodeName(MainAttributeNode);
						// Insert rows enable every column that is not read-only, keys included.
						string Enabled = Helper.Global.AttributeValue( MainAttributeNode , "readOnly" ).ToLower() == "true" ? "False" : "True";

						base.Write(writer, "\t\t\t\t\t");
						base.Write(writer, "&");
						base.Write(writer, ColumnName);
						base.Write(writer, "Grid.Enabled = Boolean.");
						base.Write(writer, Enabled);
						base.Write(writer, "\r\n\t\t\t\t\t");
						base.Write(writer, "&");
						base.Write(writer, ColumnName);
						base.Write(writer, "Grid.Class   = '");
						base.Write(writer, Helper.Global.AttributeClass(MainAttributeNode, Helper.GlobalConfigGeneral.Config.Theme("GridAttribute")));
						base.Write(writer, "'\r\n");
					}
					base.Write(writer, "\t\t\t");
					base.Write(writer, "EndCase\r\n\t\tEndIf\r\n");
				}

				// Add Load Code (HTML Load Code for the Grid and/or Controls Classes)
				if ( ( Helper.Global.AttributeValue( parameters.MainNode , "forceGridLoad" ).ToLower() == "true" || parameters.TrnAsBC ) && parameters.CodesData.HasCodeData("LoadGridCode") ) {
					// User LoadGridCode runs after the restore only when forceGridLoad is "true"
					// or the grid is a business component.
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "// Execute Personalized Code After Restore Variables.\r\n");
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(parameters.CodesData.GetCodeData("LoadGridCode"), 2));
					base.Write(writer, "\r\n");
				}

			}

			if ( parameters.NeedPaging && parameters.PagingProgrammingStyle == "PXTools" ) {
				base.Write(writer, "\t");
				base.Write(writer, "EndIf\r\n");
			}

			// Add the Call to Check GridRows and Relations, to Control the GridPages change due to Relations Changes.
			if ( useExtendedPaginationFunction && ( parameters.NeedPaging || parameters.ShowPagingStatus ) && ( parameters.PagingProgrammingStyle == "PXTools" ) ) {
				base.Write(writer, "\r\n\t");
				base.Write(writer, "// Check Total &GridPages in each iteration because has Base Table.\r\n\tDo 'Check GridPages and Relations'\r\n");
			}
			base.Write(writer, "EndSub\r\n");

			// Code Subroutine "Check GridPages and Relations to Control the GridPages change due to Relations Changes."
			if ( parameters.NeedPaging || parameters.ShowPagingStatus ) {
				base.Write(writer, "\r\n");
				base.Write(writer, "// Set GridPages Variable and Dinamic Controls Dependants.\r\n");
				// Written whenever paging or the paging status is on, matching every call above.
				// User LoadGridPages code replaces the computation; otherwise PXTools computes the
				// pages from the row count and page size, and the GeneXus style copies
				// Grid1.PageCount, using 0 when it is negative.
				base.Write(writer, "Sub 'Check GridPages and Relations'\r\n");
				if ( parameters.CodesData.HasCodeData("LoadGridPages") ) {
					base.Write(writer, parameters.CodesData.GetCodeData("LoadGridPages"));
					base.Write(writer, "\r\n");
				} else {
					if ( parameters.PagingProgrammingStyle == "PXTools" ) {
						base.Write(writer, "\t");
						base.Write(writer, "&GridPages = udp(PPEXE_DeScr02 ,&GridRowNumber ,&PageRows )\r\n");
					} else {
						base.Write(writer, "\t");
						base.Write(writer, "If ");
						base.Write(writer, "Grid1");
						base.Write(writer, ".PageCount >= 0\r\n\t\t&GridPages = ");
						base.Write(writer, "Grid1");
						base.Write(writer, ".PageCount\r\n\tElse\r\n\t\t&GridPages = 0\r\n\tEndIf\r\n");
					}
				}
				if ( parameters.DynamicPagingButtons ) {
					base.Write(writer, "\r\n\t");
					base.Write(writer, "// Execute control to Enable or Disable Paging Buttons.\r\n\tDo 'EnableDisablePagingButtons'\r\n");
				}
				if ( parameters.ShowPagingStatus ) {
					base.Write(writer, "\t");
					base.Write(writer, "\r\n\t");
					base.Write(writer, "// Set Pages Status TextBlock.\r\n\ttxtGridPages.Caption = &GridPages.ToString()\r\n");
				}
				base.Write(writer, "EndSub\r\n");
			}

			// if Dynamic Paging Buttons are Activated
			if ( parameters.DynamicPagingButtons ) {
				base.Write(writer, "\r\n");
				// Each paging button with a defined condition gets an If: not first page means
				// &CurrentPage > 1, not last page compares with &GridPages or Grid1.PageCount by
				// style, any other condition is always true. Enabled buttons get their image and
				// caption as tooltip, disabled ones the disabled image and an empty tooltip; empty
				// image names skip the Bitmap line.
				base.Write(writer, "Sub 'EnableDisablePagingButtons'\r\n\t// Only enable the paging buttons appropriate for the current page.\r\n");
				foreach ( PuntoExe.Patterns.PXTools.Helper.PagingButton actionButton in parameters.PagingButtons ) {
					if ( actionButton.EnabledCondition != PuntoExe.Patterns.PXTools.Helper.PagingButton.PagingButtonCondition.Undefined ) {
						switch ( actionButton.EnabledCondition ) {
							case Helper.PagingButton.PagingButtonCondition.IfNotFirstPage:
								base.Write(writer, "\r\n\t");
								base.Write(writer, "If &CurrentPage > 1\r\n");
								break;
							case Helper.PagingButton.PagingButtonCondition.IfNotLastPage:
								base.Write(writer, "\r\n\t");
								base.Write(writer, "If &CurrentPage < ");
								base.Write(writer, parameters.PagingProgrammingStyle == "PXTools" ? "&GridPages" : "Grid1.PageCount" );
								base.Write(writer, "\r\n");
								break;
							default:
								base.Write(writer, "\r\n\t");
								base.Write(writer, "If Boolean.True\r\n");
								break;
						}
						base.Write(writer, "        ");
						base.Write(writer, actionButton.Name);
						base.Write(writer, ".Enabled = Boolean.True\r\n");
						if ( actionButton.Image != "" ) {
							base.Write(writer, "        ");
							base.Write(writer, actionButton.Name);
							base.Write(writer, ".Bitmap = LoadBitmap(!\"");
							base.Write(writer, actionButton.Image);
							base.Write(writer, "\")\r\n");
						}
						base.Write(writer, "        ");
						base.Write(writer, actionButton.Name);
						base.Write(writer, ".TooltipText = \"");
						base.Write(writer, actionButton.Caption);
						base.Write(writer, "\"\r\n    Else\r\n        ");
						base.Write(writer, actionButton.Name);
						base.Write(writer, ".Enabled = Boolean.False\r\n");
						if ( actionButton.DisabledImage != "" ) {
							base.Write(writer, "        ");
							base.Write(writer, actionButton.Name);
							base.Write(writer, ".Bitmap = LoadBitmap(!\"");
							base.Write(writer, actionButton.DisabledImage);
							base.Write(writer, "\")\r\n");
						}
						base.Write(writer, "        ");
						base.Write(writer, actionButton.Name);
						base.Write(writer, ".TooltipText = \"\"\r\n    EndIf\r\n");
					}
				}
				base.Write(writer, "EndSub\r\n");
			}
			
			
			// Grid2.Load shows the selected saved rows: each selected &GridRow is copied into
			// <name>Selected variables, e.g. attribute Price gives &PriceSelected =
			// &GridRow.Price, and loaded, with &GridRowNumberSelected counting them when row
			// numbers are shown.
			if ( parameters.UseTwoPaneDialog ) {
				base.Write(writer, "\r\n");
				base.Write(writer, "Event ");
				base.Write(writer, "Grid2");
				base.Write(writer, ".Load\r\n");

				if ( parameters.HasGridRowNumber ) {
					base.Write(writer, "\t");
					base.Write(writer, "&GridRowNumberSelected = 0\r\n");
				}

				base.Write(writer, "\t");
				base.Write(writer, "For &GridRow in &GridRows\r\n\t\tIf &GridRow.Selected = Boolean.True\r\n");
				if ( parameters.HasGridRowNumber ) {
					base.Write(writer, "\t\t\t");
					base.Write(writer, "&GridRowNumberSelected += 1\r\n");
				}

				foreach ( System.Xml.XmlNode DynamicVariableNode in parameters.LayoutNode.SelectSingleNode("attributes").ChildNodes ) {
					string VariableName = "";
					string LoadVariableName = "";
					if ( DynamicVariableNode.Name == "attribute" ) {
						VariableName = Helper.Global.NodeName(DynamicVariableNode);
						LoadVariableName = "&" + Helper.Global.NodeName(DynamicVariableNode) + "Selected";
					}
					else {
						VariableName = Helper.Global.NodeName(DynamicVariableNode).Substring(1);
						LoadVariableName = Helper.Global.NodeName(DynamicVariableNode) + "Selected";
					}
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent( string.Format("{0} = &GridRow.{1}" , LoadVariableName , VariableName ) , 3));
					base.Write(writer, "\r\n");
				}

				base.Write(writer, "\t\t\t");
				base.Write(writer, "Load\r\n\t\tEndIf\r\n\tEndFor\t\r\nEndEvent\r\n");
			}

			// Grid1.OnLineActivate is written when there is user code for it or a row-selected
			// control, which gets &RowSelected = True first.
			if ( parameters.CodesData.HasCodeData("OnLineActivate") || parameters.HasRowSelectedControl ) {
				base.Write(writer, "Event ");
				base.Write(writer, "Grid1");
				base.Write(writer, ".OnLineActivate\r\n");

				if ( parameters.HasRowSelectedControl ) {
					base.Write(writer, "\t");
					base.Write(writer, "&RowSelected = True\r\n\t\r\n");
				}

				if ( parameters.CodesData.HasCodeData("OnLineActivate") ) {
					base.Write(writer, "\t");
					base.Write(writer, "// OnLineActivate Code\r\n");
					base.Write(writer, parameters.CodesData.GetCodeData("OnLineActivate"));
					base.Write(writer, "\r\n");
				}

				base.Write(writer, "EndEvent\r\n");
			}


			// Add Event Code for Action Combo Box in Grid
			if ( parameters.HasTextGridActions ) {
				base.Write(writer, "\r\n");
				// The combo action event dispatches on the selected text: each combo action adds a
				// Case comparing &Actions with its name and running its subroutine.
				base.Write(writer, "// Text Grid Actions Event.\r\nEvent &Actions.Click\r\n\t// Depending on the Combo Selection will execute the corresponding action.\r\n\tDo Case\r\n");
				foreach ( Helpers.GridAction oGridAction in parameters.Actions ) {
					if ( oGridAction.ControlType == Helpers.GridAction.ControlEnumType.Combo ) {
						base.Write(writer, "\t   ");
						base.Write(writer, "Case &Actions = \"");
						base.Write(writer, oGridAction.Name);
						base.Write(writer, "\"\r\n\t        Do '");
						base.Write(writer, oGridAction.SubrutineName);
						base.Write(writer, "'\r\n");
					}
				}
				base.Write(writer, "\t");
				base.Write(writer, "EndCase\r\nEndEvent\r\n");
			}

			// Add Events for Action in Grid
			ActionResetComment = true;
			// Each action group writes its events under its own heading, reset before the group;
			// the selection, force-load and grid-state flags are passed to each generator.
			foreach ( Helpers.GridAction oGridAction in parameters.Actions ) {
				string GridNodeEvent = oGridAction.GridEvent();
				if ( GridNodeEvent != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n");
						base.Write(writer, "// Grid Action Events.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, GridNodeEvent);
					base.Write(writer, "\r\n");
				}
			}

			// Add Events for Generic Action in Events Tab
			// Control Variables and Controls properties of Normal Action Buttons.
			ActionResetComment = true;
			foreach ( Helpers.ActionButton oNormalButton in parameters.TopActionButtons ) {
				string GridButtonWithSubroutine = oNormalButton.ButtonEvent( parameters.HasMultiRowActionsWithSelectionRows , true , parameters.HasGridSelection , parameters.ForceGridLoad , parameters.NeedGridState );
				if ( GridButtonWithSubroutine != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n");
						base.Write(writer, "// Normal Buttons Events.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, GridButtonWithSubroutine);
					base.Write(writer, "\r\n");
				}
			}

			// Control Variables and Controls properties of Special Action Buttons (Next, Prev and Cancel).
			ActionResetComment = true;
			foreach ( Helpers.ActionButton oSpecialButton in parameters.BottomActionButtons ) {
				// Bottom and fixed buttons pass false for multi-row selection and BackLinkEnabled
				// in second place, where top buttons pass the multi-row flag and true.
				string GridButtonWithSubroutine = oSpecialButton.ButtonEvent(false, parameters.BackLinkEnabled , parameters.HasGridSelection , parameters.ForceGridLoad , parameters.NeedGridState );
				if ( GridButtonWithSubroutine != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n");
						base.Write(writer, "// Special Buttons Events.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, GridButtonWithSubroutine);
					base.Write(writer, "\r\n");
				}
			}

			// Control Variables and Controls properties of Fixed Action Buttons.
			ActionResetComment = true;
			foreach ( Helpers.ActionButton oFixedButton in parameters.FixedActionButtons ) {
				string GridButtonWithSubroutine = oFixedButton.ButtonEvent(false, parameters.BackLinkEnabled , parameters.HasGridSelection , parameters.ForceGridLoad , parameters.NeedGridState );
				if ( GridButtonWithSubroutine != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n");
						base.Write(writer, "// Fixed Buttons Events.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, GridButtonWithSubroutine);
					base.Write(writer, "\r\n");
				}
			}

			// CONTROL OF TRNMODES ACTIONS EVENTS 
			ActionResetComment = true;
			if ( parameters.Modes.HasTrnModesImageActions() ) {
				foreach ( Helpers.ImageAction oModeAction in parameters.Modes.TrnModesToImageActions() ) {
					string ImageActionEvent = oModeAction.ImageEvent(false, parameters.HasGridSelection , parameters.ForceGridLoad , parameters.NeedGridState );
					if ( ImageActionEvent != string.Empty ) {
						if ( ActionResetComment ) {
							base.Write(writer, "\r\n");
							base.Write(writer, "// TrnModes Actions Event.\r\n");
							ActionResetComment = false;
						}
						base.Write(writer, ImageActionEvent);
						base.Write(writer, "\r\n");
					}
				}
			}

			// Control Events for Enable Image Actions.
			ActionResetComment = true;
			foreach ( Helpers.ImageAction oImageAction in parameters.ImageActions ) {
				string ImageActionEvent = oImageAction.ImageEvent(parameters.HasMultiRowActionsWithSelectionRows , parameters.HasGridSelection , parameters.ForceGridLoad , parameters.NeedGridState );
				if ( ImageActionEvent != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n");
						base.Write(writer, "// Image Actions Events.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, ImageActionEvent);
					base.Write(writer, "\r\n");
				}
			}

			// Control Events for Fixed Enable Image Actions.
			ActionResetComment = true;
			foreach ( Helpers.ImageAction oFixedImageAction in parameters.FixedImageActions ) {
				string ImageActionEvent = oFixedImageAction.ImageEvent(parameters.HasMultiRowActionsWithSelectionRows , parameters.HasGridSelection , parameters.ForceGridLoad , parameters.NeedGridState );
				if ( ImageActionEvent != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n");
						base.Write(writer, "// Fixed Image Actions Events.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, ImageActionEvent);
					base.Write(writer, "\r\n");
				}
			}

			// Control Events for Generic Actions.
			ActionResetComment = true;
			foreach ( Helpers.ActionEvent oUserEvent in parameters.AllActionEvents ) {
				string UserEventCode = oUserEvent.Subroutine(parameters.HasMultiRowActionsWithSelectionRows , true , parameters.HasGridSelection , parameters.ForceGridLoad , parameters.NeedGridState );

				if ( UserEventCode != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n");
						base.Write(writer, "// Action Events.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, UserEventCode);
					base.Write(writer, "\r\n");
				}
			}

			// Control Events for Combos Actions.
			ActionResetComment = true;
			foreach ( Helpers.ComboActions oComboAction in parameters.CombosActions ) {
				string ComboCode = oComboAction.Event( parameters.HasMultiRowActionsWithSelectionRows , true , parameters.HasGridSelection , parameters.ForceGridLoad , parameters.NeedGridState );

				if ( ComboCode != string.Empty ) {
					if ( ActionResetComment ) {
						base.Write(writer, "\r\n");
						base.Write(writer, "// Combo Actions Events.\r\n");
						ActionResetComment = false;
					}
					base.Write(writer, ComboCode);
					base.Write(writer, "\r\n");
				}
			}

			// Set return variables.
			if ( parameters.Type == Helper.Global.ObjType.Prompt ) {
				base.Write(writer, "\r\n");
				// Prompt Enter copies each Output or Update parameter that is not a variable into
				// its prefixed variable with {1}{0} = {0}: with prefix &P and parameter CustId it
				// writes &PCustId = CustId, then Return.
				base.Write(writer, "// Sets return variables.\r\nEvent Enter\r\n");
				foreach ( System.Xml.XmlNode ParametersNode in parameters.MainNode.SelectNodes("inOutParameters/inOutParameter") ) {
					Helper.ParameterType parameterType = Helper.Global.ParseParameterType(Helper.Global.AttributeValue( ParametersNode , "type"));
					bool parameterReturn = (parameterType == Helper.ParameterType.Output || parameterType == Helper.ParameterType.Update) && ! Helper.Global.NodeName(ParametersNode).StartsWith("&");
					if ( parameterReturn ) {
						base.Write(writer, "    ");
						base.Write(writer, string.Format("{1}{0} = {0}",
							Helper.Global.NodeName(ParametersNode),
							parameters.ParmPrefix
						));
						base.Write(writer, "\r\n");
					}
				}
				base.Write(writer, "\t");
				base.Write(writer, "Return\r\nEndEvent\r\n");
			}

			// Add Events for Paging Buttons.
			if ( parameters.NeedPaging && ( parameters.UsePagingButtons == "Template Elements" || ( parameters.UsePagingButtons == "Embedded in Grid Control" && parameters.CustomRender == "gxui.GridExtension" ) ) ) {
				base.Write(writer, "\r\n");
				// Paging events are written for template-element buttons, or for embedded buttons
				// under gxui.GridExtension. Each button changes the current page, saves the grid
				// state when needed and, in business-component grids, acts only in display mode.
				base.Write(writer, "// Paging Buttons Events.\r\n");
				foreach ( PuntoExe.Patterns.PXTools.Helper.PagingButton actionButton in parameters.PagingButtons ) {
					indentation = 1;
					if ( parameters.TrnAsBC ) ++indentation;

					base.Write(writer, "\r\n");
					base.Write(writer, "Event ");
					base.Write(writer, actionButton.EventName);
					base.Write(writer, "\r\n");

					if ( parameters.TrnAsBC ) {
						base.Write(writer, "\t");
						base.Write(writer, "If &MainMode = TrnMode.Display\r\n");
					}

					if ( parameters.NeedPaging ) {
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(actionButton.CurrentPageChange(), indentation));
						base.Write(writer, "\r\n");
					}
					if ( parameters.NeedGridState && parameters.NeedPaging ) {
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("Do 'SaveGridState'", indentation));
						base.Write(writer, "\r\n");
					}

					if ( parameters.TrnAsBC ) {
						base.Write(writer, "\t");
						base.Write(writer, "EndIf\r\n");
					}

					base.Write(writer, "EndEvent\r\n");
				}

				// Add Event for Page Rows Change.
				if ( parameters.AllowPageRowsChange ) {
					base.Write(writer, "\r\n");
					// Changing rows per page goes back to page 1, plus FirstPage for the GeneXus
					// style.
					base.Write(writer, "// Change Rows Event.\r\nEvent ");
					base.Write(writer, parameters.PagingPageRows.Name);
					base.Write(writer, ".Click\r\n\t&CurrentPage = 1\r\n");
					if ( parameters.PagingProgrammingStyle == "GeneXus" ) {
						base.Write(writer, "\t");
						base.Write(writer, parameters.GridName);
						base.Write(writer, ".FirstPage()\r\n");
					}
					if ( parameters.NeedGridState && parameters.NeedPaging) {
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("Do 'SaveGridState'", 1));
						base.Write(writer, "\r\n");
					}
					base.Write(writer, "EndEvent\r\n");
				}

				// Add Event Code for Page Jump Change.
				if ( parameters.AllowPageJump ) {
					base.Write(writer, "\r\n");
					base.Write(writer, "// Page Jump Event.\r\nEvent ");
					base.Write(writer, parameters.PagingPageJump.Name);
					// A jump beyond the last page is clamped: asking for page 9 of 4 gives
					// &CurrentPage = 4.
					base.Write(writer, ".Click\r\n\tIf &GridPageJump > &GridPages\r\n\t\t&GridPageJump = &GridPages\r\n\tEndIf\r\n\t&CurrentPage = &GridPageJump\r\n");
					if ( parameters.PagingProgrammingStyle == "GeneXus" ) {
						base.Write(writer, "\t");
						base.Write(writer, parameters.GridName);
						base.Write(writer, ".GotoPage(&CurrentPage)\r\n");
					}
					if ( parameters.NeedGridState && parameters.NeedPaging ) {
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent("Do 'SaveGridState'", 1));
						base.Write(writer, "\r\n");
					}
					base.Write(writer, "EndEvent\r\n");
				}
			}

			// Control Search Event
			if ( parameters.GenerateSearch ) {
				base.Write(writer, "\r\n");
				// Search resets to page 1, runs user Search code, then saves the grid state, or
				// only the grid rows when force-load is on without grid state.
				base.Write(writer, "// Search Event.\r\nEvent 'Search'\r\n");

				// Controls Early match button change between Empty and Active state.
				if ( Helpers.GlobalWorkWithConfig.Config.Grid("ShowRememberSearch").ToLower() == "true" ) {
					base.Write(writer, "\t");
					base.Write(writer, Helpers.ImageAction.StandardAction("Search" , Instance.Model ).ControlName);
					base.Write(writer, ".FromImage(\"");
					base.Write(writer, Helpers.GlobalWorkWithConfig.Config.StandardAction("Search", "Image"));
					base.Write(writer, "\")\r\n");
				}

				if ( parameters.NeedPaging ) {
					base.Write(writer, "\t");
					base.Write(writer, "// Reset Current Page to First.\r\n\t&CurrentPage = 1\r\n");
					if ( parameters.PagingProgrammingStyle == "GeneXus" ) {
						base.Write(writer, "\t");
						base.Write(writer, parameters.GridName);
						base.Write(writer, ".FirstPage()\r\n");
					}
				}
				// Load Search Code
				if (parameters.CodesData.HasCodeData("Search")) {
					base.Write(writer, "\r\n");
					base.Write(writer, "// Search Code\r\n");
					base.Write(writer, parameters.CodesData.GetCodeData("Search"));
					base.Write(writer, "\r\n");
				}

				if ( parameters.NeedGridState ) {
					base.Write(writer, "\t");
					base.Write(writer, "// Save Filter Grid Variables and Grid Rows to backup Editable Grid Variables.\r\n\tDo 'SaveGridState'\r\n");
				} else {
					if (parameters.ForceGridLoad) {
						base.Write(writer, "\t");
						base.Write(writer, "// Save Grid Rows to backup Editable Grid Variables.\r\n\tDo 'SaveGridRows'\r\n");
					}
				}
				base.Write(writer, "EndEvent\r\n");

				// Controls Empty Filters button in Search Event
				if ( Helpers.GlobalWorkWithConfig.Config.Grid("ShowClearSearch").ToLower() == "true" ) {
					base.Write(writer, "\r\n");
					// Clear Search nulls every filter variable, adding & to names that lack it,
					// then saves like Search.
					base.Write(writer, "// Clear Search Event.\r\nEvent 'ClearSearch'\r\n");
					if ( parameters.NeedPaging ) {
						base.Write(writer, "\t");
						base.Write(writer, "// Reset Current Page to First.\r\n\t&CurrentPage = 1\r\n");
						if ( parameters.PagingProgrammingStyle == "GeneXus" ) {
							base.Write(writer, "\t");
							base.Write(writer, parameters.GridName);
							base.Write(writer, ".FirstPage()\r\n");
						}
					}

					foreach ( System.Xml.XmlNode filterVariable in parameters.FilterVariables ) {
						string filterVariableName = Helper.Global.NodeName(filterVariable);
						filterVariableName = (filterVariableName.StartsWith("&")?"":"&") + filterVariableName;
						base.Write(writer, "\t");
						base.Write(writer, filterVariableName);
						base.Write(writer, " ");
						base.Write(writer, "= nullvalue(");
						base.Write(writer, filterVariableName);
						base.Write(writer, ")\r\n");
					}

					if ( parameters.NeedGridState ) {
						base.Write(writer, "\t");
						base.Write(writer, "// Save Filter Grid Variables and Grid Rows to backup Editable Grid Variables. \r\n\tDo 'SaveGridState'\r\n");
					} else {
						if (parameters.ForceGridLoad) {
							base.Write(writer, "\t");
							base.Write(writer, "// Save Grid Rows to backup Editable Grid Variables.\r\n\tDo 'SaveGridRows'\r\n");
						}
					}
					base.Write(writer, "EndEvent\r\n");
				}
			}

			// Control Order Grid Event
			if ( parameters.NeedsOrderChoice ) {
				base.Write(writer, "\r\n");
				// Choosing in the order combo copies it to &OrderSelected, which Refresh reads.
				base.Write(writer, "// Automatic Refresh on Order Selection\r\nEvent &OrderedBy.Click\r\n\t&OrderSelected = &OrderedBy\r\n");
				if ( parameters.NeedGridState ) {
					base.Write(writer, "\t");
					base.Write(writer, "// Save Filter Grid Variables and Grid Rows to backup Editable Grid Variables.\r\n\tDo 'SaveGridState'\r\n");
				} else {
					if (parameters.ForceGridLoad) {
						base.Write(writer, "\t");
						base.Write(writer, "// Save Grid Rows to backup Editable Grid Variables.\r\n\tDo 'SaveGridRows'\r\n");
					}
				}
				base.Write(writer, "EndEvent\r\n");
			}

			// Control Conditional Order Selection
			if ( parameters.AllowColumnsOrder && parameters.HasColumnsOrder ) {
				base.Write(writer, "\r\n");
				// Column sorts map to &OrderSelected after the combo options, even indexes
				// matching ASC and odd ones DESC: with 3 combo options, column option 0 ASC gives
				// 4 and option 1 DESC gives 5.
				base.Write(writer, "// Grid Order Selection\r\nEvent ");
				base.Write(writer, "Grid1");
				base.Write(writer, ".OnSortChange\r\n\tDo Case\r\n");
				for ( int i = 0 ; i < parameters.OrderOptions.ColumnsOptions.Count ; i++ ) {
					base.Write(writer, "\t   ");
					base.Write(writer, "Case ");
					base.Write(writer, "Grid1");
					base.Write(writer, ".SortField = \"");
					base.Write(writer, ( ( Helpers.OrderOption ) parameters.OrderOptions.ColumnsOptions[i] ).Name);
					base.Write(writer, "\" and ");
					base.Write(writer, "Grid1");
					base.Write(writer, ".SortOrder = \"");
					base.Write(writer, ( Helper.Global.IsOdd(i) ? "DESC" : "ASC" ));
					base.Write(writer, "\"\r\n\t        &OrderSelected = ");
					base.Write(writer, ( parameters.OrderOptions.ComboOptions.Count + i + 1 ));
					base.Write(writer, "\r\n");
				}
				base.Write(writer, "\t");
				base.Write(writer, "EndCase\r\n");
				if ( parameters.NeedGridState ) {
					base.Write(writer, "\t");
					base.Write(writer, "// Save Filter Grid Variables and Grid Rows to backup Editable Grid Variables.\r\n\tDo 'SaveGridState'\r\n");
				} else {
					if (parameters.ForceGridLoad) {
						base.Write(writer, "\t");
						base.Write(writer, "// Save Grid Rows to backup Editable Grid Variables.\r\n\tDo 'SaveGridRows'\r\n");
					}
				}
				base.Write(writer, "EndEvent\r\n");
			}

			// Add Code Subrutines to save to Database FilterGridState.
			if ( parameters.NeedGridState ) {
				base.Write(writer, "\r\n");
				base.Write(writer, parameters.FormState.Subrutines());
				base.Write(writer, "\r\n");
			}

			// Add Call subroutine to Control Especial Actions Conditions.
			if ( hasActionsWithSecurity ) {
				base.Write(writer, "\r\n");
				// Defines the subroutine called from Refresh under the same flag: load code of
				// top, bottom and fixed buttons, then of combo actions only when those have
				// conditions.
				base.Write(writer, "Sub 'CheckSecurityForActions'\r\n");
				foreach ( Helpers.ActionButton oTopButton in parameters.TopActionButtons ) {
					string TopButtonLoadCode = oTopButton.ButtonLoad();
					if ( TopButtonLoadCode != string.Empty ) {
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(TopButtonLoadCode, 1));
						base.Write(writer, "\r\n\r\n");
					}
				}
				foreach ( Helpers.ActionButton oBottomButton in parameters.BottomActionButtons ) {
					string BottomButtonLoadCode = oBottomButton.ButtonLoad();
					if ( BottomButtonLoadCode != string.Empty ) {
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(BottomButtonLoadCode, 1));
						base.Write(writer, "\r\n\r\n");
					}
				}
				foreach ( Helpers.ActionButton oFixedButton in parameters.FixedActionButtons ) {
					string FixedButtonLoadCode = oFixedButton.ButtonLoad();
					if ( FixedButtonLoadCode != string.Empty ) {
						base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(FixedButtonLoadCode, 1));
						base.Write(writer, "\r\n\r\n");
					}
				}

				if ( hasCombosActionsWithConditions ) {
					foreach ( Helpers.ComboActions oComboAction in parameters.CombosActions ) {
						string ComboLoadCode = oComboAction.Load();
						if ( ComboLoadCode != string.Empty ) {
							base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(ComboLoadCode, 1));
							base.Write(writer, "\r\n\r\n");
						}
					}
				}

				base.Write(writer, "EndSub\r\n");
			}

			// Detect BC Logic Rules.
			if ( parameters.TrnAsBC ) {
				base.Write(writer, "\r\n");
				// Business-component actions: Edit saves rows and switches to Update, Insert adds
				// AddLines rows and one lot, Delete records the keys and drops an inserted row
				// from the count, CancelEdit returns to Display, and ConfirmEdit calls the
				// prompt-type object with &GridRows and returns to Display when &SaveOk.
				base.Write(writer, "// Business Component Actions\r\nEvent 'Edit'\r\n\tDo 'SaveGridRows'\r\n\t&MainMode = TrnMode.Update\r\n\tbtnCancelEdit.SetFocus()\r\nEndEvent\r\n");
				if ( parameters.Modes.IsModeEnabled("Insert") ) {
					int AddLines = 5;
					// AddLines is 5 unless the transaction node's addLines, or else the grid
					// configuration, gives a value other than "<default>"; that value is trimmed
					// and parsed, so it must be an integer.
					if ( Helper.Global.AttributeValue( parameters.TrnNode , "addLines" ) != "<default>" ) AddLines = int.Parse(Helper.Global.AttributeValue( parameters.TrnNode , "addLines").Trim());
					else {
						if ( Helpers.GlobalWorkWithConfig.Config.Grid("AddLines") != "<default>" ) AddLines = int.Parse(Helpers.GlobalWorkWithConfig.Config.Grid("AddLines").Trim());
					}

					base.Write(writer, "\r\n");
					base.Write(writer, "Event 'Insert'\r\n\tDo 'SaveGridRows'\r\n\t&RowsInserted    += ");
					base.Write(writer, AddLines.ToString());
					base.Write(writer, "\r\n\t");
					base.Write(writer, "&RowsLotInserted += 1\r\nEndEvent\r\n");
				}

				if ( parameters.Modes.IsModeEnabled("Insert") || parameters.Modes.IsModeEnabled("Update") || parameters.Modes.IsModeEnabled("Delete") ) {
					base.Write(writer, "\r\n");
					base.Write(writer, "Event &Delete.Click\r\n    &IsInDelete = True\r\n");
					foreach ( Artech.Genexus.Common.Parts.TransactionAttribute tAttribute in parameters.Transaction.Structure.Root.PrimaryKey )
					{
						base.Write(writer, "\t");
						base.Write(writer, "&");
						base.Write(writer, tAttribute.Name);
						base.Write(writer, "Delete = &");
						base.Write(writer, tAttribute.Name);
						base.Write(writer, "ReadOnly\r\n");
					}
					base.Write(writer, "\t");
					// A positive &RowNewId marks an inserted row, so deleting it lowers
					// &RowsInserted by one.
					base.Write(writer, "&RowNewIdDelete = &RowNewId\r\n\tIf &RowNewId > 0\t\r\n\t\t&RowsInserted -= 1\r\n\tEndIf\r\n\tDo 'SaveGridRows'\r\n\t&IsInDelete = False\r\nEndEvent\r\n");
				}

				base.Write(writer, "\r\n");
				base.Write(writer, "Event 'CancelEdit'\r\n\t&MainMode = TrnMode.Display\r\nEndEvent\r\n\r\nEvent 'ConfirmEdit'\r\n\t&DeleteEmptyRecords = True\r\n\tDo 'SaveGridRows'\r\n");

				// The caller object type follows the panel type; chart and HTML reports, and any
				// type not listed, keep WebPrompt.
				Helper.Global.ObjType promptCallerType = Helper.Global.ObjType.WebPrompt;

				switch (parameters.Type)
				{
					case Helper.Global.ObjType.WebPanel:
						promptCallerType = Helper.Global.ObjType.WebPrompt;
						break;
					case Helper.Global.ObjType.WebComponent:
						promptCallerType = Helper.Global.ObjType.ComponentPrompt;
						break;
					case Helper.Global.ObjType.Prompt:
						promptCallerType = Helper.Global.ObjType.PanelPrompt;
						break;
					case Helper.Global.ObjType.WebComponentWithTwoGrids:
						promptCallerType = Helper.Global.ObjType.ComponentWithTwoGridsPrompt;
						break;
					case Helper.Global.ObjType.WorkPanel:
						promptCallerType = Helper.Global.ObjType.WorkPrompt;
						break;
					case Helper.Global.ObjType.PromptWithTwoGrids:
						promptCallerType = Helper.Global.ObjType.PanelWithTwoGridsPrompt;
						break;
					case Helper.Global.ObjType.ChartReport:
					case Helper.Global.ObjType.HtmlReport:
						break;
				}

				base.Write(writer, "\t");
				base.Write(writer, Helper.Global.PanelName("", parameters.ObjectName, promptCallerType));
				base.Write(writer, ".Call(&GridRows ,&SaveOk)\r\n\tIf &SaveOk\r\n\t\t&MainMode = TrnMode.Display\r\n\tEndIf\r\nEndEvent\r\n");
			} else {
				// Also TRN_AS_BC does not uses a Transaction as Context, because performs it own queries to prepare values in Insert mode.
				if ( parameters.UseTrnContext ) {
					base.Write(writer, "\r\n");
					base.Write(writer, "// Prepare Transaction to initialize context.\r\nSub 'PrepareTransaction'\r\n");
					this.CompilePrepareTransactionBlock();
					if ( this.m_PrepareTransactionBlock != null ) {
						m_PrepareTransactionBlock.SetProperty("IndentLevel", base.IndentLevel);
						m_PrepareTransactionBlock.SetProperty("Transaction", parameters.TrnNode);
						m_PrepareTransactionBlock.SetProperty("CallerIsRecord", false);
						m_PrepareTransactionBlock.SetProperty("ParameterList", parameters.ParameterList);
						m_PrepareTransactionBlock.Render(Response, ref m_NewLinePending);
					}
					base.Write(writer, "EndSub\r\n");
				}
			}

			// Export arguments are the parameter variables, each filter variable with &,
			// &OrderSelected when ordered, then &ExcelFilename and &ErrorMessage: parameter
			// &CustId and filter Status give &CustId, &Status, &OrderSelected, &ExcelFilename,
			// &ErrorMessage.
			if ( parameters.HasExport ) {
				string VariablesAssigment = parameters.ParameterList.ListAsVariables(Helper.ParameterList.WindowType.secWindow , true);
				foreach ( System.Xml.XmlNode FilterNode in parameters.FilterVariables ) {
					VariablesAssigment = VariablesAssigment + ( VariablesAssigment != "" ? ", " : "" ) + ( Helper.Global.NodeName(FilterNode).StartsWith("&") ? "":"&") + Helper.Global.NodeName(FilterNode) ;
				}
				if ( parameters.HasOrder ) VariablesAssigment = VariablesAssigment + ( VariablesAssigment != "" ? ", " : "" ) + "&OrderSelected";
				VariablesAssigment = VariablesAssigment + ( VariablesAssigment != "" ? ", " : "" ) + "&ExcelFilename, &ErrorMessage";

				// Export Event
				base.Write(writer, "\r\n");
				base.Write(writer, "// Generate Excel spreadsheet and download it.\r\nEvent 'Export'\r\n");
				// Uses the same test as the definition of 'SaveGridRows' near the end, so the call
				// always has a target.
				if ( parameters.ForceGridLoad || parameters.UseMultiRowSDT || parameters.TrnAsBC) {
					base.Write(writer, "\t");
					base.Write(writer, "Do 'SaveGridRows'\r\n" );
				}
				base.Write(writer, "\t");
				base.Write(writer, Helper.Global.PanelName("", parameters.ObjectName, Helper.Global.ObjType.ExcelReport) );
				base.Write(writer, ".Call(" );
				base.Write(writer, VariablesAssigment );
				base.Write(writer, ")\r\n\tIf (&ExcelFilename <> \"\")\r\n\t\tLink(&ExcelFilename)\r\n\t\tRefresh\r\n\tElse\r\n\t\tmsg(&ErrorMessage)\r\n\tEndif\r\nEndEvent\r\n");
			}

			if ( parameters.HasChart ) {
				// Chart arguments follow the export pattern but end with &CurrentPage and
				// &ChartFileName.
				string VariablesAssigment = parameters.ParameterList.ListAsVariables(Helper.ParameterList.WindowType.secWindow , true);
				foreach ( System.Xml.XmlNode FilterNode in parameters.FilterVariables ) {
					VariablesAssigment = VariablesAssigment + ( VariablesAssigment != "" ? ", " : "" ) + ( Helper.Global.NodeName(FilterNode).StartsWith("&") ? "":"&") + Helper.Global.NodeName( FilterNode ) ;
				}
				if ( parameters.HasOrder ) VariablesAssigment = VariablesAssigment + ( VariablesAssigment != "" ? ", " : "" ) + "&OrderSelected";
				VariablesAssigment = VariablesAssigment + ( VariablesAssigment != "" ? ", " : "" ) + "&CurrentPage ,&ChartFileName";

				// Set Chart Size
				System.Xml.XmlNode LayoutNode = parameters.MainNode.SelectSingleNode("modes");
				string ChartWidth             = Helpers.GlobalWorkWithConfig.Config.Template("ChartWidth");
				if ( LayoutNode != null && Helper.Global.AttributeValue( LayoutNode , "chartWidth" ) != "<default>" ) {
					// A configured size must fit a short, or short.Parse throws, and 20 is added
					// to it. For example, chartWidth 400 opens a 420 wide window. "<default>",
					// or a tab without modes, keeps the template value unchanged.
					int ChartWidthn  = short.Parse(Helper.Global.AttributeValue( LayoutNode , "chartWidth" ));
					ChartWidthn = ChartWidthn + 20;
					ChartWidth  = ChartWidthn.ToString();
				}
				// Height follows the same rule as width: the template value, or a short-sized
				// chartHeight plus 20.
				string ChartHeight            = Helpers.GlobalWorkWithConfig.Config.Template("ChartHeight");
				if ( LayoutNode != null && Helper.Global.AttributeValue( LayoutNode , "chartHeight" ) != "<default>" ) {
					int ChartHeightn  = short.Parse(Helper.Global.AttributeValue( LayoutNode , "chartHeight" ));
					ChartHeightn = ChartHeightn + 20;
					ChartHeight  = ChartHeightn.ToString();
				}

				// Chart Event
				base.Write(writer, "\r\n");
				base.Write(writer, "// Generate Chart and open it in new window.\r\nEvent 'Chart'\r\n");
				if ( parameters.ForceGridLoad || parameters.UseMultiRowSDT || parameters.TrnAsBC) {
					base.Write(writer, "\t");
					base.Write(writer, "Do 'SaveGridRows'\r\n" );
				}
				base.Write(writer, "\t");
				base.Write(writer, Helper.Global.PanelName("", parameters.ObjectName, Helper.Global.ObjType.ChartReport ) );
				base.Write(writer, ".Call(" );
				base.Write(writer, VariablesAssigment );
				// The chart opens through a PEXE_Window script appended to htmScript with the
				// computed width and height.
				base.Write(writer, ")\r\n\tIf (&ChartFileName <> \"\")\r\n\t\thtmScript.Caption += '<script language=\"JavaScript\">' + NewLine() +\r\n\t\t                        'PEXE_Window(\"' + Link(&ChartFileName) + '\",");
				base.Write(writer, ChartWidth );
				base.Write(writer, ",");
				base.Write(writer, ChartHeight );
				base.Write(writer, ");' + NewLine() +\r\n\t\t                     '</script>'\r\n\tEndif\r\nEndEvent\r\n");
			}

			// Two-pane actions are written only for configured modes. AddAll rebuilds &GridRows
			// from the saved state with generated save-grid code, RemoveSelected deselects saved
			// rows matching ticked Grid2 lines, RemoveAll clears them, and each of these three
			// then saves the form state.
			if ( parameters.UseTwoPaneDialog ) {
				// Create 4 Grid buttons Control Events to Two Grid Grids with CheckBox
				base.Write(writer, "\r\n");
				base.Write(writer, "// Two Pane Dialog Actions\r\n");
				if ( parameters.Modes.AddSelectedAction != null ) {
					base.Write(writer, "\r\n");
					base.Write(writer, "Event 'AddSelected'\r\n\tDo 'SaveGridState'\r\nEndEvent\r\n");
				}
				if ( parameters.Modes.AddAllAction != null ) {
					base.Write(writer, "\r\n");
					base.Write(writer, "Event 'AddAll'\r\n\t&FormState = LoadFormState(&PgmName)\r\n\tDo 'InitializeGrid'\r\n");
					string SaveGridRowsCode = PuntoExe.Patterns.PXWorkWith.Helpers.GlobalWW.SaveGridSubrutine(
						parameters.LayoutNode.SelectSingleNode("attributes") ,
						parameters.PanelName ,
						parameters.HasMultiRowActionsWithSelectionRows ,
						parameters.UseMultiRowSDT ,
						parameters.ForceGridLoad ,
						"" ,
						"True" ,
						parameters.TrnAsBC ,
						parameters.Transaction ,
						parameters.ParameterList.ListNodes()
					);
					base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent( SaveGridRowsCode , 1 ));
					base.Write(writer, "\r\n\t");
					base.Write(writer, "Do 'SaveGridStateData'\r\n\tSaveFormState(&PgmName ,&FormState)\r\nEndEvent\r\n");
				}
				if ( parameters.Modes.RemoveSelectedAction != null ) {
					base.Write(writer, "\r\n");
					base.Write(writer, "Event 'RemoveSelected'\r\n\t&FormState = LoadFormState(&PgmName)\r\n\tDo 'InitializeGrid'\r\n\tFor Each Line In Grid2\r\n");

					// Command Building for WhereConditions, If we use this, we should Fill with the non-editable variables, and looping in the whole collection to remove the appropriate Rows.
					string WhereConditions = "";
					foreach ( System.Xml.XmlNode DynamicVariableNode in parameters.LayoutNode.SelectNodes("attributes/*") ) {
						if (
							(
								( DynamicVariableNode.Name == "variable" && Helper.Global.AttributeValue( DynamicVariableNode , "visible" ).ToLower() == "true" && Helper.Global.AttributeValue( DynamicVariableNode , "readOnly" ).ToLower() == "false" ) &&
								Helper.Global.AttributeValue( DynamicVariableNode , "gridLoadControl" ).ToLower() == "true"
							)
						) {
							string VariableName = "";
							string LoadVariableName = "";
							if ( DynamicVariableNode.Name == "attribute" ) {
								VariableName = Helper.Global.NodeName(DynamicVariableNode);
								LoadVariableName = "&" + Helper.Global.NodeName(DynamicVariableNode) + "Selected";
							} else {
								VariableName = Helper.Global.NodeName(DynamicVariableNode).Substring(1);
								LoadVariableName = Helper.Global.NodeName(DynamicVariableNode) + "Selected";
							}
							// Matching uses visible, editable variables marked gridLoadControl,
							// compared with their Selected copies, e.g. &GridRow.Qty =
							// &QtySelected; with no such variable the inner loop is not written.
							WhereConditions = WhereConditions + (WhereConditions == string.Empty ? "" : " .AND. \r\n") + PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(string.Format("&GridRow.{0} = {1}", VariableName, LoadVariableName), WhereConditions == string.Empty ? 0 : indentation + 1);
						}
					}						
					if ( WhereConditions != string.Empty ) {
						base.Write(writer, "\t\t");
						base.Write(writer, "For &GridRow in &GridRows\r\n\t\t\t// Find the Collection element that match each non editable Column Saved with the actual Values.\r\n\t\t\tIf ");
						base.Write(writer, WhereConditions);
						base.Write(writer, "\r\n\t\t\t\t");
						base.Write(writer, "If &SelectedSelected = Boolean.True\r\n\t\t\t\t\t&GridRow.Selected = Boolean.False\r\n\t\t\t\tEndIf\r\n\t\t\t\tExit\r\n\t\t\tEndIf\r\n\t\tEndFor\r\n");
					}
					base.Write(writer, "\t");
					base.Write(writer, "EndFor\r\n\tDo 'SaveGridStateData'\r\n\tSaveFormState(&PgmName ,&FormState)\r\nEndEvent\r\n");
				}
				if ( parameters.Modes.RemoveAllAction != null ) {
					base.Write(writer, "\r\n");
					base.Write(writer, "Event 'RemoveAll'\r\n\t&FormState = LoadFormState(&PgmName)\r\n\tDo 'InitializeGrid'\r\n\t&GridRows.Clear()\r\n\tDo 'SaveGridStateData'\r\n\tSaveFormState(&PgmName ,&FormState)\r\nEndEvent\r\n");
				}
			}

			// Control events code depending of them.
			if ( parameters.CodesData.HasCodeData("ControlEvent") ) {
				base.Write(writer, "\r\n");
				base.Write(writer, "// Controls Event Code\r\n");
				base.Write(writer, parameters.CodesData.GetCodeData("ControlEvent"));
				base.Write(writer, "\r\n");
			}

			// Code of Subroutines
			if ( SubroutinesCode != string.Empty ) {
				// Subroutine code gets the same generated Load block injected at its Load command.
				string GRidLoadCode = Helper.CommandCode.Parse(SubroutinesCode, "Load", "\r\n" + GridHTMLCode + "\r\n");

				base.Write(writer, "\r\n");
				base.Write(writer, "// Subroutines Code\r\n");
				base.Write(writer, GRidLoadCode);
				base.Write(writer, "\r\n");
			}

			string ConfirmCode = parameters.Confirms.Events();
			// Code of Confirms
			if ( ConfirmCode != string.Empty ) {
				base.Write(writer, "\r\n");
				base.Write(writer, "// Confirms Code\r\n");
				base.Write(writer, ConfirmCode);
				base.Write(writer, "\r\n");
			}

			// Code Save Grid Rows
			if ( parameters.ForceGridLoad || parameters.UseMultiRowSDT || parameters.TrnAsBC) {
				base.Write(writer, "\r\n");
				// 'SaveGridRows' is 'InitializeGrid' then 'LoadGridRows'. With force-load and grid
				// state the start point is the JSON saved in the form state, else an empty list;
				// 'LoadGridRows' adds the current grid's rows and, with saveGridInWebSession,
				// stores them as XML.
				base.Write(writer, "// Save Grid Rows.\r\nSub 'SaveGridRows'\r\n\tDo 'InitializeGrid'\r\n\tDo 'LoadGridRows'\r\nEndSub\r\n\r\nSub 'InitializeGrid'\r\n");
				if ( parameters.ForceGridLoad && parameters.NeedGridState ) {
					base.Write(writer, "\t");
					base.Write(writer, "If Not &FormState.GridState.Data.IsEmpty()\r\n\t\t&GridRows.FromJson(&FormState.GridState.Data)\r\n\tElse\r\n\t\t&GridRows.Clear()\r\n\tEndIf\r\n");
				} else {
					base.Write(writer, "\t");
					base.Write(writer, "&GridRows.Clear()\r\n");
				}
				base.Write(writer, "EndSub\r\n\r\nSub 'LoadGridRows'\r\n");

				string SaveGridRowsCode = PuntoExe.Patterns.PXWorkWith.Helpers.GlobalWW.SaveGridSubrutine(
					parameters.LayoutNode,
					parameters.PanelName,
					parameters.HasMultiRowActionsWithSelectionRows,
					parameters.UseMultiRowSDT,
					parameters.ForceGridLoad,
					parameters.TrnAsBC,
					parameters.Transaction,
					parameters.ParameterList.ListNodes()
				);
				base.Write(writer, PuntoExe.Patterns.PXTools.Helper.TextFunctions.Indent(SaveGridRowsCode ,1));
				base.Write(writer, "\r\n");

				if ( Helper.Global.AttributeValue( parameters.MainNode , "saveGridInWebSession" ).ToLower() == "true" ) {
					base.Write(writer, "\t");
					base.Write(writer, "&cSelectedRows = &GridRows.ToXML()\r\n\tPPEXE_AcSUV02.Call(&Pgmname ,'SelectedRows' ,&cSelectedRows )\r\n");
				}
				base.Write(writer, "EndSub\r\n");
			}

			// 'ClearGridRows' empties the saved rows held in the form state and saves it.
			if ( parameters.HasMultiRowActionsWithClearSelectionRows ) {
				base.Write(writer, "\r\n");
				base.Write(writer, "//Clear Grid Rows\r\nSub 'ClearGridRows'\r\n\t&FormState = LoadFormState.Udp(&PgmName)\r\n\t&GridRows.Clear()\r\n\t&FormState.GridState.Data = &GridRows.ToJson()\r\n\tSaveFormState.Call(&PgmName ,&FormState)\r\nEndSub\r\n");
			}

			// Detect in Selected Rows if has desselected rows.
			if ( parameters.HasMultiRowActionsWithSelectionRowsWithNonSelectedError ) {
				base.Write(writer, "\r\n");
				// &SelectedError ends False when a row is selected: with force-load, when
				// &GridRows has any entry; otherwise when any Grid1 line has &Selected True.
				base.Write(writer, "// Check Selected Rows\r\nSub 'Check Selected Rows'\r\n");
				if ( parameters.ForceGridLoad ) {
					base.Write(writer, "\t");
					base.Write(writer, "If &GridRows.Count > 0\r\n\t\t&SelectedError = False\r\n\tElse\r\n\t\t&SelectedError = True\r\n\tEndIf\r\n");
				} else {
					base.Write(writer, "\t");
					base.Write(writer, "&SelectedError = True\r\n\tFor Each Line In ");
					base.Write(writer, "Grid1");
					base.Write(writer, "\r\n\t\t");
					base.Write(writer, "If &Selected = Boolean.True\r\n\t\t\t&SelectedError = False\r\n\t\t\tExit\r\n\t\tEndIf\r\n\tEndFor\r\n");
				}

				base.Write(writer, "EndSub\r\n");
			}

			// Detect in Selected Rows if has desselected rows.
			if ( parameters.HasMultiRowActionsWithSelectionRowsWithNonUnselectedError ) {
				base.Write(writer, "\r\n");
				// Here &SelectedError ends False when any Grid1 line is not selected.
				base.Write(writer, "// Check Unselected Rows\r\nSub 'Check Unselected Rows'\r\n\t&SelectedError = True\r\n\tFor Each Line In ");
				base.Write(writer, "Grid1");
				base.Write(writer, "\r\n\t\t");
				base.Write(writer, "If &Selected = Boolean.False\r\n\t\t\t&SelectedError = False\r\n\t\t\tExit\r\n\t\tEndIf\r\n\tEndFor\r\nEndSub\r\n");
			}

			// Include for call to BC when a variable changes.
			if ( parameters.RefreshOnLostFocus ) {
				base.Write(writer, "\r\n");
				// Target of the btnTrmAsBCRefresh click queued by the lost-focus scripts in Start.
				base.Write(writer, "Event 'TrnAsBCRefresh'\r\n\tDo 'SaveGridRows'\r\nEndEvent\r\n");
			}

			// Control Automatic Refresh
			if ( Helper.Global.AttributeValue( parameters.MainNode , "autoRefresh" ).ToLower() == "true" ) {
				base.Write(writer, "\r\n");
				base.Write(writer, "//AutoRefresh Event.\r\nEvent Timer1.Elapsed\r\n    Refresh\r\nEndEvent\r\n");
			}

			// User events and subroutines from the template helper come last, before the CDATA and
			// the part are closed.
			base.Write(writer, parameters.TemplateHelper.GetObjectUserEvents());
			base.Write(writer, "\r\n");
			base.Write(writer, parameters.TemplateHelper.GetObjectSubrutines());

			base.Write(writer, "\r\n");
			base.Write(writer, "]]>\r\n\t</Source>\r\n</Part>");
		}

		public virtual void DisposeDomain() {}

		/// <summary>
		/// Builds the table with three typed entries whose names match the keys read by Instance,
		/// GridElement and GridNode.
		/// </summary>
		static Artech.Helper.PropertyTable CreatePropertiesTable() {
			Artech.Helper.PropertyTable tempPropertyTable = new Artech.Helper.PropertyTable();
			Artech.Helper.PropertySpec tempProperty;

			tempProperty = new Artech.Helper.PropertySpec("Instance", typeof(PuntoExe.Patterns.PXWorkWith.PXWorkWithInstance), "", "");
			tempPropertyTable.Properties.Add(tempProperty);
			tempProperty = new Artech.Helper.PropertySpec("GridElement", typeof(PuntoExe.Patterns.PXWorkWith.UGridElement), "", "");
			tempPropertyTable.Properties.Add(tempProperty);
			tempProperty = new Artech.Helper.PropertySpec("GridNode", typeof(System.Xml.XmlNode), "", "");
			tempPropertyTable.Properties.Add(tempProperty);

			return tempPropertyTable;
		}
	}
}
