/*
 * A modeless wait box centred over the main window, which stays disabled until CloseAndEnable.
 * SetInfo may be called from another thread: it only stores the text under a lock, and the 200 ms
 * timer copies it to the label on the UI thread.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Marmelade.Util {
    public partial class WaitMessage : Form
    {

        MainForm mMainForm;



        public WaitMessage(MainForm _MainForm)
        {
            mMainForm = _MainForm;

            InitializeComponent();
        }

        public void ShowWithTitle(string _sTitle)
        {
            Text = _sTitle;
            Show(mMainForm);
            // Example: a 400x80 box over an 800x600 main window at (100,100) is placed at
            // (300,360).
            Location = new Point(mMainForm.Location.X + (mMainForm.Width - Size.Width) / 2, mMainForm.Location.Y + (mMainForm.Height - Size.Height) / 2);
            mMainForm.Enabled = false;
        }

        public void CloseAndEnable() {
            // The box is hidden, not closed, so the same instance can be shown again.
            Visible = false;
            mMainForm.Enabled = true;
            mMainForm.Focus();
        }

        string msInfo = "";

        public void SetInfo(string _sStepInfo)
        {
            lock (this) {
                msInfo = _sStepInfo;

            }
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            lock (this) {
                // The label is set only when the text changes.
                if (msInfo != lblText.Text) {
                    lblText.Text = msInfo;
                }
            }
        }
    }
}
