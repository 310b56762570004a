/*
 * A static debug flag, true by default, shared program-wide.
 */
namespace Marmelade
{
    public class DebugOptions
    {
        public static bool                  bStopWhenToolGetFocus                   = true;
    }
}
