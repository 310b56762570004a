/*
 * Hosts the emulator's render panel in a dockable window and turns host keyboard, mouse and
 * gamepad state into values on the emulated console's input ports. The panel's window messages go
 * to an HWInputReader. Each change it reports runs ProcessInput, which polls every mapped input on
 * every port and writes 1 or 0. When the window's dock state or parent changes while a console
 * exists, the reader is rebuilt on the panel and the console is given the panel again. Shortcut
 * keys go to the main form's global commands first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Marmelade.Core;

namespace Marmelade
{
	public class GameRender:DockContent
	{
		private System.ComponentModel.IContainer components = null;
		private RenderPanel renderPanel;

		public	HWInputReader		Input;
		private MainForm			mMainForm;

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
			this.renderPanel = new Marmelade.RenderPanel();
			this.SuspendLayout();
			// 
			// renderPanel
			// 
			this.renderPanel.BackColor = System.Drawing.SystemColors.Desktop;
			this.renderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.renderPanel.Location = new System.Drawing.Point(0, 0);
			this.renderPanel.Name = "renderPanel";
			this.renderPanel.Size = new System.Drawing.Size(647, 485);
			this.renderPanel.TabIndex = 0;
			this.renderPanel.TabStop = true;
			// 
			// GameRender
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(647, 485);
			this.Controls.Add(this.renderPanel);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "GameRender";
			this.Text = "Render";
			this.DockStateChanged += new System.EventHandler(this.GameRender_DockStateChanged);
			this.ParentChanged += new System.EventHandler(this.GameRender_ParentChanged);
			this.ResumeLayout(false);
		}

		public GameRender(MainForm _MainForm)
		{
			mMainForm	= _MainForm;
			
			InitializeComponent();

			// Created only after InitializeComponent, because the reader is bound to renderPanel,
			// which does not exist before that call.
			Input	= new HWInputReader(renderPanel, false);
			renderPanel.OnWndMessage	+= new RenderPanel.WndMessage(Input.Process);
			Input.OnInputChange += new InputChange(ProcessInput);
			
			CloseButton 			= CloseButtonVisible	= false;

			// Appends this method to the persist callback, so "Render" identifies this window when
			// a layout is saved.
			DockHandler.GetPersistStringCallback = DockHandler.GetPersistStringCallback + SaveLayoutInfo;
		}


		private string SaveLayoutInfo()
		{
			return "Render";
		}

		/// <summary>
		/// Rescans every mapping rather than only the input reported, indexing Emulator.InputMaps
		/// by port, then by the device on that port, then by input. A mapping type other than the
		/// three handled leaves that port input unchanged.
		/// </summary>
		public void ProcessInput(InputTypes input, int index)
		{
			// Without a console or an input manager there is nowhere to write, so the event is
			// dropped.
			if (Emulator.Console == null)
				return;
		
			InputMgr inputMgr = Emulator.Console.GetInputMgr();
		
			if (inputMgr == null)
				return;
				
			int portCount = inputMgr.GetPortCount();
			
			for (int iPortIndex = 0; iPortIndex != portCount; iPortIndex++)
			{
				int deviceIndex	= inputMgr.GetDeviceOnPort(iPortIndex);
				int inputCount	= inputMgr.GetDeviceInputCount(deviceIndex);

				for (int iPortInput = 0; iPortInput != inputCount; iPortInput++)
				{
					switch (Emulator.InputMaps[iPortIndex][deviceIndex][iPortInput].inputType)
					{
						case InputTypes.HW_INPUT_TYPE_KEYBOARD:
						{
							bool pressed = Input.IsKeyPressed(Emulator.InputMaps[iPortIndex][deviceIndex][iPortInput].inputTypeIndex, (HWKey)Emulator.InputMaps[iPortIndex][deviceIndex][iPortInput].inputIndex);
							
							inputMgr.SetInputOnPort(iPortIndex, iPortInput, pressed ? 1f : 0f);
							
							break;
						}
						case InputTypes.HW_INPUT_TYPE_GAMEPAD:
						{
							float pressed = Input.GetGamePadInput(Emulator.InputMaps[iPortIndex][deviceIndex][iPortInput].inputTypeIndex, Emulator.InputMaps[iPortIndex][deviceIndex][iPortInput].inputIndex);
							
							// Gamepad values are cut at half deflection, and a mapping marked
							// negative reads the other direction of the axis. For example, -0.8
							// gives 1 on a negative mapping and 0 on a positive one, while 0.3
							// gives 0 on both.
							if (Emulator.InputMaps[iPortIndex][deviceIndex][iPortInput].negative)
							{
								inputMgr.SetInputOnPort(iPortIndex, iPortInput, pressed < -0.5f ? 1f : 0f);
							}
							else
							{
								inputMgr.SetInputOnPort(iPortIndex, iPortInput, pressed > 0.5f ? 1f : 0f);
							}
							
							break;
						}
						case InputTypes.HW_INPUT_TYPE_MOUSE:
						{
							bool pressed = Input.IsMouseButtonPressed(Emulator.InputMaps[iPortIndex][deviceIndex][iPortInput].inputTypeIndex, (HWMouse)Emulator.InputMaps[iPortIndex][deviceIndex][iPortInput].inputIndex);
							inputMgr.SetInputOnPort(iPortIndex, iPortInput, pressed ? 1f : 0f);
							break;
						}
					}
				}
			}
		}
		
		public RenderPanel GetRenderPanel()
		{
			return renderPanel;
		}
		
		private void GameRender_DockStateChanged(object sender, EventArgs e)
		{
			// With no console the old reader is kept as it is.
			if (Emulator.Console != null)
			{
				if (Input != null)
				{
					// A new delegate to the same target and method compares equal, so this -=
					// removes the handler added earlier before the old reader is disposed.
					renderPanel.OnWndMessage	-= new RenderPanel.WndMessage(Input.Process);
					Input.Dispose();
				}
				
				Input	= new HWInputReader(renderPanel, false);
				renderPanel.OnWndMessage	+= new RenderPanel.WndMessage(Input.Process);
				Input.OnInputChange += new InputChange(ProcessInput);
				
				Emulator.Console.ChangeRenderPanel(renderPanel);
			
			}
		}

		private void GameRender_ParentChanged(object sender, System.EventArgs e)
		{
			if (Emulator.Console != null)
			{
				if (Input != null)
				{
					renderPanel.OnWndMessage	-= new RenderPanel.WndMessage(Input.Process);
					Input.Dispose();
				}
				
				Input	= new HWInputReader(renderPanel, false);
				renderPanel.OnWndMessage	+= new RenderPanel.WndMessage(Input.Process);
				Input.OnInputChange += new InputChange(ProcessInput);

				Emulator.Console.ChangeRenderPanel(renderPanel);
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The || short-circuits, so when a global command handles the key the base form never
			// sees it.
			return mMainForm.GetGlobalCmd().ExecuteCommandByKey(keyData) || base.ProcessCmdKey(ref msg,keyData);
		}
	}
}
