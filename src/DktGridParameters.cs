namespace PuntoExe.Patterns.PXWorkWith.Helpers {
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using Artech.Genexus.Common.Objects;
	using Helper = PuntoExe.Patterns.PXTools.Helper;

	// What GridEvents reads about one grid tab. A flag or value that names something the tab
	// holds is computed from it; any other reads the tab attribute named as the member in
	// camelCase ("true"/"false" for a flag). The action members are in
	// DktGridParameters.Actions.cs.
	public partial class DktGridParameters {
		PXWorkWithInstance m_Instance;
		XmlNode m_MainNode;
		XmlNode m_LevelNode;
		XmlNode m_TrnNode;
		Transaction m_Transaction;

		Helper.ParameterList m_ParameterList;
		OrderOptions m_OrderOptions;
		TemplateHelper m_TemplateHelper;
		CodesData m_CodesData;
		PromptLists m_PromptLists;
		Commanders m_Commanders;
		SecurityContext m_SecurityContext;
		PictureVariables m_PictureVariables;
		FormState m_FormState;
		Confirms m_Confirms;
		List<Helper.PagingButton> m_PagingButtons;

		public DktGridParameters(PXWorkWithInstance instance, UGridElement gridElement, XmlNode gridNode) {
			m_Instance    = instance;
			m_MainNode    = gridNode;
			// The grid tab sits in its level, which names the transaction the tab works on.
			m_LevelNode   = gridNode.ParentNode;
			m_TrnNode     = m_LevelNode.SelectSingleNode("transaction");
			m_Transaction = instance.Model.GetTransaction(Helper.Global.NodeName(m_TrnNode));
		}

		public PXWorkWithInstance Instance {
			get { return m_Instance; }
		}

		// The grid tab.
		public XmlNode MainNode {
			get { return m_MainNode; }
		}

		// The node holding the columns, filters and paging: the grid tab as well.
		public XmlNode LayoutNode {
			get { return m_MainNode; }
		}

		// The level the tab belongs to (descriptionAttribute, view, transaction).
		public XmlNode LevelNode {
			get { return m_LevelNode; }
		}

		// The level's `transaction` element.
		public XmlNode TrnNode {
			get { return m_TrnNode; }
		}

		// The KB transaction that TrnNode names; null when the KB has none of that name.
		public Transaction Transaction {
			get { return m_Transaction; }
		}

		// Scalars read from the tab.

		public string PanelName {
			get { return Value("panelName"); }
		}

		public string ObjectName {
			get { return Value("objectName"); }
		}

		public string GridName {
			get { return Value("gridName"); }
		}

		public string CustomRender {
			get { return Value("customRender"); }
		}

		// A fixed number of rows, or "&PageRows" for the size the user picks.
		public string PageSize {
			get { return Value("pageSize"); }
		}

		// "GeneXus" or "PXTools".
		public string PagingProgrammingStyle {
			get { return Value("pagingProgrammingStyle"); }
		}

		// "Template Elements" or "Embedded in Grid Control".
		public string UsePagingButtons {
			get { return Value("usePagingButtons"); }
		}

		// What a prompt puts before a parameter name to return it, e.g. "&".
		public string ParmPrefix {
			get { return Value("parmPrefix"); }
		}

		// The tab's `type`, one of the ObjType names; any other value throws.
		public Helper.Global.ObjType Type {
			get { return (Helper.Global.ObjType)Enum.Parse(typeof(Helper.Global.ObjType), Value("type")); }
		}

		public bool IsGXFlowTask {
			get { return Flag("isGXFlowTask"); }
		}

		public bool BackLinkEnabled {
			get { return Flag("backLinkEnabled"); }
		}

		// Flags read from the tab.

		public bool TrnAsBC {
			get { return Flag("trnAsBC"); }
		}

		public bool GridScroll {
			get { return Flag("gridScroll"); }
		}

		public bool UseTwoPaneDialog {
			get { return Flag("useTwoPaneDialog"); }
		}

		public bool ShowPagingStatus {
			get { return Flag("showPagingStatus"); }
		}

		public bool DynamicPagingButtons {
			get { return Flag("dynamicPagingButtons"); }
		}

		public bool StopAfterLoadPagingRows {
			get { return Flag("stopAfterLoadPagingRows"); }
		}

		// The grid keeps its rows: asked for, or needed by the two-pane dialog.
		public bool ForceGridLoad {
			get { return Flag("forceGridLoad") || UseTwoPaneDialog; }
		}

		public bool InitializeSelectedVariable {
			get { return Flag("initializeSelectedVariable"); }
		}

		public bool UseTrnContext {
			get { return Flag("useTrnContext"); }
		}

		public bool CheckGridConfigurable {
			get { return Flag("checkGridConfigurable"); }
		}

		public bool HasGridSelection {
			get { return Flag("hasGridSelection"); }
		}

		// The tab keeps its rows in the form state: asked for, or needed by a forced grid load
		// (which the two-pane dialog implies).
		public bool NeedGridState {
			get { return Flag("needGridState") || ForceGridLoad; }
		}

		public bool BasedOnCollection {
			get { return Flag("basedOnCollection"); }
		}

		public bool GenerateSearch {
			get { return Flag("generateSearch"); }
		}

		public bool AllowColumnsOrder {
			get { return Flag("allowColumnsOrder"); }
		}

		public bool HasExport {
			get { return Flag("hasExport"); }
		}

		public bool HasChart {
			get { return Flag("hasChart"); }
		}

		public bool UseMultiRowSDT {
			get { return Flag("useMultiRowSDT"); }
		}

		// The grid numbers its rows in &GridRowNumber.
		public bool HasGridRowNumber {
			get { return Flag("hasGridRowNumber"); }
		}

		// The grid marks the row the user activates in &RowSelected.
		public bool HasRowSelectedControl {
			get { return Flag("hasRowSelectedControl"); }
		}

		// Flags computed from what the tab holds.

		// The tab has a `paging` element and a page size.
		public bool NeedPaging {
			get { return m_MainNode.SelectSingleNode("paging") != null && PageSize != ""; }
		}

		// The paging has a page jump control.
		public bool AllowPageJump {
			get { return m_MainNode.SelectSingleNode("paging/pageJump") != null; }
		}

		// The paging has a page size control.
		public bool AllowPageRowsChange {
			get { return m_MainNode.SelectSingleNode("paging/pageRows") != null; }
		}

		// The tab has an order, in the combo or on a column.
		public bool HasOrder {
			get { return OrderOptions.ComboOptions.Count > 0 || OrderOptions.ColumnsOptions.Count > 0; }
		}

		// The user has orders to choose from in the combo: more than one, or one beside the
		// column orders.
		public bool NeedsOrderChoice {
			get { return OrderOptions.ComboOptions.Count > 1 || ( OrderOptions.ComboOptions.Count == 1 && HasColumnsOrder ); }
		}

		// The tab has sortable columns.
		public bool HasColumnsOrder {
			get { return OrderOptions.ColumnsOptions.Count > 0; }
		}

		// An attribute column of a business-component grid refreshes the grid when it loses focus.
		public bool RefreshOnLostFocus {
			get {
				if ( ! TrnAsBC ) return false;
				foreach ( XmlNode attributeNode in m_MainNode.SelectNodes("attributes/attribute") ) {
					if ( Helper.Global.AttributeValue(attributeNode, "refreshOnLostFocus").ToLower() == "true" ) return true;
				}
				return false;
			}
		}

		// The grid has variable columns.
		public bool HasCustomVariables {
			get { return m_MainNode.SelectNodes("attributes//variable").Count > 0; }
		}

		// The grid has attribute columns, so it reads a table.
		public bool HasBaseTable {
			get { return m_MainNode.SelectNodes("attributes/attribute").Count > 0; }
		}

		// Parts.

		public Helper.ParameterList ParameterList {
			get {
				if ( m_ParameterList == null ) m_ParameterList = new Helper.ParameterList(m_MainNode);
				return m_ParameterList;
			}
		}

		public OrderOptions OrderOptions {
			get {
				if ( m_OrderOptions == null ) m_OrderOptions = new OrderOptions(m_MainNode);
				return m_OrderOptions;
			}
		}

		public TemplateHelper TemplateHelper {
			get {
				if ( m_TemplateHelper == null ) m_TemplateHelper = new TemplateHelper(m_MainNode, m_Instance.Model);
				return m_TemplateHelper;
			}
		}

		public CodesData CodesData {
			get {
				if ( m_CodesData == null ) m_CodesData = new CodesData(m_MainNode);
				return m_CodesData;
			}
		}

		public PromptLists PromptLists {
			get {
				if ( m_PromptLists == null ) m_PromptLists = new PromptLists(m_MainNode);
				return m_PromptLists;
			}
		}

		public Commanders Commanders {
			get {
				if ( m_Commanders == null ) m_Commanders = new Commanders(m_MainNode);
				return m_Commanders;
			}
		}

		public SecurityContext SecurityContext {
			get {
				if ( m_SecurityContext == null ) m_SecurityContext = new SecurityContext(m_MainNode);
				return m_SecurityContext;
			}
		}

		public PictureVariables PictureVariables {
			get {
				if ( m_PictureVariables == null ) m_PictureVariables = new PictureVariables(LayoutNode);
				return m_PictureVariables;
			}
		}

		public FormState FormState {
			get {
				if ( m_FormState == null ) m_FormState = new FormState(this);
				return m_FormState;
			}
		}

		public Confirms Confirms {
			get {
				if ( m_Confirms == null ) m_Confirms = new Confirms(m_MainNode);
				return m_Confirms;
			}
		}

		// One button per `paging/button`.
		public List<Helper.PagingButton> PagingButtons {
			get {
				if ( m_PagingButtons == null ) {
					m_PagingButtons = new List<Helper.PagingButton>();
					foreach ( XmlNode buttonNode in m_MainNode.SelectNodes("paging/button") ) {
						m_PagingButtons.Add(new Helper.PagingButton(buttonNode, PagingProgrammingStyle, GridName));
					}
				}
				return m_PagingButtons;
			}
		}

		// The page jump control; null when the paging has none.
		public Helper.PagingButton PagingPageJump {
			get { return PagingControl("paging/pageJump"); }
		}

		// The page size control; null when the paging has none.
		public Helper.PagingButton PagingPageRows {
			get { return PagingControl("paging/pageRows"); }
		}

		public XmlNodeList FilterVariables {
			get { return m_MainNode.SelectNodes("filter/variables/variable"); }
		}

		// The order and the Where clauses of a For Each over the grid's records: the orders,
		// the parameters, the filter conditions and the template object's rules.
		public string ForEachOrderAndConditions() {
			List<string> parts = new List<string>();
			parts.Add(OrderOptions.ForEachOrderExpression());
			parts.Add(ParameterList.WhereInForEach());
			foreach ( XmlNode conditionNode in m_MainNode.SelectNodes("filter/conditions/condition") ) {
				parts.Add("Where " + Helper.Global.AttributeValue(conditionNode, "value"));
			}
			parts.Add(TemplateHelper.GetObjectRulesToWhereConditions());
			return CodeLines.Join(parts);
		}

		string Value(string attributeName) {
			return Helper.Global.AttributeValue(m_MainNode, attributeName);
		}

		bool Flag(string attributeName) {
			return Value(attributeName).ToLower() == "true";
		}

		Helper.PagingButton PagingControl(string xPath) {
			XmlNode controlNode = m_MainNode.SelectSingleNode(xPath);
			if ( controlNode == null ) return null;
			return new Helper.PagingButton(controlNode, PagingProgrammingStyle, GridName);
		}
	}
}
