/*
 * Opens a game and shows a PropertiesForm bound to the console's first group of properties, then
 * reads the rows of its TreeListView as Name=Value strings. The theory checks, on SNES and
 * Megadrive, that a register written on the bus shows in the tree only after a step and a frame.
 * The fact drives expand and collapse through the context menu and the double-click handler. Each
 * test unbinds and disposes the form before closing the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Marmelade.Core;
using Marmelade.Tools.Properties;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// The Properties window: the console's register tree, refreshed on a break, and its context
	/// menu and double-click, which expand and collapse the tree.
	/// </summary>
	public class PropertiesTests
	{
		static PropertiesForm ShowProperties(MainForm _Form)
		{
			PropertiesForm props = new PropertiesForm(_Form, new ToolStripMenuItem(), Emulator.Console.GetGroupProperties()[0]);
			props.ShowToolForm();
			Application.DoEvents();
			return props;
		}

		static void Close(MainForm _Form, PropertiesForm _Props)
		{
			_Props.RemoveBind();
			_Props.Dispose();
			TestSupport.Close(_Form);
		}

		static TreeListView Tree(PropertiesForm _Props)
		{
			return TestSupport.Field<TreeListView>(_Props, "treeListView");
		}

		/// <summary>
		/// "Name=Value" for each row the tree lists.
		/// </summary>
		static string[] Rows(TreeListView _Tree)
		{
			// VirtualListSize counts only visible rows, so children of a collapsed row are not
			// listed.
			string[] rows = new string[_Tree.VirtualListSize];
			for (int i = 0; i < rows.Length; i++)
				rows[i] = _Tree.Items[i].Text + "=" + _Tree.Items[i].SubItems[1].Text;
			return rows;
		}

		static void Menu(TreeListView _Tree, string _sText)
		{
			// Single throws when no item, or more than one, has this text, which fails the test.
			_Tree.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == _sText).PerformClick();
		}

		[Theory]
		[InlineData(TestSupport.SNES, ".sfc", 0x2100u, new byte[] { 0x8F }, "PPU", 32, 2, "Brightness=0", "Brightness=15")]
		[InlineData(TestSupport.MEGADRIVE, ".bin", 0xC00004u, new byte[] { 0x81, 0x74 }, "VDP", 24, 1, "Reg 01=0x00", "Reg 01=0x74")]
		public void ListsTheRegisterTreeAndShowsANewValueAfterAStep(int _iConsole, string _sExt, uint _uiAddr, byte[] _Write,
			string _sTitle, int _iRows, int _iRow, string _sBefore, string _sAfter)
		{
			MainForm form = TestSupport.OpenGame(_iConsole, TestSupport.WriteRom(_sExt, 0x8000, 0x7FFC, 0x00, 0x80));
			PropertiesForm props = ShowProperties(form);
			try
			{
				Emulator.Console.Break();
				Assert.Equal(_sTitle, props.Text);
				Assert.Equal(_iRows, Rows(Tree(props)).Length);
				Assert.Equal(_sBefore, Rows(Tree(props))[_iRow]);

				for (int i = 0; i < _Write.Length; i++)
					Emulator.Console.GetMem()[0].SetByte(_uiAddr + (uint)i, _Write[i]);
				// A bus write alone leaves the row unchanged. On Megadrive the bytes 81 74 make
				// one control word that sets register 1 to 0x74.
				Assert.Equal(_sBefore, Rows(Tree(props))[_iRow]);
				Emulator.Console.GetCPU()[0].StepIn();
				form.RunFrame();
				Application.DoEvents();
				Assert.Equal(_sAfter, Rows(Tree(props))[_iRow]);
			}
			finally
			{
				Close(form, props);
			}
		}

		[Fact]
		public void MenuAndDoubleClickExpandAndCollapseTheTree()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.SNES, TestSupport.WriteRom(".sfc", 0x8000, 0x7FFC, 0x00, 0x80));
			PropertiesForm props = ShowProperties(form);
			try
			{
				Emulator.Console.Break();
				TreeListView tree = Tree(props);
				List<TextProperty> roots = Emulator.Console.GetGroupProperties()[0].GetProperties();
				TextProperty bg3 = roots[5];

				Menu(tree, "Collapse All");
				// Collapsed, only the ten root rows remain.
				Assert.Equal(10, Rows(tree).Length);
				tree.SelectedObject = bg3;
				TestSupport.Call(tree, "OnDoubleClick", EventArgs.Empty);
				// Double-clicking the selected BG3 expands it, and its children follow at rows 6
				// and 7; a second double-click collapses it again.
				Assert.Equal(new[] { "BG3=00", "Tile map=$0000", "Map size=32x32" }, Rows(tree).Skip(5).Take(3));
				TestSupport.Call(tree, "OnDoubleClick", EventArgs.Empty);
				Assert.Equal(10, Rows(tree).Length);

				// From a nested row, only its branch stays open.
				Menu(tree, "Expend All");
				Assert.Equal(32, Rows(tree).Length);
				tree.SelectedObject = bg3.Childs[1];
				Menu(tree, "Collapse All But This");
				// Of the 32 rows only 14 stay: the roots and the branch that is open down to the
				// selected row.
				Assert.Equal(14, Rows(tree).Length);
				Assert.True(tree.IsExpanded(bg3));
				Assert.False(tree.IsExpanded(roots[4]));

				// Refresh reads the registers again without a break.
				Emulator.Console.GetMem()[0].SetByte(0x2105, 0x03);
				Menu(tree, "Refresh");
				// Row 2 now shows the byte written at 0x2105.
				Assert.Equal("BGMODE=03", Rows(tree)[2]);
			}
			finally
			{
				Close(form, props);
			}
		}
	}
}
