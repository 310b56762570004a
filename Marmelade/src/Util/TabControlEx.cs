/*
 * Removes the visual-style theme from a TabControl: once the window handle exists it passes that
 * handle to uxtheme's SetWindowTheme, then runs the base handler so HandleCreated subscribers see
 * the control afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Marmelade.Util
{
    /// <summary>
    /// タブ
    /// </summary>
    internal class TabControlEx : TabControl
    {
        [DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme")]
        private extern static int SetWindowTheme(
          IntPtr hWnd, string appname, string idlist);

        /// <summary>
        /// ハンドルが作られたとき
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // テーマを消す
            SetWindowTheme(this.Handle, "", "");

            base.OnHandleCreated(e);
        }

    }
}
