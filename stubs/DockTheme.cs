// Stand-in for a DockPanelSuite theme package. DockPanelSuite 3.1.1 ships no usable theme (its
// built-in default makes DockContent.Show throw "DockPanel.Theme must be set") and the theme
// packages are not served, so this plain theme gives the DockPanel every part it asks for: text
// captions, text tabs, a hidden auto-hide strip, and the library's own windows and splitters.
// Under Mono the library turns end-user dragging off, so the drag indicators and the outline are
// only made to keep the extender complete.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Marmelade
{
	public class DockTheme : ThemeBase
	{
		public DockTheme()
		{
			Factory factory = new Factory();

			Extender.AutoHideStripFactory = factory;
			Extender.AutoHideWindowFactory = factory;
			Extender.WindowSplitterControlFactory = factory;
			Extender.DockWindowFactory = factory;
			Extender.DockPaneSplitterControlFactory = factory;
			Extender.DockPaneCaptionFactory = factory;
			Extender.DockPaneStripFactory = factory;
			Extender.DockIndicatorFactory = factory;
			Extender.DockOutlineFactory = factory;
			Extender.PaneIndicatorFactory = factory;
			Extender.PanelIndicatorFactory = factory;
		}

		class Factory : DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
			DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IDockWindowFactory,
			DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IDockPaneCaptionFactory,
			DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IDockIndicatorFactory,
			DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IPaneIndicatorFactory,
			DockPanelExtender.IPanelIndicatorFactory
		{
			public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new HiddenAutoHideStrip(panel); }
			public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
			public SplitterBase CreateSplitterControl(ISplitterHost host) { return new SplitterBase(); }
			public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) { return new Window(dockPanel, dockState); }
			public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
			public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
			public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new TabStrip(pane); }
			public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler) { return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler); }
			public DockOutlineBase CreateDockOutline() { return new Outline(); }
			public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new PaneIndicator(); }
			public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new PanelIndicator(style); }
		}

		class Window : DockWindow
		{
			public Window(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState)
			{
			}
		}

		/// <summary>
		/// Mono ignores Control.Region, so a visible strip would paint over the docked windows.
		/// </summary>
		class HiddenAutoHideStrip : AutoHideStripBase
		{
			/// <summary>
			/// Auto-hidden windows get no tab here: the strip is hidden, zero high and hits
			/// nothing. So unlike a theme package's strip, which draws a tab for each auto-hidden
			/// window, it offers no way to slide one out.
			/// </summary>
			public HiddenAutoHideStrip(DockPanel panel) : base(panel)
			{
				Visible = false;
			}

			protected override int MeasureHeight() { return 0; }
			protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
			protected override IDockContent HitTest(Point point) { return null; }
		}

		class Caption : DockPaneCaptionBase
		{
			public Caption(DockPane pane) : base(pane)
			{
				SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			}

			protected override int MeasureHeight() { return Font.Height + 4; }

			protected override void OnRefreshChanges() { Invalidate(); }

			protected override void OnPaint(PaintEventArgs e)
			{
				bool bActive = DockPane.IsActivated;
				e.Graphics.Clear(bActive ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
				TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, new Rectangle(2, 2, Width - 4, Height - 4),
					bActive ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText, TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
			}
		}

		class TabStrip : DockPaneStripBase
		{
			public TabStrip(DockPane pane) : base(pane)
			{
				SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			}

			protected override int MeasureHeight() { return Font.Height + 6; }

			protected override void OnRefreshChanges() { Invalidate(); }

			/// <summary>
			/// Tabs that run past the strip's width are just clipped. Nothing scrolls or offers an
			/// overflow list, as a theme package's strip does.
			/// </summary>
			protected override void EnsureTabVisible(IDockContent content) { Invalidate(); }

			/// <summary>
			/// Tabs are laid from the left, each as wide as its text.
			/// </summary>
			protected override Rectangle GetTabBounds(Tab tab)
			{
				int iX = 0;
				for (int i = 0; i < Tabs.Count; i++)
				{
					int iWidth = TextRenderer.MeasureText(Tabs[i].Content.DockHandler.TabText ?? "", Font).Width + 12;
					if (Tabs[i] == tab)
					{
						return new Rectangle(iX, 0, iWidth, Height);
					}
					iX += iWidth;
				}
				return Rectangle.Empty;
			}

			protected override int HitTest(Point point)
			{
				for (int i = 0; i < Tabs.Count; i++)
				{
					if (GetTabBounds(Tabs[i]).Contains(point))
					{
						return i;
					}
				}
				return -1;
			}

			public override GraphicsPath GetOutline(int index)
			{
				GraphicsPath path = new GraphicsPath();
				path.AddRectangle(RectangleToScreen(GetTabBounds(Tabs[index])));
				return path;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.Clear(SystemColors.Control);
				for (int i = 0; i < Tabs.Count; i++)
				{
					Rectangle rect = GetTabBounds(Tabs[i]);
					bool bActive = Tabs[i].Content == DockPane.ActiveContent;
					if (bActive)
					{
						e.Graphics.FillRectangle(SystemBrushes.Window, rect);
					}
					e.Graphics.DrawRectangle(SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
					TextRenderer.DrawText(e.Graphics, Tabs[i].Content.DockHandler.TabText, Font, rect, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
				}
			}
		}

		/// <summary>
		/// Shows the drop target as a translucent box while a window is dragged.
		/// </summary>
		class Outline : DockOutlineBase
		{
			Form mForm;

			protected override void OnShow()
			{
				if (mForm == null)
				{
					mForm = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, Opacity = 0.5, BackColor = SystemColors.Highlight, StartPosition = FormStartPosition.Manual };
				}
				mForm.Bounds = DockTo != null ? DockTo.RectangleToScreen(DockTo.ClientRectangle) : FloatWindowBounds;
				mForm.Show();
			}

			protected override void OnClose()
			{
				if (mForm != null)
				{
					mForm.Close();
					mForm = null;
				}
			}
		}

		/// <summary>
		/// A drop box for one side: a point inside it docks to that side.
		/// </summary>
		class Indicator : Control, DockPanel.IHitTest
		{
			protected DockStyle mDockStyle;

			public DockStyle Status { get; set; }

			/// <summary>
			/// The hit area is the whole client rectangle, and the control paints nothing of its
			/// own, unlike a theme package's indicators, which draw their drop icons.
			/// </summary>
			public DockStyle HitTest(Point pt)
			{
				return Visible && RectangleToScreen(ClientRectangle).Contains(pt) ? mDockStyle : DockStyle.None;
			}
		}

		class PaneIndicator : Indicator, DockPanel.IPaneIndicator
		{
			public PaneIndicator()
			{
				mDockStyle = DockStyle.Fill;
			}

			public GraphicsPath DisplayingGraphicsPath
			{
				get
				{
					GraphicsPath path = new GraphicsPath();
					path.AddRectangle(ClientRectangle);
					return path;
				}
			}
		}

		class PanelIndicator : Indicator, DockPanel.IPanelIndicator
		{
			public PanelIndicator(DockStyle _Style)
			{
				mDockStyle = _Style;
			}
		}
	}
}
