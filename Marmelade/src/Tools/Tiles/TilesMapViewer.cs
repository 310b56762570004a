/*
 * Shows the tile map chosen in comboMap as pixels in an HWFrameBuffer drawn on renderPanel.
 * RefreshRender copies the map's pixels into the buffer on a CPU break, on timer ticks, when the
 * window becomes visible and when another map is picked. PaintTileMap only presents the buffer
 * after each main form frame update. A right drag pans, the wheel zooms and a left drag records
 * start and end points in buffer coordinates. RemoveBind unhooks the handlers and disposes the
 * buffer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Marmelade.Core;
using WeifenLuo.WinFormsUI.Docking;

namespace Marmelade.Tools.Tiles
{
    public partial class TilesMapViewer : ToolForm
    {
        /// <summary>
        /// Supplies map names, sizes and pixel grids, each looked up by comboMap.SelectedIndex.
        /// </summary>
        TilesMapMgr mMap;

        HWFrameBuffer mFrameBuffer = new HWFrameBuffer();

        Point mLastPoint;

        Point mStartClickPos = new Point(-1, -1);
        Point mEndClickPos = new Point(-1, -1);

        public TilesMapViewer(MainForm _ParentWindow, ToolStripMenuItem _StripMenu, TilesMapMgr _Map)
            : base(_ParentWindow, _StripMenu)
        {
            InitializeComponent();
            mMap = _Map;

            // The manager must report at least one map, since index 0 is selected.
            InitMapList();
            // Wired once a map is chosen: the layout can resize renderPanel inside
            // InitializeComponent, and UpdateBufferSize reads the map.
            this.renderPanel.SizeChanged += new System.EventHandler(this.renderPanel_SizeChanged);

            // This handler only presents the buffer; its pixels are filled by RefreshRender.
            mParentControl.OnPostUpdate += new MainForm.PostFrameUpdate(PaintTileMap);
            renderPanel.MouseWheel += new MouseEventHandler(renderPanel_MouseWheel);
            renderPanel.Focus();

            mFrameBuffer.IsNeedClamp = true;

            UpdateBufferSize();

            Emulator.Console.OnBreak += new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
            Emulator.Console.OnRun += new EmulatorMgr.OnRunDelegate(CPUOnRun);

            DockHandler.GetPersistStringCallback += new GetPersistStringCallback(SaveLayoutInfo);

            Text = "Tile Map Viewer";
        }

        private void CPUOnBreak(CPUMgr _CPU)
        {
            if (Visible && Enabled) RefreshRender();
        }

        private void CPUOnRun(CPUMgr _CPU)
        {
            
        }

        private string SaveLayoutInfo()
        {
            return "TileMapViewer";
        }

        public void LoadLayoutInfo(string _sLayoutData)
        {
        }

        public override void RemoveBind()
        {
            // A fresh delegate removes the earlier subscription because delegates compare equal by
            // target and method.
            mParentControl.OnPostUpdate -= new MainForm.PostFrameUpdate(PaintTileMap);
            Emulator.Console.OnBreak -= new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
            Emulator.Console.OnRun -= new EmulatorMgr.OnRunDelegate(CPUOnRun);

            base.RemoveBind();

            // Last: leaving the owner shows the window again under Mono, and that redraws.
            mFrameBuffer.Dispose();
        }

        private void InitMapList()
        {
            comboMap.Items.Clear();

            int iMapCount = mMap.GetMapCount();

            for (int iMap = 0; iMap < iMapCount; iMap++)
                comboMap.Items.Add(mMap.GetTileMapName(iMap));

            // Raises SelectedIndexChanged, so RefreshRender already runs here and sizes the buffer
            // from the map before UpdateBufferSize is called later in the constructor.
            comboMap.SelectedIndex = 0;
        }

        #region ViewNetDebuggerMethod
        private void UpdateBufferSize()
        {
            // An empty map size, such as 0 by 0, skips Init and leaves the buffer as it was.
            Size oMapSize = mMap.GetMapSize(comboMap.SelectedIndex);

            if (oMapSize.IsEmpty == false)
            {
                mFrameBuffer.ClearColor = Color.Pink;
                mFrameBuffer.Init(renderPanel,  oMapSize.Width, oMapSize.Height, AspectRatio.R640x480,
                                    ResizeTypes.Fixed, HAlign.Left, VAlign.Top);
            }
        }

        private void RefreshRender()
        {
            // If the chosen map's size differs from the buffer, for example after switching from a
            // 256 by 256 map to a 512 by 256 one, the buffer is resized and re-attached before
            // pixels are written.
            if (mMap.GetMapSize(comboMap.SelectedIndex) != mFrameBuffer.Size)
            {
                mFrameBuffer.Size = mMap.GetMapSize(comboMap.SelectedIndex);
                mFrameBuffer.Init(renderPanel);
            }

            uint[,] aBuffer = mFrameBuffer.StartPixelUpdate();
            // With no buffer to write, nothing is copied and EndPixelUpdate is not called.
            if (aBuffer == null) return;

            uint[,] aPattern = mMap.GetVisualMap(comboMap.SelectedIndex);

            // The visual map is indexed [row, column] as the buffer is, so it is copied as it
            // stands.
            for (int iCol = 0; iCol < aBuffer.GetLength(1); iCol++)
                for (int iRow = 0; iRow < aBuffer.GetLength(0); iRow++)
                    aBuffer[iRow, iCol] = aPattern[iRow, iCol];

            mFrameBuffer.EndPixelUpdate();

        }

        private void PaintTileMap(bool _bIsBreak)
        {
            if (Visible == true && renderPanel.Visible == true)
                mFrameBuffer.Render();
        }

        private void renderPanel_SizeChanged(object sender, EventArgs e)
        {
            UpdateBufferSize();
        }

        private void renderPanel_Enter(object sender, EventArgs e)
        {
            UpdateBufferSize();
        }
        #endregion

        private void renderPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Start and end both take the press point, so a click without movement gives a
                // zero-size span.
                mStartClickPos = mEndClickPos = mFrameBuffer.ScreenToLocalPos(e.Location);
            }
        }

        private void renderPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The Y difference is taken the other way round: moving from (100, 50) to (110,
                // 60) gives (10, -10).
                Point oDiff = new Point(e.Location.X - mLastPoint.X, mLastPoint.Y - e.Location.Y);

                mFrameBuffer.OffsetX += oDiff.X;
                mFrameBuffer.OffsetY += oDiff.Y;
            }

            if (e.Button == MouseButtons.Left)
            {
                mEndClickPos = mFrameBuffer.ScreenToLocalPos(e.Location);
            }

            // Updated on every move, even with no button down, so the first step of a right drag
            // measures from the last hover point.
            mLastPoint = e.Location;
        }

        private void renderPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mEndClickPos = mFrameBuffer.ScreenToLocalPos(e.Location);
            }

        }

        private void renderPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            // One wheel notch (Delta 120) changes the zoom by 0.05; integer division turns a
            // smaller delta, such as 60, into no change.
            mFrameBuffer.OffsetZ += (e.Delta / 120) * 0.05f;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Refreshes on each 2000 ms tick unless IsNeedBreak reports true.
            if (Visible && Enabled && Emulator.Console.IsNeedBreak() == false)
                RefreshRender();
        }

        private void TilesMapViewer_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
                RefreshRender();
        }

        private void comboMap_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshRender();
        }

    }
}
