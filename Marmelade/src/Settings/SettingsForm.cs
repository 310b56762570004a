/*
 * Shows one tab per category page of the given settings, each holding a PropertyGrid bound to that
 * page, so grid edits change the page object itself. A single Close button ends the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Marmelade.Settings
{
    /*
     * コンソールの設定ページを表示するダイアログ
     */
    public class SettingsForm : Form
    {
        private TabControl tabPages;
        private Button btnClose;

        /*
         * コンストラクタ
         *  _Settings:      表示する設定 (ページ毎に PropertyGrid を一つ)
         */
        public SettingsForm(Marmelade.Core.Settings _Settings)
        {
            tabPages = new TabControl();
            tabPages.Dock = DockStyle.Fill;
            for (int iIndex = 0; iIndex < _Settings.GetCategoryCount(); iIndex++)
            {
                Marmelade.Core.SettingPage cPage = _Settings.GetCategoryPage(iIndex);
                TabPage tab = new TabPage(cPage.Name);
                PropertyGrid grid = new PropertyGrid();
                grid.Dock = DockStyle.Fill;
                grid.SelectedObject = cPage;
                tab.Controls.Add(grid);
                tabPages.TabPages.Add(tab);
            }

            btnClose = new Button();
            btnClose.Text = "Close";
            btnClose.Dock = DockStyle.Bottom;
            btnClose.DialogResult = DialogResult.OK;

            // The Fill control goes in before the Bottom one because WinForms docks the last-added
            // control first; the button takes its strip, and the tabs fill the rest without
            // covering it.
            Controls.Add(tabPages);
            Controls.Add(btnClose);
            // Enter and Escape both close with OK. No cancel path exists, since grid edits are
            // already applied.
            AcceptButton = btnClose;
            CancelButton = btnClose;
            ClientSize = new Size(480, 360);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Text = "Settings";
        }
    }
}
