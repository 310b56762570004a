/*
 * Links a track bar to a RewinderManager's frame buffer. The thumb follows each frame change the
 * manager reports, and a user scroll loads the saved state that GetBefore returns for the frame
 * under the thumb. The emulator is paused through ToolPause while the bar has focus.
 */
using System;
using System.Windows.Forms;

namespace Marmelade.Tools.Rewinder
{
    public partial class RewinderBar : UserControl
    {
        RewinderManager mMgr;
        MainForm mMainForm;
        bool mbUpdate = true;

        public RewinderBar(RewinderManager _Mgr, MainForm _MainForm)
        {
            mMainForm = _MainForm;
            mMgr = _Mgr;

            InitializeComponent();
            
            mMgr.OnResizeBuffer += new RewinderManager.ResizeBuffer(OnResizeBuffer);
            mMgr.OnFrameChange += new RewinderManager.FrameChange(OnFrameChange);

            OnResizeBuffer(_Mgr.BufferSize);
        }

        private void OnResizeBuffer(int _iNewSize)
        {
            trackRewinder.Minimum = 0;
            trackRewinder.Maximum = _iNewSize;
        }

        private void OnFrameChange(ulong _ulFrame)
        {            
            mbUpdate = false;
            // Each thumb step stands for Frequency frames back from TopFrame: with Maximum 100,
            // TopFrame 1000, frame 800 and Frequency 10, the thumb goes to 100 - 200 / 10 = 80.
            trackRewinder.Value = trackRewinder.Maximum - (int)(mMgr.TopFrame - _ulFrame) / mMgr.Frequency;
            mbUpdate = true;
        }

        private void trackRewinder_Scroll(object sender, EventArgs e)
        {
            if (mbUpdate == true)
            {
                // Inverse of OnFrameChange: thumb 80 with Maximum 100 and Frequency 10 asks for
                // frame TopFrame - 200.
                RewindInfo oInfo = mMgr.GetBefore(mMgr.TopFrame - (ulong)((trackRewinder.Maximum - trackRewinder.Value) * mMgr.Frequency));
                mMainForm.LoadState(oInfo.mFrameIndex, oInfo.mSaveState);
            }
        }

        private void trackRewinder_Enter(object sender, EventArgs e)
        {
            mMainForm.ToolPause(true);
        }

        private void trackRewinder_Leave(object sender, EventArgs e)
        {
            mMainForm.ToolPause(false);
        }
    }
}
