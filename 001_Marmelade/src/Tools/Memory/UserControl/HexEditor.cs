using System;
using System.Windows.Forms;
using Emulator = Marmelade.Core.Emulator;
using System.Drawing;
using Marmelade.Core;
using Marmelade.Util;
using Marmelade.Tools.Breakpoints;

namespace Marmelade.Tools.Memory.UserControl
{
    public enum ScrollBarOrientation
    {
        Horizontal,
        Vertical
    }

    public enum ScrollBarBookmarkAlignment
    {
        Left,
        Right,
        Center
    }

    public enum ScrollbarBookmarkShape
    {
        Rectangle,
        Oval
    }

    public enum EnhancedScrollBarMouseLocation
    {
    	/// <summary>
    	/// Default value when the mouse is over no named part.
    	/// </summary>
    	Unknown,                  // indicates that we're in some other part of the scroll bar
        TopOrLeftArrow,           // top if vertical orienation, left if horizontal
        TopOrLeftTrack,           // top if vertical orienation, left if horizontal
        Thumb,                    // the bit that moves
        BottomOrRightTrack,       // bottom if vertical orienation, right if horizontal
        BottomOrRightArrow        // bottom if vertical orienation, right if horizontal
    }
}
