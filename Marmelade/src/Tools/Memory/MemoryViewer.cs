/*
 * Tool window that shows one of the console's memories in a HexEditor, which fills the space under
 * a top panel holding a memory choice and a character-table choice. Switching memory saves the top
 * row of the memory being left and restores the top row of the one chosen, each indexed in the
 * order of Emulator.Console.GetMem(). Tables start with the built-in ASCII and Unicode ones, and
 * loaded files are added after them. The editor's context menu copies the selection as hex or adds
 * a breakpoint over it, and the editor is redrawn on each emulator break until RemoveBind
 * unsubscribes.
 */
using Marmelade.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Marmelade.Util;
using WeifenLuo.WinFormsUI.Docking;

namespace Marmelade.Tools.Memory
{
    public partial class MemoryViewer : ToolForm
    {
        private int miIndex;
        /// <summary>
        /// Top row of each memory, indexed like GetMem(), sized once at construction.
        /// </summary>
        private uint[] muiMemPos;
        private int miLastIndex;

        public MemoryViewer(MainForm _ParentWindow, System.Windows.Forms.ToolStripMenuItem _StripMenu, int _iIndex)
            : base(_ParentWindow, _StripMenu)
        {
            miIndex = _iIndex;
            muiMemPos = new uint[Emulator.Console.GetMem().Length];
            // The editor is created here and added before InitializeComponent adds the top panel:
            // WinForms docks the last added control first, so the panel takes the top and the
            // editor fills what is left.
            memEditor = new UserControl.HexEditor();
            memEditor.SrcForm = _ParentWindow;
            memEditor.Dock = DockStyle.Fill;
            memEditor.Location = new System.Drawing.Point(0, 34);
            memEditor.Name = "memEditor";
            memEditor.Size = new System.Drawing.Size(656, 426);
            memEditor.TabIndex = 1;
            
            SuspendLayout();
            Controls.Add(memEditor);
            ResumeLayout(false);

            InitializeComponent();
            // contextMenuData exists only once InitializeComponent has run.
            memEditor.ContextMenuStrip = contextMenuData;
            // Selecting index 0 fires comboMemTypes_SelectedIndexChanged, which loads the first
            // memory, so muiMemPos and memEditor must already exist.
            InitMemoryType();
            InitTables();
            Emulator.Console.OnBreak += new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
            Emulator.Console.OnRun += new EmulatorMgr.OnRunDelegate(CPUOnRun);
            DockHandler.GetPersistStringCallback += SaveLayoutInfo;

            this.Text = "Memory " + (_iIndex + 1);
        }
        public override void RemoveBind()
        {
            // A new delegate for the same method and target equals the one added, so these lines
            // remove the constructor's handlers.
            Emulator.Console.OnBreak -= new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
            Emulator.Console.OnRun -= new EmulatorMgr.OnRunDelegate(CPUOnRun);
            base.RemoveBind();
        }
        private void CPUOnBreak(CPUMgr _CPU)
        {
            if (Visible && Enabled)
                memEditor.Render();
        }
        private void CPUOnRun(CPUMgr _CPU)
        {

        }

        private string SaveLayoutInfo()
        {
            Marmelade.Core.Memory[] MemoryTypes = Emulator.Console.GetMem();
            if (0 <= comboMemTypes.SelectedIndex && comboMemTypes.SelectedIndex < MemoryTypes.Length)
                return "Mem." + miIndex + "." + MemoryTypes[comboMemTypes.SelectedIndex].GetName();
            return "Mem." + miIndex + ".???";
        }

        public void LoadLayoutInfo(string _sLayoutData)
        {

        }

        public void SetFocusTo(Marmelade.Core.Memory _Memory, uint _uiPos, uint _uiStartSelect)
        {
            Marmelade.Core.Memory[] MemoryTypes = Emulator.Console.GetMem();
            int iIndex = 0;
            foreach (Marmelade.Core.Memory mem in MemoryTypes)
            {
                // Memories are matched by reference; a memory not in GetMem() leaves the window
                // unchanged.
                if (mem == _Memory)
                {
                    // If the index changes, the handler saves the old position and loads this
                    // memory; the lines after it set the memory, position, cursor and selection in
                    // any case.
                    comboMemTypes.SelectedIndex = iIndex;
                    memEditor.Memory = _Memory;
                    // The top row is the cursor's 16-byte row, e.g. 0x1234 gives 0x1230.
                    // CursorPosition also moves the select start, so SetSelectStart must come
                    // after it, which leaves the selection running from _uiStartSelect to _uiPos.
                    memEditor.Position = _uiPos & 0xFFFFFFF0;
                    memEditor.CursorPosition = _uiPos;
                    memEditor.SetSelectStart(_uiStartSelect);
                    DockPanel cDockPanel = mParentControl.GetDockPanel();
                    // The window is shown as an MDI child or docked, following the dock panel's
                    // document style.
                    if (cDockPanel.DocumentStyle == DocumentStyle.SystemMdi)
                    {
                        MdiParent = mParentControl;
                        Show();
                    }
                    else
                        Show(cDockPanel);

                    memEditor.Focus();
                    return;
                }
                iIndex++;
            }
        }

        public void InitMemoryType()
        {
            Marmelade.Core.Memory[] MemoryTypes = Emulator.Console.GetMem();
            comboMemTypes.Items.Clear();
            foreach (Marmelade.Core.Memory mem in MemoryTypes)
                comboMemTypes.Items.Add(mem.GetName());
            comboMemTypes.SelectedIndex = 0;
        }

        
        void comboMemTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            Marmelade.Core.Memory[] MemoryTypes = Emulator.Console.GetMem();
            if (0 <= comboMemTypes.SelectedIndex && comboMemTypes.SelectedIndex < MemoryTypes.Length)
            {
                // Saves the position of the area being left before switching; miLastIndex starts
                // at 0, matching the first selection.
                muiMemPos[miLastIndex] = memEditor.Position;
                // The Memory setter resets the position to 0, so the saved position is restored
                // after it: leaving memory 0 at 0x200 and returning later shows 0x200 again.
                memEditor.Memory = MemoryTypes[comboMemTypes.SelectedIndex];
                memEditor.Position = muiMemPos[comboMemTypes.SelectedIndex];
                miLastIndex = comboMemTypes.SelectedIndex;
            }
            memEditor.Focus();
        }

        void comboTBL_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo items are filled from tables in the same order, so the indices match.
            if (0 <= comboTBL.SelectedIndex && comboTBL.SelectedIndex < tables.Count)
            {
                memEditor.Tbl = tables[comboTBL.SelectedIndex];
            }
            memEditor.Focus();
        }

        List<TBL> tables;

        private void InitTables()
        {
            tables = new List<Marmelade.Util.TBL>();
            tables.Add(TBL.Ascii);
            tables.Add(TBL.Unicode);
            RefreshTables();
        }
        void RefreshTables()
        {
            int oldSelect = comboTBL.SelectedIndex;
            comboTBL.Items.Clear();
            foreach (var item in tables)
                comboTBL.Items.Add(item.Name);
            // Keeps the old choice, clamped to the list; with nothing selected, -1 gives Min(-1,
            // 1) = -1, then Max(-1, 0) = 0.
            comboTBL.SelectedIndex = Math.Max(Math.Min(oldSelect, tables.Count - 1), 0);
        }

        void cmdAddTbls_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "TBL files | *.tbl;*.table; | All Files | *.*";

            ofd.FilterIndex = 0;
            ofd.RestoreDirectory = true;
            ofd.Multiselect = true;

            Emulator.Console.ClearSound();
            if (ofd.ShowDialog(this) == DialogResult.OK)
            {
                foreach (string file in ofd.FileNames)
                    tables.Add(new TBL(file));
                RefreshTables();
                // Selects the last file loaded, which applies its table through
                // comboTBL_SelectedIndexChanged.
                comboTBL.SelectedIndex = tables.Count - 1;
            }
            ofd.Dispose();

            memEditor.Focus();
        }

        void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(memEditor.GetSelectionHex());
        }

        void addBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both ends of the range are included, since SelectionEnd is the last selected byte.
            mParentControl.GetBreakpoints().AddBreakpoint(memEditor.Memory, memEditor.SelectionStart, memEditor.SelectionEnd);
        }
    }
}
