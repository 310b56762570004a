/*
 * Shows one CPU's registers as a row of editable text fields in a docked tool window and writes
 * the user's edits back to the CPU. The fields are built once from the register set at
 * construction and start disabled. The console's break event refreshes and enables them, and its
 * run event disables them again. The mbStopUpdate flag tells refreshes apart from edits, so values
 * loaded from the CPU are not written straight back. RemoveBind detaches the form from the console
 * events.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Marmelade.Core;
using Marmelade.Tools.Disassembler.UserCtrl;

namespace Marmelade.Tools.Disassembler
{
	public class CPURegistersForm : ToolForm
	{
		Marmelade.Core.CPUMgr					mCPU;
		Marmelade.Core.Registers				mReg;
		Marmelade.Tools.Disassembler.UserCtrl.TextRegister[]	mRegEdit;
		/// <summary>
		/// True only while RefreshRegisters loads values; during that time TextChanged must not
		/// write back.
		/// </summary>
		bool									mbStopUpdate;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.FlowLayoutPanel regPanel;
		/// <summary>
		/// One font object shared by every register field.
		/// </summary>
		Font									mRegFont = new Font("Courier New", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

		public	CPURegistersForm(MainForm _ParentWindow, ToolStripMenuItem _StripMenu, CPUMgr _Cpu):base(_ParentWindow, _StripMenu)
		{
			InitializeComponent();

			Text	= _Cpu.GetName() + " Registers";
			
			// mReg must be set before CreateRegisters, which reads the register names and values
			// from it.
			mReg	= _Cpu.GetRegisters();
			mbStopUpdate	= false;
			CreateRegisters();
			GrayRegisters();
			
			Emulator.Console.OnBreak	+= new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
			Emulator.Console.OnRun		+= new EmulatorMgr.OnRunDelegate(CPUOnRun);
			
			mCPU						= _Cpu;

			DockHandler.GetPersistStringCallback = DockHandler.GetPersistStringCallback + SaveLayoutInfo;
		}

		private string SaveLayoutInfo()
		{
			return "Regs." + mCPU.GetName();
		}

		public void LoadLayoutInfo(string _sLayoutData)
		{
		}
		
		private void CreateRegisters()
		{
			int	i, count;
			
			count		= mReg.GetRegisterCount();
			mRegEdit	= new TextRegister[count];
			
			for (i = 0; i != count; i++)
			{
				string sName;
				string sValue;
				
				sName	= mReg.GetRegisterName(i);
				sValue	= mReg.GetRegisterValue(i);
				
				mRegEdit[i]				= new TextRegister();
				mRegEdit[i].Font		= mRegFont;
				mRegEdit[i].Text		= sName;
				mRegEdit[i].Value		= sValue;
				// The field width is fixed from the value string at construction, so a
				// four-character value gives four digits.
				mRegEdit[i].DigitCount	= sValue.Length;
				
				mRegEdit[i].TextChanged	+= new EventHandler(CPURegistersForm_TextChanged);
				regPanel.Controls.Add(mRegEdit[i]);
			}
		}
		
		/// <summary>
		/// Indexes mRegEdit with the current register count, so that count must not exceed the one
		/// used when the fields were built.
		/// </summary>
		public void RefreshRegisters()
		{
			int	i;
			
			mbStopUpdate		= true;
			
			int count	= mReg.GetRegisterCount();
			
			for (i = 0; i != count; i++)
			{
				mRegEdit[i].Enabled	= true;
				mRegEdit[i].Value = mReg.GetRegisterValue(i);
			}
			
			mbStopUpdate		= false;
		}
		
		public void GrayRegisters()
		{
			int	count	= mReg.GetRegisterCount();
			
			for (int i = 0; i != count; i++)
				mRegEdit[i].Enabled	= false;
		}
		
		void CPUOnBreak(CPUMgr _Cpu)
		{
			RefreshRegisters();
		}
		
		void CPUOnRun(CPUMgr _Cpu)
		{
			GrayRegisters();
		}

		/// <summary>
		/// Finds the sender by a linear scan of the fields and stores its text as the new value of
		/// the register at the same index.
		/// </summary>
		void CPURegistersForm_TextChanged(object sender, EventArgs e)
		{
			if (mbStopUpdate)
				return;
				
			int	i;
			int	count = mReg.GetRegisterCount();
			
			for (i = 0; i != count; i++)
			{
				if (mRegEdit[i] == sender)
				{
					mReg.SetRegisterValue(i, mRegEdit[i].Value);
					return;
				}
			}
			return;
		}
		
		/// <summary>
		/// Unsubscribes the constructor's handlers; a new delegate to the same method compares
		/// equal, so -= removes them.
		/// </summary>
		public override void RemoveBind()
		{
			Emulator.Console.OnBreak	-= new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
			Emulator.Console.OnRun		-= new EmulatorMgr.OnRunDelegate(CPUOnRun);
			
			base.RemoveBind();
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			this.regPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.SuspendLayout();
			// 
			// regPanel
			// 
			this.regPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.regPanel.Location = new System.Drawing.Point(0, 0);
			this.regPanel.Margin = new System.Windows.Forms.Padding(0);
			this.regPanel.Name = "regPanel";
			this.regPanel.Size = new System.Drawing.Size(574, 283);
			this.regPanel.TabIndex = 0;
			// 
			// CPURegistersForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(574, 283);
			this.Controls.Add(this.regPanel);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "CPURegistersForm";
			this.Text = "CPURegisters";
			this.ResumeLayout(false);
		}
	}
}
