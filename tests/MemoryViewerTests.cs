/*
 * Drives the main window's first memory viewer and its hex editor on an opened SNES game. Private
 * fields and protected handlers are reached by name through TestSupport, so keys, typed characters
 * and menu clicks take the same paths as user input. Bytes are written and read directly on the
 * console's memories, so each assertion compares what the editor shows or writes with the memory
 * itself. Each test opens its own window and closes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Marmelade.Core;
using Marmelade.Tools.Memory;
using Marmelade.Tools.Memory.UserControl;
using Marmelade.Util;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// The memory viewers of the main window: the hex editor's keys, character tables, one
	/// position per memory, and the context menu's Copy and Add breakpoint.
	/// </summary>
	public class MemoryViewerTests
	{
		/// <summary>
		/// Index into the console's memory list; the combo box follows the same order, as the first
		/// test checks with Assert.Same.
		/// </summary>
		const int VRAM = 3;

		static MemoryViewer Viewer(MainForm _Form)
		{
			// Takes the first viewer from the window's private list, then shows it and pumps
			// messages so that its controls exist before a test uses them.
			MemoryViewer viewer = TestSupport.Field<List<MemoryViewer>>(_Form, "mMemoryViewers")[0];
			viewer.ShowToolForm();
			Application.DoEvents();
			return viewer;
		}

		static HexEditor Editor(MemoryViewer _Viewer)
		{
			return TestSupport.Field<HexEditor>(_Viewer, "memEditor");
		}

		static MainForm OpenGame()
		{
			return TestSupport.OpenGame(TestSupport.SNES, TestSupport.WriteRom(".sfc", 0x8000));
		}

		static void Key(HexEditor _Editor, Keys _Key)
		{
			TestSupport.Call(_Editor, "OnKeyDown", new KeyEventArgs(_Key));
		}

		static void Type(HexEditor _Editor, string _sChars)
		{
			foreach (char c in _sChars)
				TestSupport.Call(_Editor, "OnKeyPress", new KeyPressEventArgs(c));
		}

		static string Text(HexEditor _Editor, uint _uiLine)
		{
			// GetTextCells returns one string for each byte cell of the line that starts at the
			// given address; joined, they give that line's character column.
			return string.Concat((string[])TestSupport.Call(_Editor, "GetTextCells", _uiLine));
		}

		[Fact]
		public void KeysMoveTheCursorAndHexDigitsWriteBytes()
		{
			MainForm form = OpenGame();
			try
			{
				MemoryViewer viewer = Viewer(form);
				HexEditor editor = Editor(viewer);
				Core.Memory vram = Emulator.Console.GetMem()[VRAM];
				TestSupport.Field<ComboBox>(viewer, "comboMemTypes").SelectedIndex = VRAM;
				Assert.Same(vram, editor.Memory);

				// Trace: Down moves one 16-byte line, from 0x20 to 0x30; Right gives 0x31;
				// Shift+Left goes back to 0x30 while selecting; Right returns to 0x31.
				editor.CursorPosition = 0x20;
				Key(editor, Keys.Down);
				Key(editor, Keys.Right);
				Key(editor, Keys.Left | Keys.Shift);
				Key(editor, Keys.Right);
				Assert.Equal(0x31u, editor.CursorPosition);
				// Two digits per byte, then the cursor moves on; a key that is no hex digit writes nothing.
				Type(editor, "4g");
				// The second digit joins the first one typed, whatever the byte reads back.
				vram.SetByte(0x31, 0xFF);
				// The byte now holds 0xFF, yet typing 1 still gives 0x41 from the 4 typed before,
				// and the cursor moves on to 0x32.
				Type(editor, "1");
				// B sets only the high nibble of 0x32, so only that nibble is checked and the
				// cursor stays on 0x32.
				Type(editor, "B");
				Assert.Equal(0x41, vram.GetByte(0x31));
				Assert.Equal(0xB0, vram.GetByte(0x32) & 0xF0);
				Assert.Equal(0x32u, editor.CursorPosition);
				Assert.Equal("A", Text(editor, 0x30).Substring(1, 1));

				Key(editor, Keys.End | Keys.Control);
				// Ctrl+End moves to the last byte and scrolls the view so that the byte lies
				// within 0x1000 bytes past Position.
				Assert.Equal(vram.GetSize() - 1, editor.CursorPosition);
				Assert.True(editor.Position <= editor.CursorPosition && editor.CursorPosition - editor.Position < 0x1000);
				Key(editor, Keys.Home | Keys.Control);
				Assert.Equal(0u, editor.Position);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void ATableFileMapsBytesToItsTextAndSkipsBadLines()
		{
			MainForm form = OpenGame();
			try
			{
				HexEditor editor = Editor(Viewer(form));
				Core.Memory vram = Emulator.Console.GetMem()[VRAM];
				editor.Memory = vram;
				byte[] bytes = { 0x41, 0x82, 0x83, 0x42, 0x43, 0x82, 0x20, 0x00 };
				for (uint i = 0; i < bytes.Length; i++)
					vram.SetByte(0x100 + i, bytes[i]);

				string sFile = Path.Combine(Path.GetTempPath(), "marmelade-" + Guid.NewGuid().ToString("N") + ".tbl");
				File.WriteAllText(sFile, "41=A\n8283=\u3042\nzz=Q\n4=R\n43\n42=B=\n20= \n");
				TBL table = new TBL(sFile);
				editor.Tbl = table;
				Assert.Equal(Path.GetFileName(sFile), table.Name);
				// 82 83 is one character over two cells; 43 and a lone 82 have no entry.
				Assert.StartsWith("A\u3042B=.. .", Text(editor, 0x100));

				editor.Tbl = TBL.Unicode;
				// The built-in Unicode table reads each byte pair little-endian: 41 82 gives
				// U+8241, 20 00 a space, and the zero word at 0x106 a dot.
				Assert.StartsWith("\u8241\u4283\u8243 .", Text(editor, 0x100));
				File.Delete(sFile);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void EachMemoryKeepsItsPositionAndTheMainWindowFocusesARange()
		{
			MainForm form = OpenGame();
			try
			{
				MemoryViewer viewer = Viewer(form);
				HexEditor editor = Editor(viewer);
				ComboBox combo = TestSupport.Field<ComboBox>(viewer, "comboMemTypes");
				Core.Memory[] mems = Emulator.Console.GetMem();

				combo.SelectedIndex = 0;
				editor.Position = 0x8120;
				combo.SelectedIndex = VRAM;
				Assert.Equal(0u, editor.Position);
				editor.Position = 0x45;
				combo.SelectedIndex = 0;
				Assert.Equal(0x8120u, editor.Position);
				combo.SelectedIndex = VRAM;
				// Positions are kept per memory and on 16-byte lines, so 0x45 comes back as 0x40
				// and memory 0 keeps 0x8120.
				Assert.Equal(0x40u, editor.Position);

				// The disassembler's "View in hex editor" goes through here.
				form.SetFocusHex(mems[0], 0x8234, 0x8238);
				Assert.Equal(0, combo.SelectedIndex);
				// Focusing picks the memory's combo entry, scrolls to the line that holds the
				// start, and treats the end as exclusive, so 0x8238 selects up to 0x8237.
				Assert.Equal(0x8230u, editor.Position);
				Assert.Equal(new[] { 0x8234u, 0x8237u }, new[] { editor.SelectionStart, editor.SelectionEnd });
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void TheMenuCopiesTheSelectionAndAddsABreakpointOnIt()
		{
			MainForm form = OpenGame();
			try
			{
				MemoryViewer viewer = Viewer(form);
				HexEditor editor = Editor(viewer);
				Core.Memory vram = Emulator.Console.GetMem()[VRAM];
				TestSupport.Field<ComboBox>(viewer, "comboMemTypes").SelectedIndex = VRAM;
				Assert.Same(TestSupport.Field<ContextMenuStrip>(viewer, "contextMenuData"), editor.ContextMenuStrip);
				vram.SetByte(0x10, 0x0A);
				vram.SetByte(0x11, 0xFF);
				vram.SetByte(0x12, 0x3C);
				editor.CursorPosition = 0x12;
				editor.SetSelectStart(0x10);

				TestSupport.Call(viewer, "copyToolStripMenuItem_Click", viewer, EventArgs.Empty);
				// Copy writes each selected byte, ends included, as two hex digits separated by
				// spaces.
				Assert.Equal("0A FF 3C", Clipboard.GetText());

				// The breakpoint dialog is modal. WhileModal clicks its OK button while the call
				// waits, and the new breakpoint takes the selected range and memory.
				TestSupport.WhileModal(() => TestSupport.Call(viewer, "addBreakpointToolStripMenuItem_Click", viewer, EventArgs.Empty),
					f => TestSupport.Field<Button>(f, "buttonOK").PerformClick());
				Breakpoint[] held = Emulator.Console.GetBreakpointMgr().GetBreakpoint();
				Assert.Single(held);
				Assert.Same(vram, held[0].Zone);
				Assert.Equal(new[] { 0x10u, 0x12u }, new[] { held[0].Start, held[0].End });
			}
			finally
			{
				TestSupport.Close(form);
			}
		}
	}
}
