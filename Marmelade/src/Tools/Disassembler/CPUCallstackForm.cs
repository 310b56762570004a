/*
 * Shows one CPU's call stack as a dockable list that lets the user jump the disassembler to a
 * frame. It listens to the emulator console's break and run events. On break it rebuilds the rows
 * from the CPU's Callstack, innermost call first. On run it disables the list until the next
 * break. Each row's Tag holds an address, and selecting a row passes it to the disassembler form;
 * RemoveBind detaches the two event handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using Marmelade.Core;
using Marmelade.Tools;
using Marmelade.Util;

namespace Marmelade.Tools.Disassembler
{
    public class CPUCallstackForm : ToolForm
    {
        private System.ComponentModel.IContainer components;
        private ListViewNF listCallStacks;
        private ColumnHeader columnAddr;
        private ColumnHeader columnLabelName;
        private ColumnHeader columnStackPos;
        private ColumnHeader columnCurrent;

        /// <summary>
        /// Default hex format; the constructor replaces it with one sized to the bus memory's
        /// highest address.
        /// </summary>
        string msDigitFormat = "X6";
        Font mItemFont = new Font("Courier New", 12);

        CPUMgr mCPU;
        MemoryMap mMap;
        CPUDisassemblerForm mDisasmForm;

        public CPUCallstackForm(MainForm _ParentWindow, ToolStripMenuItem _StripMenu, CPUMgr _Cpu, CPUDisassemblerForm _DisasmForm)
            : base(_ParentWindow, _StripMenu)
        {
            mCPU = _Cpu;

            Emulator.Console.OnBreak += new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
            Emulator.Console.OnRun += new EmulatorMgr.OnRunDelegate(CPUOnRun);

            base.DockHandler.GetPersistStringCallback += SaveLayoutInfo;
            // The label map is optional: when it is absent, mMap stays null and every row shows
            // "???" as its name.
            if (mCPU.GetBusMem() != null && mCPU.GetBusMem().GetMap() != null)
            {
                mMap = mCPU.GetBusMem().GetMap();
            }

            // Width comes from the highest address (size minus one), so every address is padded to
            // the same number of hex digits.
            msDigitFormat = "X" + MathUtil.GetHexDigitCount(mCPU.GetBusMem().GetSize() - 1).ToString();

            mDisasmForm = _DisasmForm;

            // The controls must exist before GrayCallstack touches listCallStacks.
            InitializeComponent();

            GrayCallstack();
            this.Text = _Cpu.GetName() + " Call Stack...";
        }

        /// <summary>
        /// Persist string the dock layout stores to identify this window per CPU.
        /// </summary>
        string SaveLayoutInfo()
        {
            return "Callstack." + mCPU.GetName();
        }
        public void LoadLayoutInfo(string _sLayoutData)
        {

        }

        /// <summary>
        /// Copies all call infos first, then fills rows in reverse order, reusing existing items by
        /// index, appending new ones and trimming leftovers, all inside one BeginUpdate/EndUpdate
        /// pair.
        /// </summary>
        void RefreshCallstack()
        {
            listCallStacks.Enabled = true;

            Callstack cstack = mCPU.GetCallstack();
            int iEntryCount = (int)cstack.GetCallCount();
            CallInfo[] infos = new CallInfo[iEntryCount];
            for (int i = 0; i < iEntryCount; ++i)
            {
                infos[i] = cstack.GetCallInfo((uint)i);
            }

            int prevCount = listCallStacks.Items.Count;


            listCallStacks.BeginUpdate();

            for (int i = 0; i < iEntryCount; ++i)
            {
                // Row i shows entry count-1-i; with 3 entries, rows 0, 1 and 2 show entries 2, 1
                // and 0.
                uint curIndex = (uint)(iEntryCount-i-1);
                //we are at the last entry, which is not listed in the callstack
                ListViewItem item;
                // The innermost entry has no deeper call, so its current and stack columns come
                // from the live registers instead.
                if (curIndex+1 == iEntryCount)
                {                    
                    item = new ListViewItem(new string[] { infos[curIndex].uiRootAddress.ToString(msDigitFormat),
                        mMap!=null?mMap.GetLabel(infos[curIndex].uiRootAddress):"???", 
                        mCPU.GetRegisters().GetRunningAddr().ToString(msDigitFormat),
                        mCPU.GetRegisters().GetStackAddr().ToString(msDigitFormat)});
                        item.Tag = mCPU.GetRegisters().GetRunningAddr();
                }
                else
                {
                    // An outer frame's current position is the address from which the next deeper
                    // entry was called, with that call's stack position.
                    item = new ListViewItem(new string[] { infos[curIndex].uiRootAddress.ToString(msDigitFormat),
                        mMap!=null?mMap.GetLabel(infos[curIndex].uiRootAddress):"???", 
                        infos[curIndex+1].uiCallAddress.ToString(msDigitFormat),
                        infos[curIndex+1].uiStackPos.ToString(msDigitFormat)});

                     item.Tag = infos[curIndex + 1].uiCallAddress;
                }
                

                // Without this the subitems would ignore their own font and take the item's style.
                item.UseItemStyleForSubItems = false;
                foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                {
                    subItem.Font = mItemFont;
                }

                if (i < prevCount)
                {
                    listCallStacks.Items[i] = item;
                }else
                {
                    listCallStacks.Items.Add(item);
                }
                
            }


            // Removing at the same index each pass works because the list shrinks by one each
            // time; 5 old rows and 3 entries remove index 3 twice.
            for (int i = iEntryCount; i < prevCount; ++i )
            {
                listCallStacks.Items.RemoveAt(iEntryCount);
            }


            listCallStacks.EndUpdate();
        }

        void GrayCallstack()
        {
            listCallStacks.Enabled = false;
        }
        void CPUOnBreak(CPUMgr _Cpu)
        {
            RefreshCallstack();
        }
        void CPUOnRun(CPUMgr _Cpu)
        {
            GrayCallstack();
        }

        public override void RemoveBind()
        {
            // Delegate removal matches on target and method, so these new instances detach the
            // handlers added in the constructor.
            Emulator.Console.OnBreak -= new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
            Emulator.Console.OnRun -= new EmulatorMgr.OnRunDelegate(CPUOnRun);

            base.RemoveBind();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.listCallStacks = new Marmelade.Util.ListViewNF();
            this.columnAddr = new System.Windows.Forms.ColumnHeader();
            this.columnLabelName = new System.Windows.Forms.ColumnHeader();
            this.columnCurrent = new System.Windows.Forms.ColumnHeader();
            this.columnStackPos = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            		// listCallStacks
            		this.listCallStacks.Activation = System.Windows.Forms.ItemActivation.OneClick;
            		this.listCallStacks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            		this.columnAddr,
            		this.columnLabelName,
            		this.columnCurrent,
            		this.columnStackPos});
            		this.listCallStacks.Dock = System.Windows.Forms.DockStyle.Fill;
            		this.listCallStacks.FullRowSelect = true;
            		this.listCallStacks.GridLines = true;
            		this.listCallStacks.Location = new System.Drawing.Point(0, 0);
            		this.listCallStacks.Name = "listCallStacks";
            		this.listCallStacks.Size = new System.Drawing.Size(600, 283);
            		this.listCallStacks.TabIndex = 0;
            		this.listCallStacks.UseCompatibleStateImageBehavior = false;
            		this.listCallStacks.View = System.Windows.Forms.View.Details;
            		this.listCallStacks.SelectedIndexChanged += new System.EventHandler(this.listCallStacks_SelectedIndexChanged);
            		// columnAddr
            		this.columnAddr.Text = "Address";
            		this.columnAddr.Width = 83;
            		// columnLabelName
            		this.columnLabelName.Text = "Name";
            		this.columnLabelName.Width = 256;
            		// columnCurrent
            		this.columnCurrent.Text = "Current";
            		this.columnCurrent.Width = 99;
            		// columnStackPos
            		this.columnStackPos.Text = "Stack Position";
            		this.columnStackPos.Width = 113;
            		// CPUCallstackForm
            		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            		this.ClientSize = new System.Drawing.Size(600, 283);
            		this.Controls.Add(this.listCallStacks);
            		this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            		this.Name = "CPUCallstackForm";
            		this.Text = "CPUCallstackForm";
            		this.ResumeLayout(false);
        }

        private void listCallStacks_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listCallStacks.SelectedItems.Count > 0)
            {
                // Points the disassembler at the address stored in the first selected row's Tag.
                mDisasmForm.SetSelectedPos( (uint)listCallStacks.SelectedItems[0].Tag );
            }
        }
    }
}
