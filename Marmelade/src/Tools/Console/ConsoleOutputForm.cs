using System;
using System.Text;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

using Marmelade.Core;
using Marmelade.Util;

namespace Marmelade.Tools.Console
{
    /// <summary>
    /// コンソール出力のフォーム
    /// </summary>
    public partial class ConsoleOutputForm : ToolForm
    {

        // コンソール出力
        private StringBuilder mConsoleOut = new StringBuilder(1024 * 64);
        

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_ParentWindow">親フォーム</param>
        /// <param name="_StripMenu">ツールストリップメニュー</param>
        public ConsoleOutputForm(MainForm _ParentWindow, ToolStripMenuItem _StripMenu) : base(_ParentWindow, _StripMenu)
        {
            InitializeComponent();

            // This string names the window in saved dock layouts; whatever restores the layout has
            // to recognise "Console".
            this.DockHandler.GetPersistStringCallback += new GetPersistStringCallback(SaveLayoutInfo);

        }

        /// <summary>
        /// ドッキング情報の保存に必要な文字列を取得する
        /// </summary>
        /// <returns>ドッキング情報保存に必要な文字列</returns>
        private string SaveLayoutInfo()
        {
            return "Console";
        }

        /// <summary>
        /// ドッキング情報の文字列からドッキング情報を読み込む
        /// </summary>
        /// <param name="_sLayoutData">ドッキング情報</param>
        public void LoadLayoutInfo(string _sLayoutData)
        {

        }

        /// <summary>
        /// テキストを出力する
        /// </summary>
        /// <param name="_sText">出力するテキスト</param>
        public void Print(string _sText)
        {

            // The buffer keeps all output so a form loaded later still shows it. The lock guards
            // it against Print from other threads and the Load handler.
            lock ( mConsoleOut )
            {

                mConsoleOut.AppendLine(_sText);

            }

            // Before the window has its handle the text is only buffered; Load shows it.
            if (txtConsole.IsHandleCreated && txtConsole.InvokeRequired)
            {

                // Invoke blocks until the UI thread appends. It runs outside the lock, so the Load
                // handler can still take the lock meanwhile.
                txtConsole.Invoke((MethodInvoker)delegate() 
                                                 {

                                                     txtConsole.AppendText(_sText + Environment.NewLine);

                                                 });                

            }
            else if (txtConsole.IsHandleCreated)
            {
                // On the UI thread the text is shown at once.
                txtConsole.AppendText(_sText + Environment.NewLine);
            }

        }

        /// <summary>
        /// コンソールウィンドウのロード
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントの引数</param>
        private void ConsoleOutputForm_Load(object sender, EventArgs e)
        {

            lock (mConsoleOut)
            {

                // Printed text may hold bare "\n". Dropping every "\r" and then expanding "\n"
                // gives uniform "\r\n", e.g. "a\nb" becomes "a\r\nb".
                txtConsole.Text = mConsoleOut.ToString().Replace("\r", "").Replace("\n", Environment.NewLine);

            }

        }

    }

}
