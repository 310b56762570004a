namespace Marmelade
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MenuStrip();
			this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.recentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.closeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.stateSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.saveStateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadStateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.settingsSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.emulationMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.playPauseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.stepInMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.stepOverMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.stepOutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.consoleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.breakpointsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			this.timerFrame = new System.Windows.Forms.Timer(this.components);
			this.mainMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileMenu,
			this.emulationMenu,
			this.toolsMenu});
			this.mainMenu.Location = new System.Drawing.Point(0, 0);
			this.mainMenu.Name = "mainMenu";
			this.mainMenu.Size = new System.Drawing.Size(1024, 24);
			this.mainMenu.TabIndex = 0;
			// 
			// fileMenu
			// 
			this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.recentMenuItem,
			this.openSeparator,
			this.closeMenuItem,
			this.stateSeparator,
			this.saveStateMenuItem,
			this.loadStateMenuItem,
			this.settingsSeparator,
			this.settingsMenuItem,
			this.exitSeparator,
			this.exitMenuItem});
			this.fileMenu.Name = "fileMenu";
			this.fileMenu.Text = "&File";
			// 
			// recentMenuItem
			// 
			this.recentMenuItem.Name = "recentMenuItem";
			this.recentMenuItem.Text = "&Recent files";
			// 
			// openSeparator
			// 
			this.openSeparator.Name = "openSeparator";
			// 
			// closeMenuItem
			// 
			this.closeMenuItem.Name = "closeMenuItem";
			this.closeMenuItem.Text = "&Close game";
			this.closeMenuItem.Click += new System.EventHandler(this.closeMenuItem_Click);
			// 
			// stateSeparator
			// 
			this.stateSeparator.Name = "stateSeparator";
			// 
			// saveStateMenuItem
			// 
			this.saveStateMenuItem.Name = "saveStateMenuItem";
			this.saveStateMenuItem.Text = "&Save state";
			this.saveStateMenuItem.Click += new System.EventHandler(this.saveStateMenuItem_Click);
			// 
			// loadStateMenuItem
			// 
			this.loadStateMenuItem.Name = "loadStateMenuItem";
			this.loadStateMenuItem.Text = "&Load state";
			this.loadStateMenuItem.Click += new System.EventHandler(this.loadStateMenuItem_Click);
			// 
			// settingsSeparator
			// 
			this.settingsSeparator.Name = "settingsSeparator";
			// 
			// settingsMenuItem
			// 
			this.settingsMenuItem.Name = "settingsMenuItem";
			this.settingsMenuItem.Text = "S&ettings...";
			this.settingsMenuItem.Click += new System.EventHandler(this.settingsMenuItem_Click);
			// 
			// exitSeparator
			// 
			this.exitSeparator.Name = "exitSeparator";
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Name = "exitMenuItem";
			this.exitMenuItem.Text = "E&xit";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// emulationMenu
			// 
			this.emulationMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.playPauseMenuItem,
			this.stepInMenuItem,
			this.stepOverMenuItem,
			this.stepOutMenuItem});
			this.emulationMenu.Name = "emulationMenu";
			this.emulationMenu.Text = "&Emulation";
			// 
			// playPauseMenuItem
			// 
			this.playPauseMenuItem.Name = "playPauseMenuItem";
			this.playPauseMenuItem.Text = "&Play / Pause";
			this.playPauseMenuItem.ShortcutKeyDisplayString = "F5";
			this.playPauseMenuItem.Click += new System.EventHandler(this.playPauseMenuItem_Click);
			// 
			// stepInMenuItem
			// 
			this.stepInMenuItem.Name = "stepInMenuItem";
			this.stepInMenuItem.Text = "Step &in";
			this.stepInMenuItem.ShortcutKeyDisplayString = "F11";
			this.stepInMenuItem.Click += new System.EventHandler(this.stepInMenuItem_Click);
			// 
			// stepOverMenuItem
			// 
			this.stepOverMenuItem.Name = "stepOverMenuItem";
			this.stepOverMenuItem.Text = "Step o&ver";
			this.stepOverMenuItem.ShortcutKeyDisplayString = "F10";
			this.stepOverMenuItem.Click += new System.EventHandler(this.stepOverMenuItem_Click);
			// 
			// stepOutMenuItem
			// 
			this.stepOutMenuItem.Name = "stepOutMenuItem";
			this.stepOutMenuItem.Text = "Step &out";
			this.stepOutMenuItem.ShortcutKeyDisplayString = "Shift+F11";
			this.stepOutMenuItem.Click += new System.EventHandler(this.stepOutMenuItem_Click);
			// 
			// toolsMenu
			// 
			this.toolsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.consoleMenuItem,
			this.breakpointsMenuItem,
			this.toolsSeparator});
			this.toolsMenu.Name = "toolsMenu";
			this.toolsMenu.Text = "&Tools";
			// 
			// consoleMenuItem
			// 
			this.consoleMenuItem.Name = "consoleMenuItem";
			this.consoleMenuItem.Text = "&Console";
			// 
			// breakpointsMenuItem
			// 
			this.breakpointsMenuItem.Name = "breakpointsMenuItem";
			this.breakpointsMenuItem.Text = "&Breakpoints";
			// 
			// toolsSeparator
			// 
			this.toolsSeparator.Name = "toolsSeparator";
			// 
			// dockPanel
			// 
			// The theme must be set before any content is shown.
			this.dockPanel.Theme = new Marmelade.DockTheme();
			this.dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
			this.dockPanel.Location = new System.Drawing.Point(0, 24);
			this.dockPanel.Name = "dockPanel";
			this.dockPanel.Size = new System.Drawing.Size(1024, 744);
			this.dockPanel.TabIndex = 1;
			// 
			// timerFrame
			// 
			this.timerFrame.Interval = 16;
			this.timerFrame.Tick += new System.EventHandler(this.timerFrame_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.dockPanel);
			this.Controls.Add(this.mainMenu);
			this.IsMdiContainer = true;
			this.MainMenuStrip = this.mainMenu;
			this.Name = "MainForm";
			this.Text = "Marmelade";
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.MenuStrip mainMenu;
		private System.Windows.Forms.ToolStripMenuItem fileMenu;
		private System.Windows.Forms.ToolStripMenuItem recentMenuItem;
		private System.Windows.Forms.ToolStripSeparator openSeparator;
		private System.Windows.Forms.ToolStripMenuItem closeMenuItem;
		private System.Windows.Forms.ToolStripSeparator stateSeparator;
		private System.Windows.Forms.ToolStripMenuItem saveStateMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loadStateMenuItem;
		private System.Windows.Forms.ToolStripSeparator settingsSeparator;
		private System.Windows.Forms.ToolStripMenuItem settingsMenuItem;
		private System.Windows.Forms.ToolStripSeparator exitSeparator;
		private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
		private System.Windows.Forms.ToolStripMenuItem emulationMenu;
		private System.Windows.Forms.ToolStripMenuItem playPauseMenuItem;
		private System.Windows.Forms.ToolStripMenuItem stepInMenuItem;
		private System.Windows.Forms.ToolStripMenuItem stepOverMenuItem;
		private System.Windows.Forms.ToolStripMenuItem stepOutMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsMenu;
		private System.Windows.Forms.ToolStripMenuItem consoleMenuItem;
		private System.Windows.Forms.ToolStripMenuItem breakpointsMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolsSeparator;
		private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel;
		private System.Windows.Forms.Timer timerFrame;
	}
}
