using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Marmelade.Core;
using Marmelade.Tools;
using Marmelade.Tools.Disassembler;
using Marmelade.Tools.Disassembler.Dialog;
using Marmelade.Tools.Disassembler.UserCtrl;
using Marmelade.Tools.Source;
using Marmelade.Util;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// The per-CPU tools as MainForm makes them: disassembler (map, label, comment, flags, goto,
	/// find, step, dump), registers, call stack and find results; and watch expressions.
	/// </summary>
	public class DisassemblerTests
	{
		/// <summary>
		/// The reset vector (00:FFFC) of a SNES ROM counting up points at 00:FDFC, where this puts
		/// a JSR $9000.
		/// </summary>
		static string SnesRom()
		{
			return TestSupport.WriteRom(".sfc", 0x8000, 0x7DFC, 0x20, 0x00, 0x90);
		}

		static T Tool<T>(MainForm _Form) where T : ToolForm
		{
			return TestSupport.Field<List<ToolForm>>(_Form, "mGameTools").OfType<T>().First();
		}

		/// <summary>
		/// Answers a disassembler dialog: types in its text box and presses its OK button.
		/// </summary>
		static Action<Form> Answer(string _sBox, string _sText)
		{
			return f =>
			{
				f.Controls[_sBox].Text = _sText;
				((Button)f.Controls["btnOK"]).PerformClick();
			};
		}

		/// <summary>
		/// Pauses the game, puts the PC back on the JSR and steps in through the disassembler (the
		/// next frame carries the step out); each break selects the PC.
		/// </summary>
		static void PauseAndStepIn(MainForm _Form, CPUDisassemblerForm _Disasm)
		{
			Emulator.Console.Break();
			_Form.RunFrame();
			Assert.Equal(_Disasm.GetCPU().GetRegisters().GetRunningAddr(), _Disasm.GetSelectedPos());
			_Disasm.GetCPU().GetRegisters().SetRegisterValue(0, "00FDFC");
			TestSupport.Call(_Disasm, "toolStripStepIn_Click", null, EventArgs.Empty);
			_Form.RunFrame();
			Application.DoEvents();
			Assert.Equal(0x9000u, _Disasm.GetSelectedPos());
		}

		[Fact]
		public void MapLabelCommentAndFlagEditsChangeTheMapAndComeBackFromTheMapFile()
		{
			string sRom = SnesRom();
			MainForm form = TestSupport.OpenGame(TestSupport.SNES, sRom);
			try
			{
				CPUDisassemblerForm disasm = Tool<CPUDisassemblerForm>(form);
				MemoryMap map = disasm.GetCPU().GetBusMem().GetMap();

				disasm.SetSelectedPos(0x8010);
				TestSupport.Call(disasm, "byteToolStripMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal(MapTypes.Data8, map.GetMapType(0x8010));
				TestSupport.Call(disasm, "wordToolStripMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal(MapTypes.Data16, map.GetMapType(0x8010));
				Assert.Equal(MapTypes.SubCode, map.GetMapType(0x8011));
				TestSupport.Call(disasm, "unknownToolStripMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal(MapTypes.Unknow, map.GetMapType(0x8010));

				disasm.SetSelectedPos(0x8000);
				TestSupport.Call(disasm, "codeToolStripMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal(MapTypes.Code, map.GetMapType(0x8000));
				ToolStripMenuItem[] flagItems = TestSupport.Field<ToolStripMenuItem[]>(disasm, "mFlagMenuItem");
				TestSupport.Call(disasm, "flagMapToolStripMenuItem_Click", flagItems[1], EventArgs.Empty);
				Assert.Equal(2u, map.GetFlags(0x8000));
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "renameToolStripMenuItem_Click", null, EventArgs.Empty), Answer("txtLabel", " Entry "));
				Assert.Equal("Entry", map.GetLabel(0x8000));
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "commentToolStripMenuItem_Click", null, EventArgs.Empty), Answer("txtComment", "first\r\nsecond"));
				Assert.Equal("first\nsecond", map.GetComment(0x8000));

				// Quit saves the map beside the ROM; the next disassembler loads it back.
				form.CloseGame();
				Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(sRom), "game-65c816.map")));
				map.Clear();
				TestSupport.Close(form);
				form = TestSupport.OpenGame(TestSupport.SNES, sRom);
				Assert.Equal("Entry", map.GetLabel(0x8000));
				Assert.Equal("first\nsecond", map.GetComment(0x8000));
				Assert.Equal(MapTypes.Code, map.GetMapType(0x8000));
				Assert.Equal(2u, map.GetFlags(0x8000));

				// A blank label or comment removes it.
				disasm = Tool<CPUDisassemblerForm>(form);
				disasm.SetSelectedPos(0x8000);
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "renameToolStripMenuItem_Click", null, EventArgs.Empty), Answer("txtLabel", ""));
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "commentToolStripMenuItem_Click", null, EventArgs.Empty), Answer("txtComment", "  "));
				Assert.Null(map.GetLabel(0x8000));
				Assert.Null(map.GetComment(0x8000));
				map.Clear();
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void MegadriveMapsLongAndAsciiAndTogglesItsSourceLines()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.MEGADRIVE, TestSupport.WriteRom(".bin", 0x1000, 0x200, (byte)'H', (byte)'i', 0));
			CPUDisassemblerForm disasm = null;
			try
			{
				// A listing in the source manager: its first 3 lines list 000200.
				string sListing = Path.Combine(Emulator.ROMFolder, "game.lst");
				File.WriteAllLines(sListing, new[] { "; start", "Start:", "00000200  4E71  nop" });
				Emulator.Console.GetSourceMgr().AddFile(sListing);
				disasm = new CPUDisassemblerForm(form, new ToolStripMenuItem(), Emulator.Console.GetCPU()[0]);
				MemoryMap map = disasm.GetCPU().GetBusMem().GetMap();

				disasm.SetSelectedPos(0x200);
				TestSupport.Call(disasm, "longToolStripMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal(MapTypes.Data32, map.GetMapType(0x200));
				TestSupport.Call(disasm, "aSCIIStringToolStripMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal(MapTypes.DataAscii, map.GetMapType(0x200));
				// The terminator is drawn in hex.
				TestSupport.Call(disasm, "panelASM_Paint", null, new PaintEventArgs(System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(600, 400)), System.Drawing.Rectangle.Empty));
				TextDrawer text = TestSupport.Field<TextDrawer>(disasm, "mText");
				Assert.Contains("'Hi', 00", (string)TestSupport.Call(text, "GenerateTextMatrix", TestSupport.Field<System.Collections.IDictionary>(text, "mTexts")[System.Drawing.Color.Black]));

				// The selection goes on the data row, after the source rows; the button hides them.
				Assert.True(TestSupport.Field<ToolStripButton>(disasm, "toolStripButtonToggleCode").Available);
				Assert.Equal(3u, TestSupport.Field<uint>(disasm, "muiSelectedLine"));
				Assert.Equal(4u, TestSupport.Call(disasm, "GetLineCountByPos", 0x200u));
				// Scrolled past the source rows, each comment row shows its own comment line.
				map.SetComment(0x200, "one\ntwo");
				for (int i = 0; i < 16 && (TestSupport.Field<uint>(disasm, "muiViewPos") != 0x200 || TestSupport.Field<uint>(disasm, "muiViewLine") != 3); i++)
					TestSupport.Call(disasm, "panelASM_OnMouseWheel", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
				TestSupport.Call(disasm, "panelASM_Paint", null, new PaintEventArgs(System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(600, 400)), System.Drawing.Rectangle.Empty));
				string sComments = (string)TestSupport.Call(text, "GenerateTextMatrix", TestSupport.Field<System.Collections.IDictionary>(text, "mTexts")[System.Drawing.Color.Green]);
				Assert.Contains(";one", sComments);
				Assert.Contains(";two", sComments);
				map.SetComment(0x200, null);
				TestSupport.Call(disasm, "toolStripButtonToggleCode_Click", null, EventArgs.Empty);
				Assert.Equal(1u, TestSupport.Call(disasm, "GetLineCountByPos", 0x200u));
			}
			finally
			{
				if (disasm != null)
				{
					disasm.RemoveBind();
					disasm.Dispose();
				}
				if (Emulator.Console != null)
					Emulator.Console.GetSourceMgr().Clear();
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void GotoAndFindReachTheirAddressAndRefuseWhatIsNotThere()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.SNES, SnesRom());
			try
			{
				CPUDisassemblerForm disasm = Tool<CPUDisassemblerForm>(form);
				MemoryMap map = disasm.GetCPU().GetBusMem().GetMap();
				map.SetLabel(0x8010, "QuuxLoop");
				map.SetComment(0x8030, "back to quux");
				map.SetMapType(0xFDFC, MapTypes.Code);

				TestSupport.WhileModal(() => TestSupport.Call(disasm, "gotoToolStripMenuItem_Click", null, EventArgs.Empty), Answer("txtAddress", "QuuxLoop"));
				Assert.Equal(0x8010u, disasm.GetSelectedPos());
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "gotoToolStripMenuItem_Click", null, EventArgs.Empty), Answer("txtAddress", "$9000"));
				Assert.Equal(0x9000u, disasm.GetSelectedPos());

				// Find goes to the first hit after the selection, wrapping round, and lists all.
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "findToolStripMenuItem_Click", null, EventArgs.Empty), Answer("txtFind", "QUUX"));
				Assert.Equal(0x8010u, disasm.GetSelectedPos());
				List<FindDiag.Instance> results = disasm.GetFindDialog().GetLastResults();
				Assert.Equal(new[] { "Label 8010", "Comment 8030" }, results.Select(r => r.Type + " " + r.Position.ToString("X")));
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "findToolStripMenuItem_Click", null, EventArgs.Empty), Answer("txtFind", "jsr $009000"));
				Assert.Equal(0xFDFCu, disasm.GetSelectedPos());

				// The results window lists the last results; picking one moves the disassembler.
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "findToolStripMenuItem_Click", null, EventArgs.Empty), Answer("txtFind", "quux"));
				FastObjectListView list = TestSupport.Field<FastObjectListView>(Tool<CPUFindResultForm>(form), "listFind");
				Application.DoEvents();
				Assert.Equal(2, list.VirtualListSize);
				list.SelectedObject = disasm.GetFindDialog().GetLastResults()[1];
				Application.DoEvents();
				Assert.Equal(0x8030u, disasm.GetSelectedPos());

				// An unknown label and a text found nowhere are refused with a message.
				GotoDiag gotoDiag = TestSupport.Field<GotoDiag>(disasm, "mGoto");
				gotoDiag.Controls["txtAddress"].Text = "Nowhere";
				gotoDiag.DialogResult = DialogResult.None;
				Assert.Equal(1, TestSupport.WhileModal(() => TestSupport.Call(gotoDiag, "btnOK_Click", null, EventArgs.Empty), f => f.Close()));
				Assert.Equal(DialogResult.None, gotoDiag.DialogResult);
				FindDiag findDiag = disasm.GetFindDialog();
				findDiag.Controls["txtFind"].Text = "Nowhere";
				findDiag.DialogResult = DialogResult.None;
				Assert.Equal(1, TestSupport.WhileModal(() => TestSupport.Call(findDiag, "btnOK_Click", null, EventArgs.Empty), f => f.Close()));
				Assert.Equal(DialogResult.None, findDiag.DialogResult);
				Assert.Equal(0x8030u, disasm.GetSelectedPos());
				// The Z80 keeps no labels: a number is its address, anything else is refused.
				GotoDiag gotoZ80 = new GotoDiag { CPU = ConsoleMgr.Consoles[TestSupport.MEGADRIVE].GetCPU()[1] };
				gotoZ80.Controls["txtAddress"].Text = "1234";
				TestSupport.Call(gotoZ80, "btnOK_Click", null, EventArgs.Empty);
				Assert.Equal(0x1234u, gotoZ80.Position);
				gotoZ80.Controls["txtAddress"].Text = "zz";
				Assert.Equal(1, TestSupport.WhileModal(() => TestSupport.Call(gotoZ80, "btnOK_Click", null, EventArgs.Empty), f => f.Close()));
				gotoZ80.Dispose();
				map.Clear();
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void StepMovesTheCursorAndTheCallStackListsTheFrames()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.SNES, SnesRom());
			try
			{
				CPUDisassemblerForm disasm = Tool<CPUDisassemblerForm>(form);
				PauseAndStepIn(form, disasm);

				CPUCallstackForm callstack = Tool<CPUCallstackForm>(form);
				callstack.ShowToolForm();
				Application.DoEvents();
				// Newest frame first: the JSR's target, then its caller, which was at the JSR.
				ListViewNF list = TestSupport.Field<ListViewNF>(callstack, "listCallStacks");
				Assert.Equal((int)disasm.GetCPU().GetCallstack().GetCallCount(), list.Items.Count);
				Assert.Equal("009000", list.Items[0].Text);
				list.Items[1].Selected = true;
				Application.DoEvents();
				Assert.Equal(0xFDFCu, disasm.GetSelectedPos());

				// F9 toggles an exec breakpoint on the selected address.
				Breakpoint breakpoint = new Breakpoint(disasm.GetCPU().GetBusMem(), 0xFDFC, 0xFDFC, true, false, false);
				TestSupport.Call(disasm, "panelASM_OnKeyDown", null, new KeyEventArgs(Keys.F9));
				Assert.NotEqual(-1, form.GetBreakpoints().Find(breakpoint));
				TestSupport.Call(disasm, "panelASM_OnKeyDown", null, new KeyEventArgs(Keys.F9));
				Assert.Equal(-1, form.GetBreakpoints().Find(breakpoint));
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void RegisterWindowWritesTheEditedRegister()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.SNES, SnesRom());
			try
			{
				PauseAndStepIn(form, Tool<CPUDisassemblerForm>(form));
				CPURegistersForm registers = Tool<CPURegistersForm>(form);
				TextRegister regA = TestSupport.Field<TextRegister[]>(registers, "mRegEdit")[1];
				Assert.Equal("A", regA.Text.Trim());

				TestSupport.Field<TextBox>(regA, "mValue").Text = "12AB";
				Assert.Equal("12AB", Emulator.Console.GetCPU()[0].GetRegisters().GetRegisterValue(1));
				// A refresh on break shows the values without writing them back.
				TestSupport.Call(registers, "RefreshRegisters");
				Assert.Equal("12AB", regA.Value);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void WatchExpressionFollowsPrecedenceAndNamesUnknownVariables()
		{
			EmulatorMgr md = ConsoleMgr.Consoles[TestSupport.MEGADRIVE];
			WatchExpression watch = new WatchExpression();

			Assert.Equal("14", watch.ParseExpression(md.GetSourceMgr(), md.GetCPU()[0], "1 + 2 * 3 << 1"));
			Assert.Equal("1", watch.ParseExpression(md.GetSourceMgr(), md.GetCPU()[0], "(0x10 - 6) / 2 == 5 && 3 < 4 || 0"));
			Assert.Equal("Error: Undefined variable counter", watch.ParseExpression(md.GetSourceMgr(), md.GetCPU()[0], "counter + 1"));
		}

		/// <summary>
		/// The word under the pointer, as the disassembler asks for it: in text printed with no
		/// tag, untagged beside tagged text; none on the blank end of a shorter line or left of
		/// the text.
		/// </summary>
		[Fact]
		public void TheTextDrawerFindsTheWordUnderThePointer()
		{
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(10, 10))
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			using (TextDrawer text = new TextDrawer())
			{
				Func<int, int, System.Drawing.Point> cell = (iColumn, iLine) => new System.Drawing.Point((int)((iColumn + 0.5f) * text.CharWidth), (int)((iLine + 0.5f) * text.LineHeight));
				text.Clear(graphics);
				text.Print("ab cd\nxy");
				Assert.Equal("cd", text.GetWord(cell(4, 0)));
				Assert.Null(text.GetWord(cell(4, 1)));
				Assert.Null(text.GetWord(new System.Drawing.Point(-(int)(2 * text.CharWidth) - 1, 0)));

				text.Clear(graphics);
				text.PrintWithTag("label", "lbl");
				text.Print(" cd");
				text.RenderText(graphics);
				Assert.Equal("lbl", text.GetWord(cell(1, 0)));
				Assert.Equal("cd", text.GetWord(cell(5, 0)));
			}
		}

		[Fact]
		public void DumpWritesTheSelectedRangeAsBass()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.SNES, SnesRom());
			try
			{
				CPUDisassemblerForm disasm = Tool<CPUDisassemblerForm>(form);
				MemoryMap map = disasm.GetCPU().GetBusMem().GetMap();
				map.SetMapType(0xFDFC, MapTypes.Code);
				map.SetMapType(0xFDFF, MapTypes.Data8);
				map.SetLabel(0x9000, "Main");
				map.SetComment(0xFDFC, "call\nmain");
				disasm.SetSelectedPos(0xFDFF);
				// Shift+Up moves the selection start up to the JSR, its end stays.
				TestSupport.Call(disasm, "panelASM_OnKeyDown", null, new KeyEventArgs(Keys.Up | Keys.Shift));

				string sFile = Path.Combine(Path.GetTempPath(), "marmelade-dump-" + Guid.NewGuid().ToString("N") + ".asm");
				TestSupport.Call(disasm, "contextMenuASM_Opening", null, new CancelEventArgs());
				ToolStripMenuItem[] dumpItems = TestSupport.Field<ToolStripMenuItem[]>(disasm, "mDumpMenuItem");
				Assert.Equal("Bass", dumpItems[0].Text);
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "DumpMenuItem_Click", dumpItems[0], EventArgs.Empty), f => SaveAs(f, sFile));
				Assert.Equal("\n{util::patch $00FDFC}\n//call\n\tjsr Main\t\t//main\n\tdb $FF\n", File.ReadAllText(sFile));
				File.Delete(sFile);
				TestSupport.WhileModal(() => TestSupport.Call(disasm, "DumpMenuItem_Click", dumpItems[1], EventArgs.Empty), f => SaveAs(f, sFile));
				Assert.Equal("\norg $00FDFC\n;call\n\tjsr Main\t\t;main\n\tdb $FF\n", File.ReadAllText(sFile));
				File.Delete(sFile);
				map.Clear();
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		/// <summary>
		/// Answers Mono's save file dialog: the file name goes in its name box (the editable
		/// combo box) and Save is pressed.
		/// </summary>
		static void SaveAs(Form _Dialog, string _sFile)
		{
			Control box = Descendants(_Dialog).First(c => c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown);
			box.Text = _sFile;
			((Button)_Dialog.AcceptButton).PerformClick();
		}

		static IEnumerable<Control> Descendants(Control _Parent)
		{
			foreach (Control child in _Parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in Descendants(child))
					yield return grandChild;
			}
		}
	}
}
