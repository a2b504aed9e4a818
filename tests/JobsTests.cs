// One test for each job of the grid tab events templates, through TabGridEvents as the host calls
// it on the sample knowledge base: the lines each job's input must produce.
using System.Linq;
using System.Xml;
using Artech.Architecture.Common.Objects;
using Artech.Packages.Patterns.Objects;
using Artech.TemplateEngine;
using Xunit;
using static Tests.Host;

namespace Tests
{
	/// <summary>
	/// Each fact renders a sample grid tab through Host.Render, which loads kb.xml again on every
	/// call, so an edit made by one fact starts from the same sample as the others. The assertions
	/// compare exact text, including tabs and \r\n line ends, so any change to the generated
	/// whitespace fails them.
	/// </summary>
	public class JobsTests
	{
		/// <summary>
		/// Checks the template without rendering anything. It covers the members the host reads
		/// through its interfaces, the four declared inputs in order, and that the property table
		/// reads the template's own properties.
		/// </summary>
		[Fact]
		public void Job01_DescribesTheTemplateToTheHost()
		{
			TabGridEvents template = new TabGridEvents();
			// The same object is taken as each host interface, and the assertions below read the
			// members through those views.
			ITemplateInfoInterface info = template;
			ITemplateInterface host = template;
			// True here means the host may start this template on its own, not only as a
			// sub-template of another.
			Assert.True(((IMainTemplateInterface)template).IsMainTemplate);
			// Only the tail of the directory is checked, so the fact holds wherever the templates
			// live. The trailing backslash is part of the expected value.
			Assert.EndsWith(@"\PXWorkWith\", info.DirectoryName);
			// Both strings are compared as one array, so a failure shows the language and the
			// description side by side.
			Assert.Equal(new[] { "C#", "Selection Web Form" }, new[] { info.LanguageString, info.Description });
			// The main template targets the language its sub-template writes.
			Assert.Equal(((ITemplateInfoInterface)new GridEvents()).TargetLanguage, info.TargetLanguage);
			// Assert.Equal compares the two sequences element by element. The inputs must
			// therefore be declared in exactly this order, not just all be present.
			Assert.Equal(new[] { "Object", "Part", "Instance", "Element" }, host.PropertiesObject.Properties.Select(p => p.Name));
			// Index 2 is Instance in that order. Its declared type must be PatternInstance, the
			// type Host.Render assigns to it.
			Assert.Equal(typeof(PatternInstance), host.PropertiesObject.Properties[2].Type);

			// Assert.Same shows that reading the table by name returns the very object just set on
			// the template.
			template.Part = new KBObjectPart();
			Assert.Same(template.Part, host.PropertiesObject["Part"]);
			// Emptying the table clears the values, so Part reads null afterwards. The four
			// declarations stay, as the count below shows.
			host.CreateEmptyPropertiesTable();
			Assert.Null(template.Part);
			Assert.Equal(4, host.PropertiesObject.Properties.Count);
		}

		/// <summary>
		/// Renders the WebPanel tab and checks the Events part as a whole: the wrapper, the
		/// template object's code placed before and after the generated code, and each hook's code
		/// carried into its event.
		/// </summary>
		[Fact]
		public void Job02_WritesTheEventsPartOfAGridTab()
		{
			string text = Render(WebPanel);
			// The CDATA must open directly on Event Start, so nothing is written ahead of the
			// first event.
			Assert.Contains("<Part type=\"Events\">\r\n<Source><![CDATA[Event Start\r\n", text);
			// The part must end with the CDATA closer, then the Source and Part closers, with no
			// newline after </Part>.
			Assert.EndsWith("\r\n]]>\r\n\t</Source>\r\n</Part>", text);
			// Has searches for each piece on its own. A piece proves the content and order within
			// itself, but not the order between two pieces.
			Has(text,
				// Reference block, the template object's code before the generated code, context block.
				"Event Start\r\n\t// Generated from the pattern instance 'WWCustomer'.\r\n\t&UserId = GetUserId.Udp()\r\n\t// ",
				" context loading.\r\n\t&Context = LoadContext(&Pgmname)\r\n\t&PXToolsParameters = &Context.PXToolsParameters\r\n",
				"\t// WebPanel security check.\r\n\tIf not IsAuthorized.Udp(&Pgmname, TrnMode.Display)\r\n\t\tNotAuthorized.Call(&Pgmname)\r\n\tEndIf\r\n",
				"\t// Recent links registration.\r\n\tAddRecentLink.Call(&Pgmname ,'Customers')\r\n",
				"\t// Start Code\r\n\t&StatusCaption = 'Status'\r\n",
				"    &CustomerStatus.AddItem(nullvalue(&CustomerStatus), \"(All)\" ,1)\r\n    &CustomerStatus = 'A'\r\n",
				"\t// Form Caption initialization.\r\n\tForm.Caption = 'Customers'\r\n",
				" to infer the correct navigation scheme.\r\n\tCountryId.Visible = Boolean.False\r\n\t&RowSelected.Visible     = Boolean.False\r\n",
				"\t&CustomerName_TTpTxt.Format = 1\r\n\t&CustomerStatus_TTpTxt.Format = 1\r\n\t&CountryName_TTpTxt.Format = 1\r\n",
				"\t&Scripts.Add('GridHighlightRows(\"Grid1\")')\r\n\t&Scripts.Add('GridKeepScroll(\"GridDiv\")')\r\n",
				// The template object's code after the generated code, then Refresh with its own.
				"\tPSetScripts.call(&Scripts )\r\n\t&StartedAt = Now()\r\nEndEvent\r\n\r\nEvent Refresh\r\n\t&IsManager = IsManager.Udp(&UserId)\r\n",
				"\t// Refresh Code\r\n\tIf &CallerMode = 'Select'\r\n\t\tbtnBack.Visible = Boolean.True\r\n\tEndIf\r\n",
				"\t// Set Texblocks Caption with Variables.\r\n\tlbvCustomerStatus.Caption = &StatusCaption\r\n",
				"\t&RefreshedAt = Now()\r\nEndEvent\r\n\r\nEvent Grid1.Load\r\n\t&RowStyle = iif(CustomerActive, 'Active', 'Inactive')\r\n",
				"\t&CustomerStatus_TTTBug = CustomerStatus\r\n\t&CustomerStatus_TTpTxt = '<a title=\"' + &StatusDescription + '\" ' + \r\n",
				"\t\t// Link to the view.\r\n\t\tCustomerName.Link = Link(ViewCustomer, CustomerId, \"\")\r\n",
				"\t\t// Load code for variable '&CountryName'\r\n\t\t&CountryName = CountryName.Udp(CountryId)\r\n",
				"\t\t// Load Form Code.\r\n\t\t&Discount.Enabled = CustomerActive\r\n",
				"Event Grid1.OnLineActivate\r\n\t&RowSelected = True\r\n\t\r\n\t// OnLineActivate Code\r\n\t&SelectedCustomerId = CustomerId\r\nEndEvent\r\n",
				"// Controls Event Code\r\nEvent txtTitle.Click\r\n\tRefresh\r\nEndEvent\r\n\r\n// Subroutines Code\r\nSub 'RecalculateBalance'\r\n",
				// The template object's own events and subroutines come last.
				"    Refresh\r\nEndEvent\r\nEvent 'ShowHelp'\r\n\tDo 'LogAccess'\r\n",
				"Sub 'LogAccess'\r\n\tLogAccess.Call(&Pgmname ,&UserId)\r\nEndSub\r\n]]>",
				// The template object's rules become Where clauses.
				"\t\tWhere CustomerStatus <> 'D'\r\n\t\tWhere CustomerBalance >= 0\r\n");
			// A loadFormCode attribute on the tab puts its line first under the Load Form Code
			// comment, ahead of the &Discount line that comes from the sample.
			Assert.Contains("\t\t// Load Form Code.\r\n\t\t&Rank = 1\r\n\t\t&Discount.Enabled = CustomerActive\r\n", Render(WebPanel, t => t.SetAttribute("loadFormCode", "&Rank = 1")));
		}

		/// <summary>
		/// Covers both paging styles. The WebPanel tab pages through udp calls on
		/// &amp;GridRowNumber and &amp;PageRows, while the BC tab pages through the grid's own
		/// NextPage, GotoPage and FirstPage methods.
		/// </summary>
		[Fact]
		public void Job03_PagesTheGridInBothStyles()
		{
			// In the udp style the page size is read from &PXToolsParameters, with a branch for
			// when it is null. Each paging button changes &CurrentPage and then saves the grid
			// state.
			Has(Render(WebPanel),
				"\t&PageRows = &PXToolsParameters.PageRows\r\n\tIf null(&PageRows)\r\n",
				"\t&GridLoad = udp(PPEXE_CtScr01 ,&GridRowNumber ,&CurrentPage ,&PageRows )\r\n\tIf &GridLoad = Boolean.True\r\n",
				"Sub 'Check GridPages and Relations'\r\n\t&GridPages = udp(PPEXE_DeScr02 ,&GridRowNumber ,&PageRows )\r\n\r\n\t// Execute control to Enable or Disable Paging Buttons.\r\n\tDo 'EnableDisablePagingButtons'\r\n\t\r\n\t// Set Pages Status TextBlock.\r\n\ttxtGridPages.Caption = &GridPages.ToString()\r\nEndSub\r\n",
				"\tIf &CurrentPage < &GridPages\r\n        btnLast.Enabled = Boolean.True\r\n        btnLast.TooltipText = \"Last page\"\r\n    Else\r\n",
				"Event btnNext.Click\r\n\tIf &CurrentPage < &GridPages\r\n\t\t&CurrentPage += 1\r\n\tEndIf\r\n\tDo 'SaveGridState'\r\nEndEvent\r\n",
				"Event btnPageRows.Click\r\n\t&CurrentPage = 1\r\n\tDo 'SaveGridState'\r\nEndEvent\r\n",
				"Event btnPageJump.Click\r\n\tIf &GridPageJump > &GridPages\r\n\t\t&GridPageJump = &GridPages\r\n\tEndIf\r\n\t&CurrentPage = &GridPageJump\r\n\tDo 'SaveGridState'\r\n",
				"\t// Check Total &GridPages in each iteration because has Base Table.\r\n\tDo 'Check GridPages and Relations'\r\nEndSub\r\n");

			// The BC tab uses a fixed page size of 10 and reads the page count from
			// Grid1.PageCount instead of computing it.
			string gridPaged = Render(BC);
			// In this style the paging events act only when &MainMode is Display. A grid being
			// edited therefore does not change page.
			Has(gridPaged,
				"\t&PageRows = 10\r\n\tGrid1.Rows = &PageRows\r\n",
				"Sub 'Check GridPages and Relations'\r\n\t&GridPages = Grid1.PageCount\r\n\tIf &GridPages < 1\r\n",
				"\tIf &CurrentPage < Grid1.PageCount\r\n        btnNext.Enabled = Boolean.True\r\n",
				"Event btnNext.Click\r\n\tIf &MainMode = TrnMode.Display\r\n\t\tIf &CurrentPage < &GridPages\r\n\t\t\t&CurrentPage += 1\r\n\t\t\tGrid1.NextPage()\r\n\t\tEndIf\r\n\tEndIf\r\nEndEvent\r\n",
				"Event btnReload.Click\r\n\tIf &MainMode = TrnMode.Display\r\n\t\t&CurrentPage = 1\r\n\t\tGrid1.FirstPage()\r\n",
				"\t&CurrentPage = &GridPageJump\r\n\tGrid1.GotoPage(&CurrentPage)\r\nEndEvent\r\n",
				"Event btnPageRows.Click\r\n\t&CurrentPage = 1\r\n\tGrid1.FirstPage()\r\nEndEvent\r\n");
			// A button enabled on no condition is left out of the dynamic paging.
			Assert.DoesNotContain("btnReload.Enabled", gridPaged);
		}

		/// <summary>
		/// Checks the three ways an order is chosen: an item of the combo (orders 1 to 3), a
		/// condition on adding an item, and a click on a sortable column (orders 4 and up).
		/// </summary>
		[Fact]
		public void Job04_OrdersByComboConditionAndColumn()
		{
			string text = Render(WebPanel);
			// The Order lines end with an unconditioned Order CustomerName. That line applies when
			// &OrderSelected matches none of the When clauses.
			Has(text,
				"\t// Initialize Order value.\r\n\t&OrderedBy     = 1\r\n\t&OrderSelected = 1\r\n",
				"\tIf &IsManager\r\n\t\t&OrderedBy.AddItem(2,\"Balance\")\r\n",
				"// Automatic Refresh on Order Selection\r\nEvent &OrderedBy.Click\r\n\t&OrderSelected = &OrderedBy\r\n\t// Save Filter Grid Variables and Grid Rows to backup Editable Grid Variables.\r\n\tDo 'SaveGridState'\r\nEndEvent\r\n",
				"Event Grid1.OnSortChange\r\n\tDo Case\r\n\t   Case Grid1.SortField = \"CustomerName\" and Grid1.SortOrder = \"ASC\"\r\n\t        &OrderSelected = 4\r\n",
				// Refresh tells a column order (above the combo's 3) from a combo order.
				"\tIf &OrderSelected > 3\r\n\t\t&OrderedBy = 0\r\n\tElse\r\n\t\t&OrderedBy = &OrderSelected\r\n\tEndIf\r\n",
				"\t&OrderedBy.AddItem(0 ,\"(Select an order)\")\r\n",
				"\tIf &OrderOptions <= 0\r\n\t\t&OrderedBy.Visible  = 0\r\n\t\tOrderedText.Visible = 0\r\n\t\t&OrderedBy          = 0\r\n\t\tIf &OrderSelected <= 3\r\n\t\t\t&OrderSelected = 0\r\n",
				"\t\tIf &OrderSelected <= 3 and not &OrderSelectedIncluded\r\n\t\t\t&OrderedBy = &FirstOrder\r\n\t\t\t&OrderSelected = &FirstOrder\r\n",
				"\t\tOrder CustomerName When &OrderSelected = 1\r\n\t\tOrder (CustomerBalance), CustomerName When &OrderSelected = 2\r\n\t\tOrder CustomerId When &OrderSelected = 3\r\n",
				"\t\tOrder (CustomerBalance) When &OrderSelected = 7\r\n\t\tOrder CustomerName\r\n");
			// The combo's orders are numbered first, then an ascending and a descending pair per column.
			string[] orders = { "Name", "Balance", "Id" };
			// Each combo order keeps its own number, and the first one added becomes &FirstOrder.
			// For n = 2, for example, the expected text begins &OrderedBy.AddItem(2,"Balance") and
			// tests &OrderSelected = 2.
			for (int n = 1; n <= 3; n++)
				Has(text, "&OrderedBy.AddItem(" + n + ",\"" + orders[n - 1] + "\")\r\n\t\t&OrderOptions += 1\r\n\t\tIf &OrderOptions = 1\r\n\t\t   &FirstOrder = " + n + "\r\n\t\tEndIf\r\n\t\tIf &OrderSelected = " + n + "\r\n");
			// Each sortable column appears twice, ascending then descending, so every name is
			// listed once per direction.
			string[] columns = { "CustomerName", "CustomerName", "CustomerBalance", "CustomerBalance" };
			for (int i = 0; i < 4; i++)
			{
				// Odd positions are the descending half of each pair, and their Order line wraps
				// the attribute in parentheses.
				bool descending = i % 2 == 1;
				// Position i maps to order 4 + i. So i = 0 gives CustomerName ASC as order 4, and
				// i = 3 gives CustomerBalance DESC as order 7, the first number past the combo's
				// 3.
				Has(text,
					"\t   Case Grid1.SortField = \"" + columns[i] + "\" and Grid1.SortOrder = \"" + (descending ? "DESC" : "ASC") + "\"\r\n\t        &OrderSelected = " + (4 + i) + "\r\n",
					"\t\tOrder " + (descending ? "(" + columns[i] + ")" : columns[i]) + " When &OrderSelected = " + (4 + i) + "\r\n");
			}
		}

		/// <summary>
		/// Checks search, clear search, the filter tabs drawn through PPEXE_DeTab06, the
		/// records-found count, and how filter variables are restored from the saved grid state.
		/// </summary>
		[Fact]
		public void Job05_SearchesAndFilters()
		{
			// The records count runs a For Each of its own with the grid's Order lines and the
			// filter Where clauses, and shows a message when it finds none.
			Has(Render(WebPanel),
				"Event 'Search'\r\n\timgSearch.FromImage(\"search_on.gif\")\r\n\t// Reset Current Page to First.\r\n\t&CurrentPage = 1\r\n\r\n// Search Code\r\n\t&SearchedAt = Now()\r\n\t// Save Filter Grid Variables and Grid Rows to backup Editable Grid Variables.\r\n\tDo 'SaveGridState'\r\nEndEvent\r\n",
				"Event 'ClearSearch'\r\n\t// Reset Current Page to First.\r\n\t&CurrentPage = 1\r\n\t&CustomerName = nullvalue(&CustomerName)\r\n\t&CustomerStatus = nullvalue(&CustomerStatus)\r\n",
				"\t&Tab = new()\r\n\t&Tab.Description = 'Inactive'\r\n\t&Tab.Visible     = Boolean.True\r\n\t&sTabs.Tabs.Add(&Tab)\r\n\t&sTabs.Type   = TabType.Component\r\n\tcall(PPEXE_DeTab06 ,&Pgmname ,&sTabs ,&sHTML )\r\n",
				"\t&Scripts.Add('TabDivFix()')\r\n",
				"\t//Check Records Found.\r\n\t&RecordsCount = 0\r\n\tFor Each\r\n\t\tOrder CustomerName When &OrderSelected = 1\r\n",
				"\t\tWhere CustomerName like &CustomerName when not &CustomerName.IsEmpty()\r\n\t\tWhere CustomerStatus = &CustomerStatus when not &CustomerStatus.IsEmpty()\r\n",
				"\t\t&RecordsCount += 1\r\n\tEndFor\r\n\tIf &RecordsCount = 0\r\n\t\tMsg(\"No records found\")\r\n\tEndIf\r\n",
				"\t\t&CustomerStatus.FromString(&FormState.GridState.Filters.Get('CustomerStatus'))\r\n");
			// The WorkPanel tab gets a filter with two tabs. Its TabDivFix script must then land
			// between PLoadScripts and PSetScripts, in that order.
			Assert.Contains("\tPLoadScripts.call(&Scripts )\r\n\t&Scripts.Add('TabDivFix()')\r\n\tPSetScripts.call(&Scripts )\r\n",
				Render(WorkPanel, t => Add(t, "<filter><tabs><tab description=\"Open\"/><tab description=\"Paid\"/></tabs></filter>")));
		}

		/// <summary>
		/// Checks every kind of action and its security. Start reads IsAuthorized once per
		/// protected action into an &amp;l variable, and later code joins that variable with the
		/// action's own condition.
		/// </summary>
		[Fact]
		public void Job06_WritesActionsAndTheirSecurity()
		{
			// Every action event saves the grid state before calling its object. Back is the one
			// exception: it only returns.
			Has(Render(WebPanel),
				"\t// Actions with Security support.\r\n\t&lInvoices = IsAuthorized.Udp(\"WWInvoice\", \"\")\r\n\t&lPrint = IsAuthorized.Udp(\"PrintCustomer\", \"\")\r\n\t&lApprove = IsAuthorized.Udp(\"ApproveCustomers\", \"\")\r\n",
				"\t&lUpdate = IsAuthorized.Udp(\"Customer\", TrnMode.Update)\r\n\tIf (CustomerActive) and &lUpdate\r\n\t\timgUpdate.Enabled = Boolean.True\r\n\t\timgUpdate.FromImage(\"edit.gif\")\r\n",
				"\t\tIf (CustomerBalance > 0) and &lInvoices\r\n\t\t\t&Actions.AddItem(\"Invoices\", \"Show the invoices\")\r\n\t\tEndIf\r\n\t\t&Actions.AddItem(\"Deactivate\", \"Deactivate\")\r\n",
				"\t\t&Script += \"if (cmbActions.value == 'Invoices') confirmFlag = confirm('Open the invoices of this customer?'); \"\r\n",
				"\t   Case &Actions = \"Invoices\"\r\n\t        Do 'ShowInvoices'\r\n",
				"// Grid Action Events.\r\nSub 'ShowInvoices'\r\n\tDo 'SaveGridState'\r\n\tWWInvoice.Call(CustomerId)\r\nEndSub\r\n",
				"Event &Print.Click\r\n\tDo 'SaveGridState'\r\n\tPrintCustomer.Call(CustomerId)\r\nEndEvent\r\n",
				"// Normal Buttons Events.\r\nEvent 'Approve'\r\n\tDo 'SaveGridState'\r\n\tApproveCustomers.Call(CountryId)\r\nEndEvent\r\n",
				"// Special Buttons Events.\r\nEvent 'Back'\r\n\tReturn\r\nEndEvent\r\n",
				"// Fixed Buttons Events.\r\nEvent 'Recalculate'\r\n\tDo 'SaveGridState'\r\n\tDo 'RecalculateBalance'\r\n\tRefresh\r\nEndEvent\r\n",
				"Event 'Update'\r\n\tDo 'SaveGridState'\r\n\tFor Each Selected Line In Grid1\r\n\t\tCustomer.Call(TrnMode.Update, CustomerId)\r\n\tEndFor\r\nEndEvent\r\n",
				"// Image Actions Events.\r\nEvent 'PrintList'\r\n\tDo 'SaveGridState'\r\n\tPrintCustomers.Call()\r\nEndEvent\r\n",
				"// Action Events.\r\nEvent 'RefreshTotals'\r\n\tDo 'SaveGridState'\r\n\tRefreshCustomerTotals.Call()\r\n\tRefresh\r\nEndEvent\r\n",
				"Event &MoreActions.Click\r\n\tDo Case\r\n\t\tCase &MoreActions = \"Archive\"\r\n\t\t\tDo 'SaveGridState'\r\n\t\t\tArchiveCustomers.Call()\r\n",
				"\t// Execute Actions Security Control.\r\n\tDo 'CheckSecurityForActions'\r\n",
				"Sub 'CheckSecurityForActions'\r\n\tIf (&IsManager) and &lApprove\r\n\t\tbtnApprove.Enabled = Boolean.True\r\n",
				"\tIf &IsManager\r\n\t\tbtnRecalculate.Visible = Boolean.True\r\n",
				"\t&MoreActions.AddItem(\"\", \"(More actions)\")\r\n\tIf &IsManager\r\n\t\t&MoreActions.AddItem(\"Archive\", \"Archive the inactive ones\")\r\n\tEndIf\r\n");
		}

		/// <summary>
		/// Renders the BC tab, whose grid is edited as a business component. It checks the edit,
		/// insert, delete, cancel and confirm events, the styling of each row by &amp;RowMode, and
		/// the lines added for insertion.
		/// </summary>
		[Fact]
		public void Job07_EditsTheGridAsABusinessComponent()
		{
			// Insert adds 3 to &RowsInserted. That count comes from the sample transaction, since
			// SettingsTests sets its addLines to <default> and gets 5 instead.
			Has(Render(BC),
				"// Business Component Actions\r\nEvent 'Edit'\r\n\tDo 'SaveGridRows'\r\n\t&MainMode = TrnMode.Update\r\n\tbtnCancelEdit.SetFocus()\r\nEndEvent\r\n",
				"Event 'Insert'\r\n\tDo 'SaveGridRows'\r\n\t&RowsInserted    += 3\r\n\t&RowsLotInserted += 1\r\nEndEvent\r\n",
				"Event &Delete.Click\r\n    &IsInDelete = True\r\n\t&CustomerIdDelete = &CustomerIdReadOnly\r\n\t&RowNewIdDelete = &RowNewId\r\n",
				"Event 'CancelEdit'\r\n\t&MainMode = TrnMode.Display\r\nEndEvent\r\n",
				"Event 'ConfirmEdit'\r\n\t&DeleteEmptyRecords = True\r\n\tDo 'SaveGridRows'\r\n\tCPromptCustomer.Call(&GridRows ,&SaveOk)\r\n",
				// The settings place new lines Last: after the table's rows, numbered upwards.
				"\t\t&RowNewLotOrd = &GridRowNumber\r\n\r\n\t\t// Load command control to Active Page.\r\n\t\tDo 'Internal Grid Load'\r\n\t\tLoad\r\n\r\n\tEndFor\r\n\tDo 'Add Rows Inserted'\r\n",
				"\t\timgEdit.Visible        = Boolean.False\r\n\t\t&Delete.Visible        = Boolean.True\r\n",
				// Deleting an inserted line renumbers the ones after it, as one line less is added.
				"\t\t\t&GridRow.NewId = &RowNewId\r\n\t\t\tIf &IsInDelete and &RowNewIdDelete > 0 and &RowNewId > &RowNewIdDelete\r\n\t\t\t\t&GridRow.NewId = &RowNewId - 1\r\n\t\t\tEndIf\r\n",
				"Sub 'Add Rows Inserted'\r\n\tIf &MainMode = TrnMode.Update\r\n\t\t&RowMode      = TrnMode.Insert\r\n\t\t&RowNewLotOrd = 1\r\n\t\tFor &RowNewId = 1 To &RowsInserted \r\n\t\t\t&CustomerIdReadOnly.SetEmpty()\r\n",
				"\t\t\t&CustomerActiveGrid = False\r\n",
				"\t\t\t&Checked = False\r\n\t\t\t&RowNewLotId = &RowsLotInserted\r\n\t\t\tDo 'Internal Grid Load'\r\n\t\t\tLoad\r\n\t\t\tIf &RowNewLotId = &RowsLotInserted\r\n",
				"\t\t\t\t&RowAlert.FromImage(!\"alert.gif\")\r\n\t\t\tElse\r\n\t\t\t\t&RowAlert.Tooltiptext = \"\"\r\n\t\t\t\t&RowAlert.FromImage(!\"alert_off.gif\")\r\n",
				"\t\t\t\tCase &RowMode = TrnMode.Delete\r\n\t\t\t\t\t&CustomerIdGrid.Enabled = Boolean.False\r\n\t\t\t\t\t&CustomerIdGrid.Class   = 'DeletedGridAttribute'\r\n",
				"\t\t\t\tCase &RowMode = TrnMode.Update\r\n\t\t\t\t\t&CustomerIdGrid.Enabled = Boolean.False\r\n\t\t\t\t\t&CustomerIdGrid.Class   = 'GridAttribute'\r\n\t\t\t\t\t&CustomerNameGrid.Enabled = &lUpdate\r\n",
				"\t\t\t\tCase &RowMode = TrnMode.Insert\r\n\t\t\t\t\t&CustomerIdGrid.Enabled = Boolean.False\r\n\t\t\t\t\t&CustomerIdGrid.Class   = 'GridAttribute'\r\n\t\t\t\t\t&CustomerNameGrid.Enabled = Boolean.True\r\n");
			// With checkGridConfigurable set, the render adds an IsGridConfigurable.Udp test. That
			// test turns the column menus off when the grid may not be configured.
			Assert.Contains("\tIf not IsGridConfigurable.Udp(&PgmName)\r\n\t\t&CustomerIdGrid.MenuDisabled = True\r\n", Render(BC, t => t.SetAttribute("checkGridConfigurable", "true")));
			// A column refreshes on losing focus only in a business-component grid.
			Assert.DoesNotContain("TrnAsBCRefresh", Render(WebPanel, t => ((XmlElement)t.SelectSingleNode("attributes/attribute[@name='CustomerName']")).SetAttribute("refreshOnLostFocus", "true")));
		}

		/// <summary>
		/// Renders the TwoPane tab. Rows picked in Grid1 are kept in &amp;GridRows and listed in
		/// Grid2, and the subroutines that save, reload, add and remove those rows are checked.
		/// </summary>
		[Fact]
		public void Job08_KeepsSelectedRowsAndTheTwoPaneDialog()
		{
			Has(Render(TwoPane),
				"\t// Reload GridRows\r\n\tDo 'ReloadGridRows'\r\n",
				"Sub 'ReloadGridRows'\r\n\tIf &ReloadSelected\r\n\t\t&GridRows.Clear()\r\n\t\tFor Each\r\n",
				"\t\t\t&CustomerIdGridRow = CustomerId\r\n\t\t\t&CustomerNameGridRow = CustomerName\r\n\r\n\t\t\t// Load command control.\r\n\t\t\tDo 'Internal GridRows Load'\r\n\r\n\t\tEndFor\r\n",
				"Sub 'Internal GridRows Load'\r\n\tIf &Selected = Boolean.True\r\n\t\t&GridRow = new()\r\n\t\t&GridRow.Selected = &Selected\r\n",
				"\t\t&GridRow.CustomerName = &CustomerNameGridRow\r\n\t\t&GridRow.Quantity = &Quantity\r\n",
				"\t\t\t\t&Selected = &GridRow.Selected\r\n\t\t\t\tIf &Selected = Boolean.True\r\n\t\t\t\t\t&GridLoad = Boolean.False\r\n\t\t\t\tElse\r\n",
				"Event Grid2.Load\r\n\t&GridRowNumberSelected = 0\r\n\tFor &GridRow in &GridRows\r\n\t\tIf &GridRow.Selected = Boolean.True\r\n\t\t\t&GridRowNumberSelected += 1\r\n\t\t\t&CustomerIdSelected = &GridRow.CustomerId\r\n",
				"\t\t\t&QuantitySelected = &GridRow.Quantity\r\n\t\t\t&RemarkSelected = &GridRow.Remark\r\n\t\t\tLoad\r\n",
				// The back link returns only once the action ran.
				"\tDo 'Check Selected Rows'\r\n\tIf &SelectedError\r\n\t\tmsg(\"Select at least one customer\")\r\n\tElse\r\n\t\tAssignCustomers.Call(&GridRows)\r\n\t\tDo 'ClearGridRows'\r\n\t\tReturn\r\n\tEndIf\r\nEndEvent\r\n",
				"Event 'AddSelected'\r\n\tDo 'SaveGridState'\r\nEndEvent\r\n",
				"Event 'AddAll'\r\n\t&FormState = LoadFormState(&PgmName)\r\n\tDo 'InitializeGrid'\r\n\t// Lines of the SelectCustomers grid.\r\n\tFor Each Line In Grid1\r\n\t\t&GridRow = new()\r\n\t\t&GridRow.Selected = True\r\n",
				"Event 'RemoveSelected'\r\n\t&FormState = LoadFormState(&PgmName)\r\n\tDo 'InitializeGrid'\r\n\tFor Each Line In Grid2\r\n",
				"\t\t\tIf &GridRow.Quantity = &QuantitySelected\r\n\t\t\t\tIf &SelectedSelected = Boolean.True\r\n\t\t\t\t\t&GridRow.Selected = Boolean.False\r\n",
				"Event 'RemoveAll'\r\n\t&FormState = LoadFormState(&PgmName)\r\n\tDo 'InitializeGrid'\r\n\t&GridRows.Clear()\r\n",
				"// Save Grid Rows.\r\nSub 'SaveGridRows'\r\n\tDo 'InitializeGrid'\r\n\tDo 'LoadGridRows'\r\nEndSub\r\n\r\nSub 'InitializeGrid'\r\n\tIf Not &FormState.GridState.Data.IsEmpty()\r\n",
				"\tPPEXE_AcSUV02.Call(&Pgmname ,'SelectedRows' ,&cSelectedRows )\r\nEndSub\r\n",
				"//Clear Grid Rows\r\nSub 'ClearGridRows'\r\n\t&FormState = LoadFormState.Udp(&PgmName)\r\n\t&GridRows.Clear()\r\n",
				"Sub 'Check Selected Rows'\r\n\tIf &GridRows.Count > 0\r\n\t\t&SelectedError = False\r\n");
			// With forceGridLoad and useMultiRowSDT both off, InitializeGrid and ReloadGridRows
			// are still written. Neither flag decides whether those subroutines exist.
			Has(Render(TwoPane, t => { t.SetAttribute("forceGridLoad", "false"); t.SetAttribute("useMultiRowSDT", "false"); }),
				"Sub 'InitializeGrid'\r\n\tIf Not &FormState.GridState.Data.IsEmpty()\r\n", "Sub 'ReloadGridRows'\r\n");
			// Block cuts ReloadGridRows from its Sub line to the next EndSub. A Load in a
			// Subroutine hook moves the grid load block out of the Load event, as CommandCodeTests
			// shows, but it must leave this subroutine's own load step in place.
			string subroutine = Block(Render(TwoPane, t => AddCode(t, "Subroutine", "Sub 'LoadRows'\n\tLoad\nEndSub")), "Sub 'ReloadGridRows'", "EndSub");
			Assert.Contains("\t\t\t// Load command control.\r\n\t\t\tDo 'Internal GridRows Load'\r\n", subroutine);
		}

		/// <summary>
		/// Renders the Prompt tab. The return link goes on the first visible column under
		/// conditionToReturn, and Enter copies only the out and inout attributes back before
		/// returning.
		/// </summary>
		[Fact]
		public void Job09_PromptReturnsTheChosenRow()
		{
			string text = Render(Prompt);
			Has(text,
				// The first visible column (CustomerId is hidden) links back with the parameters.
				"\t\tIf CustomerActive\r\n\t\t\tCustomerName.Link = Link(CustomerId, CustomerName, CountryId)\r\n\t\tElse\r\n\t\t\tCustomerName.Link = \"\"\r\n\t\tEndIf\r\n",
				"// Sets return variables.\r\nEvent Enter\r\n    &CustomerId = CustomerId\r\n    &CustomerName = CustomerName\r\n\tReturn\r\nEndEvent\r\n");
			// Neither the hidden CustomerId nor any later column gets the link; it goes only on
			// CustomerName.
			Assert.DoesNotContain("CustomerId.Link", text);
			Assert.DoesNotContain("CustomerBalance.Link", text);
			// Only attributes out or inout return: neither CountryId (in) nor the variable &Picked.
			Assert.DoesNotContain("&CountryId = CountryId", text);
			// A doubled ampersand is what prefixing the variable &Picked with another & would
			// give. Its absence shows that no return assignment is written for that variable.
			Assert.DoesNotContain("&&Picked", text);
		}

		/// <summary>
		/// Checks the Export and Chart events. Both save the grid rows first, then pass the
		/// filters, the order and an output variable to the object they call.
		/// </summary>
		[Fact]
		public void Job10_ExportsToExcelAndCharts()
		{
			Has(Render(TwoPane),
				"// Generate Excel spreadsheet and download it.\r\nEvent 'Export'\r\n\tDo 'SaveGridRows'\r\n\tExcelCustomer.Call(&CountryId, &CustomerName, &OrderSelected, &ExcelFilename, &ErrorMessage)\r\n\tIf (&ExcelFilename <> \"\")\r\n\t\tLink(&ExcelFilename)\r\n",
				"// Generate Chart and open it in new window.\r\nEvent 'Chart'\r\n\tDo 'SaveGridRows'\r\n\tChartCustomer.Call(&CountryId, &CustomerName, &OrderSelected, &CurrentPage ,&ChartFileName)\r\n",
				// chartWidth 400 opens 20 wider; chartHeight "<default>" takes the settings' 480.
				"'PEXE_Window(\"' + Link(&ChartFileName) + '\",420,480);' + NewLine() +\r\n");
			// Turning hasChart on for the WorkPanel tab writes the Chart event there too, with a
			// window of 640 by 480.
			Assert.Contains("'PEXE_Window(\"' + Link(&ChartFileName) + '\",640,480);'", Render(WorkPanel, t => t.SetAttribute("hasChart", "true")));
		}

		/// <summary>
		/// Checks that Start calls PrepareTransaction before anything else needs it. The subroutine
		/// saves a context that names the caller, the transaction and the CountryId value of the
		/// current row.
		/// </summary>
		[Fact]
		public void Job11_PreparesTheTransactionContext()
		{
			Has(Render(WebPanel),
				"\t// Prepare Transaction to initialize context.\r\n\tDo 'PrepareTransaction'\r\n",
				"// Prepare Transaction to initialize context.\r\nSub 'PrepareTransaction'\r\n\t&TrnContext = new()\r\n\t&TrnContext.CallerObject    = &Pgmname\r\n\t&TrnContext.CallerOnDelete  = Boolean.True\r\n\t&TrnContext.TransactionName = 'Customer'\r\n\t&TrnContextAtt = new()\r\n\t&TrnContextAtt.AttributeName  = 'CountryId'\r\n\t&TrnContextAtt.AttributeValue = CountryId.ToString()\r\n\t&TrnContext.Attributes.Add(&TrnContextAtt)\r\n\t&TrnContext.Save()\r\nEndSub\r\n");
		}
	}
}
