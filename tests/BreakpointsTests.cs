/*
 * Tests the breakpoints window end to end on a SNES game made of nops. Each test opens the game,
 * shows the window, and drives its private handlers and dialog fields through TestSupport
 * reflection. Modal dialogs are answered by callbacks passed to TestSupport.WhileModal. Results
 * are checked against what the console's breakpoint manager holds, read through Held, rather than
 * against the list view alone. Every test closes the form in a finally block, so the next test
 * starts without an open game.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Marmelade.Core;
using Marmelade.Tools.Breakpoints;
using Marmelade.Tools.Breakpoints.Dialog;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// The breakpoints window: its add dialog, its commands, export and import, and the core
	/// stopping on what it holds.
	/// </summary>
	public class BreakpointsTests
	{
		/// <summary>
		/// A SNES ROM with nops at FFF0-FFFB, where its reset vector (FFFC) points.
		/// </summary>
		static MainForm OpenNops()
		{
			// Twelve 0xEA bytes are followed by F0 FF. Written at file offset 0x7FF0, they land on
			// bus FFF0-FFFD, so the vector read at FFFC is 0xFFF0, taken little-endian.
			return TestSupport.OpenGame(TestSupport.SNES, TestSupport.WriteRom(".sfc", 0x8000, 0x7FF0,
				0xEA, 0xEA, 0xEA, 0xEA, 0xEA, 0xEA, 0xEA, 0xEA, 0xEA, 0xEA, 0xEA, 0xEA, 0xF0, 0xFF));
		}

		static BreakpointsForm ShowBreakpoints(MainForm _Form)
		{
			BreakpointsForm breaks = _Form.GetBreakpoints();
			breaks.ShowToolForm();
			// Lets the shown window handle its pending messages before a test reads its controls.
			Application.DoEvents();
			return breaks;
		}

		static Breakpoint[] Held()
		{
			// Reads the core's own list, not the window's, so asserts see what the emulator will
			// stop on. Test two treats a null result as empty.
			return Emulator.Console.GetBreakpointMgr().GetBreakpoint();
		}

		/// <summary>
		/// Fills the add dialog's fields (memory -1 and null texts stay as they are) and presses OK.
		/// </summary>
		static void Answer(Form _Dialog, int _iMemory, string _sStart, string _sEnd, bool _bExec, bool _bRead, bool _bWrite)
		{
			// -1 and null leave the field as the dialog filled it, which the AddBreakpoint path
			// relies on. The three flags are set on every call.
			if (_iMemory >= 0)
				TestSupport.Field<ComboBox>(_Dialog, "comboMemory").SelectedIndex = _iMemory;
			if (_sStart != null)
				TestSupport.Field<TextBox>(_Dialog, "textStart").Text = _sStart;
			if (_sEnd != null)
				TestSupport.Field<TextBox>(_Dialog, "textEnd").Text = _sEnd;
			TestSupport.Field<CheckBox>(_Dialog, "checkExec").Checked = _bExec;
			TestSupport.Field<CheckBox>(_Dialog, "checkRead").Checked = _bRead;
			TestSupport.Field<CheckBox>(_Dialog, "checkWrite").Checked = _bWrite;
			// OK runs the dialog's checks; a refused entry keeps the dialog open.
			TestSupport.Field<Button>(_Dialog, "buttonOK").PerformClick();
		}

		[Fact]
		public void AddDeleteAndClearChangeWhatTheCoreHolds()
		{
			MainForm form = OpenNops();
			try
			{
				BreakpointsForm breaks = ShowBreakpoints(form);
				Core.Memory[] mems = Emulator.Console.GetMem();

				// Memory 0, range 8000-8003, with Exec and Write ticked.
				TestSupport.WhileModal(() => TestSupport.Call(breaks, "toolStripCmdAddBreak_Click", breaks, EventArgs.Empty),
					f => Answer(f, 0, "8000", "8003", true, false, true));
				// The memory viewer's way in: the dialog comes up on the range, with Read and Write.
				TestSupport.WhileModal(() => breaks.AddBreakpoint(mems[3], 0x10, 0x1F),
					f => TestSupport.Field<Button>(f, "buttonOK").PerformClick());

				// Entries come back in the order they were added. The second one shows the
				// dialog's default for this path: Read and Write, no Exec.
				Assert.Equal(2, Held().Length);
				Assert.Same(mems[0], Held()[0].Zone);
				Assert.Equal(new object[] { 0x8000u, 0x8003u, true, false, true }, new object[] { Held()[0].Start, Held()[0].End, Held()[0].Exec, Held()[0].Read, Held()[0].Write });
				Assert.Same(mems[3], Held()[1].Zone);
				Assert.Equal(new object[] { 0x10u, 0x1Fu, false, true, true }, new object[] { Held()[1].Start, Held()[1].End, Held()[1].Exec, Held()[1].Read, Held()[1].Write });

				ListView list = TestSupport.Field<ListView>(breaks, "listBreakpoints");
				list.Items[0].Selected = true;
				// Delete acts on the selected row. Row 0 is the first breakpoint, so only the
				// memory-viewer one should remain.
				TestSupport.Call(breaks, "toolStripCmdDelBreak_Click", breaks, EventArgs.Empty);
				Assert.Single(Held());
				Assert.Same(mems[3], Held()[0].Zone);

				// Clear must empty both the core's list and the list view.
				TestSupport.Call(breaks, "toolStripCmdClearBreak_Click", breaks, EventArgs.Empty);
				Assert.Empty(Held());
				Assert.Equal(0, list.Items.Count);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void TheDialogRefusesABadBreakpointAndStaysOpen()
		{
			MainForm form = OpenNops();
			try
			{
				BreakpointsForm breaks = ShowBreakpoints(form);
				// Stays true only if the dialog is visible after every refused entry.
				bool bOpenAfterEach = true;
				// The entries are an empty start, a non-hex start, a start after its end, and a
				// valid range that is refused because no access flag is ticked.
				string[][] bad = { new[] { "", "10" }, new[] { "1G", "10" }, new[] { "20", "10" }, new[] { "10", "20" } };

				int iModals = TestSupport.WhileModal(() => breaks.AddBreakpoint(Emulator.Console.GetMem()[0], 0, 0), f =>
				{
					// Forms other than the add dialog are the refusal message boxes; closing them
					// answers them, and WhileModal counts each one.
					if (!(f is AddBreakpoints))
					{
						f.Close();
						return;
					}
					// Run from the dialog's own loop, so each refusal's message box is answered above.
					f.BeginInvoke((Action)delegate
					{
						foreach (string[] entry in bad)
						{
							// -1 keeps the memory that AddBreakpoint preselected. Read is ticked
							// for every entry except bad[3].
							Answer(f, -1, entry[0], entry[1], false, entry != bad[3], false);
							bOpenAfterEach &= f.Visible;
						}
						// Closing without OK adds nothing.
						f.Close();
					});
				});

				// One dialog, then one message for each bad entry (the last has no flag checked).
				Assert.Equal(1 + bad.Length, iModals);
				Assert.True(bOpenAfterEach);
				Assert.Empty(Held() ?? new Breakpoint[0]);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void ExportThenImportGivesBackTheList()
		{
			MainForm form = OpenNops();
			try
			{
				BreakpointsForm breaks = ShowBreakpoints(form);
				Core.Memory[] mems = Emulator.Console.GetMem();
				string sFile = Path.Combine(Emulator.ROMFolder, "breaks.xml");

				// Add skips the dialog and goes straight to the window and the core.
				breaks.Add(new Breakpoint(mems[0], 0x8000, 0x8000, true, false, false));
				breaks.Add(new Breakpoint(mems[5], 0x02, 0x11, false, true, true));
				breaks.Add(new Breakpoint(mems[2], 0x100, 0x1FF, false, false, true));
				// Unticking row 1 disables the second breakpoint, so the round trip must also
				// carry Enabled.
				TestSupport.Field<ListView>(breaks, "listBreakpoints").Items[1].Checked = false;
				Breakpoint[] before = Held();

				TestSupport.Call(breaks, "SaveBreakpoints", sFile);
				// Clearing between save and load proves the list comes from the file.
				TestSupport.Call(breaks, "toolStripCmdClearBreak_Click", breaks, EventArgs.Empty);
				TestSupport.Call(breaks, "LoadBreakpoints", sFile);

				Assert.Equal(before.Length, Held().Length);
				for (int i = 0; i < before.Length; i++)
				{
					Breakpoint a = before[i], b = Held()[i];
					// Loading must resolve each zone to the console's own Memory object, not to a
					// copy.
					Assert.Same(a.Zone, b.Zone);
					Assert.Equal(new object[] { a.Start, a.End, a.Exec, a.Read, a.Write, a.Enabled }, new object[] { b.Start, b.End, b.Exec, b.Read, b.Write, b.Enabled });
				}
				Assert.False(Held()[1].Enabled);

				// An entry on a memory this console lacks is skipped; a file that is not a list
				// leaves the list as it was.
				File.WriteAllText(sFile, File.ReadAllText(sFile).Replace("\"" + mems[5].GetName() + "\"", "\"Nowhere\""));
				TestSupport.Call(breaks, "LoadBreakpoints", sFile);
				Assert.Equal(new[] { mems[0], mems[2] }, Array.ConvertAll(Held(), b => b.Zone));
				File.WriteAllText(sFile, "not xml");
				TestSupport.Call(breaks, "LoadBreakpoints", sFile);
				Assert.Equal(2, Held().Length);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void AnExecBreakpointStopsTheRunningConsoleUnlessDisabled()
		{
			MainForm form = OpenNops();
			int iBreaks = 0;
			EmulatorMgr.OnBreakDelegate onBreak = _CPU => iBreaks++;
			try
			{
				BreakpointsForm breaks = ShowBreakpoints(form);
				EmulatorMgr console = Emulator.Console;
				Registers regs = console.GetCPU()[0].GetRegisters();
				console.OnBreak += onBreak;

				// F9's path: an exec breakpoint on one address, then switched off by the toggle.
				breaks.Add(new Breakpoint(console.GetMem()[0], 0xFFF2, 0xFFF2, true, false, false));
				// Active means execution reaching FFF2 in memory 0 should break.
				Assert.Equal(BreakpointsForm.BreakStatus.Active, breaks.NeedToBreakExec(0xFFF2, console.GetMem()[0]));
				TestSupport.Call(breaks, "toolStripCmdToggleBreakpoint_Click", breaks, EventArgs.Empty);
				Assert.Equal(BreakpointsForm.BreakStatus.Disable, breaks.NeedToBreakExec(0xFFF2, console.GetMem()[0]));
				// Register 0 holds the PC as bank plus address, so this restarts execution at the
				// first nop.
				regs.SetRegisterValue(0, "00FFF0");
				form.RunFrame();
				Assert.False(console.IsNeedBreak());
				Assert.Equal(0, iBreaks);

				TestSupport.Call(breaks, "toolStripCmdToggleBreakpoint_Click", breaks, EventArgs.Empty);
				regs.SetRegisterValue(0, "00FFF0");
				form.RunFrame();
				Assert.True(console.IsNeedBreak());
				// Two one-byte nops run from FFF0, and the core stops with the PC on FFF2 before
				// running the instruction there.
				Assert.Equal("00FFF2", regs.GetRegisterValue(0));
				Assert.Equal(1, iBreaks);
				console.OnBreak -= onBreak;
			}
			finally
			{
				TestSupport.Close(form);
			}
		}
	}
}
