/*
 * A panel that can take keyboard focus and hands its input to subscribers through events. A mouse
 * press gives it focus. Plain arrow keys, any key with Shift, and F10 and F11 count as input keys,
 * so they reach the key handlers instead of driving dialog navigation. Key down, up and press, and
 * every raw window message, go to the events before the base handling. Double buffering with user
 * paint is on by default, and then gaining or losing focus repaints the panel.
 */
using System;
using System.Windows.Forms;

namespace Marmelade {
    public class RenderPanel :Panel {

        /// <summary>
        /// The message is passed by ref, so a handler's changes to it reach the base WndProc.
        /// </summary>
        public delegate void WndMessage(ref Message _Message);

        private bool bDoubleBuffer;

        public event WndMessage OnWndMessage;

        public event KeyEventHandler OnKeyboardDown;

        public event KeyEventHandler OnKeyboardUp;

        public event KeyPressEventHandler OnKeyboardPress;

        public RenderPanel() {
            this.bDoubleBuffer = true;
            // All painting happens in WM_PAINT into an off-screen buffer, with no separate
            // background erase.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            // Selectable and TabStop let the panel hold focus, and only the focused control gets
            // key events.
            this.SetStyle(ControlStyles.Selectable, true);
            this.UpdateStyles();

            TabStop = true;

        }

        /// <summary>
        /// Passing false keeps the default painting and also turns off the repaint on enter and
        /// leave.
        /// </summary>
        public RenderPanel(bool _bDoubleBuffer) {
            this.bDoubleBuffer = _bDoubleBuffer;
            if (bDoubleBuffer)
            {
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            }
            
            this.SetStyle(ControlStyles.Selectable, true);
            this.UpdateStyles();

            TabStop = true;

        }




        protected override void OnMouseDown(MouseEventArgs e) {
            Focus();

            base.OnMouseDown(e);
        }

        protected override bool IsInputKey(Keys keyData) {

            // Only exact key values match here, so Ctrl+Up falls through to the checks below.
            switch (keyData) {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: return (true);
            }

            // Any Shift combination counts, so Shift+Tab reaches OnKeyDown instead of moving focus
            // back.
            if ((keyData & Keys.Shift) != 0) {
                return (true);
            }

            switch (keyData) {
                case Keys.F10: case Keys.F11: return (true);
            }


            return (base.IsInputKey(keyData));
        }


        protected override void OnPaint(PaintEventArgs e) {

            base.OnPaint(e);

        }

        protected override void OnKeyDown(KeyEventArgs e) {

            if (e.KeyCode == Keys.F10) {
                // This is set before subscribers run, so they see F10 already marked as handled
                // and no key press follows it.
                e.SuppressKeyPress = true;
            }

            if (OnKeyboardDown != null) {
                // Subscribers run before base.OnKeyDown, so they come before any KeyDown event
                // handlers.
                OnKeyboardDown(this, e);
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e) {

            if (OnKeyboardUp != null) {
                OnKeyboardUp(this, e);
            }
            base.OnKeyUp(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {

            if (OnKeyboardPress != null) {
                OnKeyboardPress(this, e);
            }
            base.OnKeyPress(e);

        }


        protected override void WndProc(ref Message m) {
            if (OnWndMessage != null) {
                // This runs for every message, paint and mouse included, before base processing.
                OnWndMessage(ref m);
            }

            base.WndProc(ref m);
        }

        protected override void OnEnter(EventArgs e) {

            if (bDoubleBuffer) {
                Invalidate();
            }

            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e) {

            if (bDoubleBuffer) {
                Invalidate();
            }

            base.OnLeave(e);
        }
    }
}
