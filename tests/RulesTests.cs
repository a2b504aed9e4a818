// The rules and branches the jobs rest on, each through a render of a sample tab edited to reach it
// (the helpers' own edges where no render shows them).
using System;
using System.Xml;
using Artech.Architecture.Common.Objects;
using Xunit;
using static Tests.Host;

namespace Tests
{
	public class CommandCodeTests
	{
		[Fact]
		public void ALoadCommandInTheLoadHookGivesWayToTheLoadBlock_CodeWithoutOneIsKept()
		{
			// A line holding only the command, in any case and spacing, is replaced where it stands,
			// with its indent; LoadCount() on another line is no command.
			string replaced = Block(Render(WorkPanel, t => AddCode(t, "Load", "&Before = LoadCount()\n\tload \n&After = 1")), "Event Grid1.Load", "EndEvent");
			Assert.Contains("\t// Load Code.\r\n\t&Before = LoadCount()\r\n\r\n\r\n\t\t// Load command control to Active Page.\r\n\t\tDo 'Internal Grid Load'\r\n\t\tLoad\r\n\r\n\r\n\t&After = 1\r\n", replaced);
			Assert.Equal(1, Count(replaced, "Do 'Internal Grid Load'"));

			// Without the command the code stays as it is and the generated block follows it.
			string kept = Block(Render(WorkPanel, t => AddCode(t, "Load", "&Before = LoadCount()\n&After = 1")), "Event Grid1.Load", "EndEvent");
			Assert.Contains("\t// Load Code.\r\n\t&Before = LoadCount()\r\n\t&After = 1\r\n\r\n\t// Load command control to Active Page.\r\n\tDo 'Internal Grid Load'\r\n", kept);
		}

		[Fact]
		public void ALoadCommandInASubroutineHookTakesTheLoadBlockOutOfTheLoadEvent()
		{
			string text = Render(WorkPanel, t => AddCode(t, "Subroutine", "Sub 'LoadRows'\n\tLoad\nEndSub"));
			Assert.DoesNotContain("Internal Grid Load", Block(text, "Event Grid1.Load", "EndEvent"));
			Assert.Contains("// Subroutines Code\r\nSub 'LoadRows'\r\n\r\n\r\n\t// Load command control to Active Page.\r\n\tDo 'Internal Grid Load'\r\n\tLoad\r\n\r\n\r\nEndSub\r\n", text);
		}
	}

	public class LayoutTests
	{
		[Fact]
		public void IndentPutsTabsBeforeEachLineAndLeavesEmptyLinesEmpty()
		{
			Has(Render(WorkPanel, t => { AddCode(t, "Start", "&A = 1\n\nIf &B\n\t&C = 2\nEndIf"); AddCode(t, "LoadForm", "&D = 3\n\n&E = 4"); }),
				"\t// Start Code\r\n\t&A = 1\r\n\r\n\tIf &B\r\n\t\t&C = 2\r\n\tEndIf\r\n\r\n",
				"\t\t// Load Form Code.\r\n\t\t&D = 3\r\n\r\n\t\t&E = 4\r\n");
		}

		[Fact]
		public void EveryBlockOfTheSampleTabsCloses()
		{
			foreach (string tab in new[] { WebPanel, Prompt, TwoPane, WorkPanel })
				Assert.True(Balanced(Render(tab)), tab);
		}

		// In a business component grid the restore block runs in Update mode: around the whole
		// block, or (forceGridLoad) around the restored attributes and again around the row modes.
		[Theory]
		[InlineData("false", 1)]
		[InlineData("true", 2)]
		public void TheBusinessComponentRestoreBlockClosesEveryUpdateTest(string forceGridLoad, int updateTests)
		{
			string text = Render(BC, t => t.SetAttribute("forceGridLoad", forceGridLoad));
			string load = Block(text, "Sub 'Internal Grid Load'", "EndSub");
			Assert.Equal(updateTests, Count(load, "If &MainMode = TrnMode.Update\r\n"));
			Assert.Equal(Count(load, "\tIf "), Count(load, "\tEndIf\r\n"));
			Assert.True(Balanced(load));
			Assert.True(Balanced(text));
		}
	}

	public class ParameterTests
	{
		[Fact]
		public void TheViewLinkListsTheViewParametersInTheGridsForm()
		{
			Action<XmlElement> modeInView = t => Add(t.ParentNode.SelectSingleNode("view/parameters"), "<parameter name=\"&amp;Mode\" instanced=\"true\"/>");
			// Attributes as they are, or as their Grid variables in a business component grid;
			// variables as they are; then the empty last argument.
			Assert.Contains("\t\tCustomerName.Link = Link(ViewCustomer, CustomerId, &Mode, \"\")\r\n", Render(WebPanel, modeInView));
			Assert.Contains("\t\t\t&CustomerNameGrid.Link = Link(ViewCustomer, &CustomerIdGrid, &Mode, \"\")\r\n", Render(BC, modeInView));
			Assert.Contains("\t\tCustomerName.Link = Link(ViewCustomer, \"\")\r\n", Render(WebPanel, t => t.ParentNode.SelectSingleNode("view/parameters").RemoveAll()));
		}

		[Fact]
		public void PromptLinksAndForEachAndCallsTakeTheParametersTheyNeed()
		{
			// The return link passes the attributes of the model only ("" when there are none); the
			// For Each is restricted by the instanced attributes only.
			string prompt = Render(Prompt, t => Add(t.SelectSingleNode("parameters"), "<parameter name=\"&amp;Picked\" instanced=\"true\"/><parameter name=\"Unknown\" instanced=\"false\"/>"));
			Has(prompt,
				"\t\t\tCustomerName.Link = Link(CustomerId, CustomerName, CountryId)\r\n",
				"\t\tOrder CustomerName\r\n\t\tWhere CountryId = &CountryId\r\n\t\tWhere CustomerName like");
			Assert.Contains("\t\tIf CustomerActive\r\n\t\t\tCustomerName.Link = \"\"\r\n\t\tElse\r\n", Render(Prompt, t => t.RemoveChild(t["parameters"])));

			// An object called in a window of its own receives every parameter as a variable.
			Assert.Contains("\tExcelCustomer.Call(&CountryId, &Mode, &CustomerName, &OrderSelected, &ExcelFilename, &ErrorMessage)\r\n",
				Render(TwoPane, t => Add(t.SelectSingleNode("parameters"), "<parameter name=\"&amp;Mode\" instanced=\"false\"/>")));
		}

		[Fact]
		public void PromptReturnLinkNamesAVariableColumnWithItsAmpersandInBothBranches()
		{
			Action<XmlElement> picked = t => Add(t.SelectSingleNode("attributes"), "<variable name=\"Picked\" description=\"Picked\" visible=\"true\" readOnly=\"true\" loadCode=\"\" tooltipText=\"\" dataType=\"Boolean\"/>", first: true);
			string text = Render(Prompt, picked);
			Assert.Contains("\t\tIf CustomerActive\r\n\t\t\t&Picked.Link = Link(CustomerId, CustomerName, CountryId)\r\n\t\tElse\r\n\t\t\t&Picked.Link = \"\"\r\n\t\tEndIf\r\n", text);
			Assert.DoesNotContain("CustomerName.Link = Link(CustomerId", text);
			// Without a condition to return the link is set alone.
			string always = Render(Prompt, t => { picked(t); t.SetAttribute("conditionToReturn", ""); });
			Assert.Contains("\r\n\t\t&Picked.Link = Link(CustomerId, CustomerName, CountryId)\r\n\t\t// Load Form Code.\r\n", always);
		}
	}

	public class OrderTests
	{
		[Fact]
		public void WithoutSortableColumnsTheFirstOrderLeftIsForced_AndASingleOrderOffersNoChoice()
		{
			string text = Render(WebPanel, t => { foreach (XmlNode column in t.SelectNodes("orders/column")) t["orders"].RemoveChild(column); });
			Assert.Contains("\tIf &OrderOptions <= 1\r\n\t\t&OrderedBy.Visible  = 0\r\n\t\tOrderedText.Visible = 0\r\n\t\t&OrderedBy          = &FirstOrder\r\n\t\t&OrderSelected      = &FirstOrder\r\n\tEndIf\r\n", text);
			Assert.DoesNotContain("&OrderedBy.AddItem(0 ,", text);
			Assert.DoesNotContain("OnSortChange", text);
			Assert.DoesNotContain("&OrderedBy", Render(Prompt));
		}
	}

	public class PagingTests
	{
		[Fact]
		public void APagingElementWithoutAPageSizeDoesNotPage()
		{
			Assert.DoesNotContain("&PageRows", Render(Prompt, t => t.SetAttribute("pageSize", "")));
		}

		// The style is compared exactly everywhere: a lower-case one is neither style, in the
		// buttons' events as in the rest.
		[Fact]
		public void ThePagingStyleIsMatchedExactly()
		{
			Assert.DoesNotContain("Grid1.NextPage()", Render(BC, t => t.SetAttribute("pagingProgrammingStyle", "genexus")));
		}
	}

	public class ActionTests
	{
		[Fact]
		public void AnActionsCodeKeepsTheIndentOfEachLine()
		{
			string text = Render(WebPanel, t => Add(t["actions"], "<image name=\"Shop\" controlName=\"imgShop\"><code>\n\tIf &amp;ShopOpen\n\t\tDo 'AuditShop'\n\tEndIf\n</code></image>"));
			Assert.Contains("Event 'Shop'\r\n\tDo 'SaveGridState'\r\n\t\tIf &ShopOpen\r\n\t\t\tDo 'AuditShop'\r\n\t\tEndIf\r\nEndEvent\r\n", text);
		}

		[Fact]
		public void AnEmptySecurityModeIsAskedForAsAnEmptyString()
		{
			Assert.Contains("\t&IsAuthorized = IsAuthorized.Udp(\"WWCustomer\", \"\")\r\n", Render(WebPanel, t => t["security"].SetAttribute("mode", "")));
		}
	}

	public class TwoPaneTests
	{
		// Without the needGridState flag the dialog keeps its rows in the form state all the same;
		// without multi-row actions the rows still carry their check box, and 'AddAll' marks the
		// rows it adds.
		[Fact]
		public void TheDialogDefinesTheStateItSaves_AndAddAllMarksItsRowsSelected()
		{
			string text = Render(TwoPane, t =>
			{
				t.SetAttribute("needGridState", "false");
				foreach (XmlElement action in t.SelectNodes("actions/*")) action.RemoveAttribute("selectionRows");
			});
			Assert.Equal(1, Count(text, "Sub 'SaveGridStateData'\r\n"));
			Assert.Contains("\t\tIf &Selected = Boolean.True\r\n\t\t\t&GridRow = new()\r\n\t\t\t&GridRow.Selected = &Selected\r\n", Block(text, "Sub 'LoadGridRows'", "EndSub"));
			Assert.Contains("\t\t&GridRow = new()\r\n\t\t&GridRow.Selected = True\r\n", Block(text, "Event 'AddAll'", "EndEvent"));
		}
	}

	public class TemplateObjectTests
	{
		// A ";" in a comment line ends no rule, nor does a comment after a rule begin the next; a
		// trailing comment on an event's opening or closing line leaves it a standard event, and an
		// event in a "/*" comment is no event.
		[Fact]
		public void CommentsInTheTemplateObjectEndNoRuleAndNameNoEvent()
		{
			string text = Render(WebPanel, null, null, kb =>
			{
				kb.GetObject("WWTemplate").GetPart("Rules").Source = "// Deleted customers; they never show.\nCustomerStatus <> 'D'; // not deleted\nCustomerBalance >= 0;";
				kb.GetObject("WWTemplate").GetPart("Events").Source = "/*\nEvent Start\n\t&OldUserId = 1\nEndEvent\n*/\nEvent Start // opening\n\t&UserId = 1\n\t[GeneratedCode]\nEndEvent /* done */\n";
			});
			Has(text, "\t\tWhere CustomerStatus <> 'D'\r\n\t\tWhere CustomerBalance >= 0\r\n", "Event Start\r\n\t// Generated from the pattern instance 'WWCustomer'.\r\n\t&UserId = 1\r\n");
			Assert.DoesNotContain("Where they never show", text);
			Assert.DoesNotContain("[GeneratedCode]", text);
			Assert.DoesNotContain("&OldUserId", text);
		}
	}

	public class SettingsTests
	{
		[Fact]
		public void NewLinesFirstComeBeforeTheTableRowsNumberedDownwards_AndOtherPositionsAddNone()
		{
			string text = Render(BC, null, Setting("Form", "GridNewLinesPosition", "First"));
			Has(text,
				"\t// Business Component Logic Base Table Simulation\r\n\tDo 'Add Rows Inserted'\r\n\t&RowMode = TrnMode.Update\r\n",
				"\t\t&RowNewLotId  = &RowsLotInserted\r\n\t\t&RowNewLotOrd = 1\r\n\t\tFor &RowNewId = &RowsInserted To 1 Step -1\r\n",
				"\t\t\tLoad\r\n\t\t\t&RowNewLotOrd += 1\r\n\t\tEndFor\r\n");
			Assert.Equal(1, Count(text, "Do 'Add Rows Inserted'"));
			Assert.DoesNotContain("Do 'Add Rows Inserted'", Render(BC, null, Setting("Form", "GridNewLinesPosition", "Middle")));
		}

		[Fact]
		public void InsertAddsTheTransactionsLines_ElseTheSettings_ElseFive()
		{
			Action<XmlElement> defaultLines = t => ((XmlElement)t.ParentNode["transaction"]).SetAttribute("addLines", "<default>");
			Assert.Contains("\t&RowsInserted    += 5\r\n", Render(BC, defaultLines));
			Assert.Contains("\t&RowsInserted    += 7\r\n", Render(BC, defaultLines, Setting("Grid", "AddLines", " 7 ")));
		}

		[Fact]
		public void GridSettingsTurnOffTheRecordsCountTheClearSearchAndTheSearchImage()
		{
			string text = Render(WebPanel, null, Setting("Grid", "ShowRecordsNotFoundMessage", "false", "ShowClearSearch", "False", "ShowRememberSearch", "no"));
			Assert.DoesNotContain("&RecordsCount", text);
			Assert.DoesNotContain("'ClearSearch'", text);
			Assert.Contains("Event 'Search'\r\n\t// Reset Current Page to First.\r\n", text);
		}
	}

	public class FallbackTests
	{
		// An empty caption is the harmless mistake the code checks for: the form takes the panel's
		// description, or its name when it has none.
		[Fact]
		public void AnEmptyCaptionFallsBackToThePanelDescriptionThenToItsName()
		{
			Assert.Contains("\t// Form Caption initialization.\r\n\tForm.Caption = 'WWCustomer'\r\n", Render(WebPanel, t => t.RemoveAttribute("description")));
			Assert.Contains("\tForm.Caption = 'Invoices of ' + &CustomerName\r\n", Render(WorkPanel));
			Assert.DoesNotContain("Form.Caption", Render(Prompt));
		}

		// The values the code parses throw, as its comments say, when they are not what it reads.
		[Fact]
		public void ParsedValuesThatAreNotWhatTheCodeReadsThrow()
		{
			Assert.Throws<FormatException>(() => Render(BC, t => ((XmlElement)t.ParentNode["transaction"]).SetAttribute("addLines", "three")));
			Assert.Throws<FormatException>(() => Render(TwoPane, t => t["modes"].SetAttribute("chartWidth", "wide")));
			Assert.Throws<ArgumentException>(() => Render(WebPanel, t => t.SetAttribute("type", "Report")));
		}
	}
}
