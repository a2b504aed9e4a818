namespace PuntoExe.Patterns.PXWorkWith.Helpers {
	using System.Collections.Generic;
	using System.Xml;
	using Helper = PuntoExe.Patterns.PXTools.Helper;

	// The action half of the grid parameters: the actions of the grid tab (its <actions> and <modes>
	// nodes, see Actions.cs), each list read once, and the flags the actions imply.
	public partial class DktGridParameters {
		GridActionList m_Actions;
		ActionButtonList m_TopActionButtons;
		ActionButtonList m_BottomActionButtons;
		ActionButtonList m_FixedActionButtons;
		ComboActionsList m_CombosActions;
		List<ImageAction> m_ImageActions;
		List<ImageAction> m_FixedImageActions;
		List<ActionEvent> m_AllActionEvents;
		GridModes m_Modes;

		// The action elements of one kind, in the order of the instance.
		XmlNodeList ActionNodes(string element) {
			return MainNode.SelectNodes("actions/" + element);
		}

		// The actions on each line of the grid.
		public GridActionList Actions {
			get {
				if ( m_Actions == null ) {
					m_Actions = new GridActionList();
					foreach ( XmlNode node in ActionNodes("gridAction") ) m_Actions.Add(new GridAction(node, this));
				}
				return m_Actions;
			}
		}

		public ActionButtonList TopActionButtons {
			get {
				if ( m_TopActionButtons == null ) m_TopActionButtons = Buttons("topButton");
				return m_TopActionButtons;
			}
		}

		public ActionButtonList BottomActionButtons {
			get {
				if ( m_BottomActionButtons == null ) m_BottomActionButtons = Buttons("bottomButton");
				return m_BottomActionButtons;
			}
		}

		public ActionButtonList FixedActionButtons {
			get {
				if ( m_FixedActionButtons == null ) m_FixedActionButtons = Buttons("fixedButton");
				return m_FixedActionButtons;
			}
		}

		ActionButtonList Buttons(string element) {
			ActionButtonList buttons = new ActionButtonList();
			foreach ( XmlNode node in ActionNodes(element) ) buttons.Add(new ActionButton(node, this));
			return buttons;
		}

		public ComboActionsList CombosActions {
			get {
				if ( m_CombosActions == null ) {
					m_CombosActions = new ComboActionsList();
					foreach ( XmlNode node in ActionNodes("combo") ) m_CombosActions.Add(new ComboActions(node, this));
				}
				return m_CombosActions;
			}
		}

		public List<ImageAction> ImageActions {
			get {
				if ( m_ImageActions == null ) m_ImageActions = Images("image");
				return m_ImageActions;
			}
		}

		public List<ImageAction> FixedImageActions {
			get {
				if ( m_FixedImageActions == null ) m_FixedImageActions = Images("fixedImage");
				return m_FixedImageActions;
			}
		}

		List<ImageAction> Images(string element) {
			List<ImageAction> images = new List<ImageAction>();
			foreach ( XmlNode node in ActionNodes(element) ) images.Add(new ImageAction(node, this));
			return images;
		}

		public List<ActionEvent> AllActionEvents {
			get {
				if ( m_AllActionEvents == null ) {
					m_AllActionEvents = new List<ActionEvent>();
					foreach ( XmlNode node in ActionNodes("event") ) m_AllActionEvents.Add(new ActionEvent(node, this));
				}
				return m_AllActionEvents;
			}
		}

		public GridModes Modes {
			get {
				if ( m_Modes == null ) m_Modes = new GridModes(this);
				return m_Modes;
			}
		}

		// Some grid action is an item of the &Actions combo.
		public bool HasTextGridActions {
			get {
				foreach ( GridAction action in Actions ) {
					if ( action.ControlType == GridAction.ControlEnumType.Combo ) return true;
				}
				return false;
			}
		}

		// Some combo item depends on the line (a condition) or on a permission, so the combo is
		// rebuilt for each line.
		public bool HasTextGridConditionActions {
			get {
				foreach ( GridAction action in Actions ) {
					if ( action.ControlType == GridAction.ControlEnumType.Combo && action.EnabledExpression() != "" ) return true;
				}
				return false;
			}
		}

		// The actions that can work on the checked rows: those whose events are written with the
		// multi-row flag (top buttons, images, generic events and the items of the combos).
		bool HasMultiRowAction(string flag) {
			foreach ( XmlNode node in MainNode.SelectNodes("actions/topButton | actions/image | actions/fixedImage | actions/event | actions/combo/item") ) {
				if ( Helper.Global.AttributeValue(node, "selectionRows").ToLower() != "true" ) continue;
				if ( flag == "" || Helper.Global.AttributeValue(node, flag).ToLower() == "true" ) return true;
			}
			return false;
		}

		// The rows carry their check box: for a multi-row action, or for the two-pane dialog, whose
		// second grid lists the checked rows.
		public bool HasMultiRowActionsWithSelectionRows {
			get { return UseTwoPaneDialog || HasMultiRowAction(""); }
		}

		// Some multi-row action clears the selection once it ran ('ClearGridRows').
		public bool HasMultiRowActionsWithClearSelectionRows {
			get { return HasMultiRowAction("clearSelectionRows"); }
		}

		// Some multi-row action needs a checked row ('Check Selected Rows').
		public bool HasMultiRowActionsWithSelectionRowsWithNonSelectedError {
			get { return HasMultiRowAction("nonSelectedError"); }
		}

		// Some multi-row action needs an unchecked row ('Check Unselected Rows').
		public bool HasMultiRowActionsWithSelectionRowsWithNonUnselectedError {
			get { return HasMultiRowAction("nonUnselectedError"); }
		}
	}
}
