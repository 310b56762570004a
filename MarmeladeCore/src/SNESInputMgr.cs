/*
 * Describes the controller ports and device types to the input manager: two ports, seven device
 * types headed by "None", and the names of each device's inputs. A device type index is one above
 * the matching SNES_DEVICE_ constant, so the lookups subtract 1 before switching, and "None"
 * becomes -1 and falls to the default with no inputs. SetDeviceOnPort records the choice through
 * the base class, then passes the type index unchanged to the native core.
 */
using System;

namespace Marmelade.Core
{
    public class SNESInputMgr : InputMgr
    {
        private const Int32 SNES_DEVICE_JOYPAD = 0;
        private const Int32 SNES_DEVICE_MULTITAP = 1;
        private const Int32 SNES_DEVICE_MOUSE = 2;
        private const Int32 SNES_DEVICE_SUPER_SCOPE = 3;
        private const Int32 SNES_DEVICE_JUSTIFIER = 4;
        private const Int32 SNES_DEVICE_JUSTIFIERS = 5;

        private static String smPortName1 = "Port 1";
        private static String smPortName2 = "Port 2";

        /// <summary>
        /// Order matters: entry i + 1 belongs to SNES_DEVICE_ constant i, so the array and the
        /// constants must change together.
        /// </summary>
        private static String[] smDeviceName = new String[] { "None", "Gamepad", "Multitap controller", "Mouse", "Super Scope light-gun", "Justifier light-gun", "Two Justifier light-gun" };

        /// <summary>
        /// Array position is the input index, and the multitap and two-justifier names reuse these
        /// lists.
        /// </summary>
        private static String[] smDeviceJoyPadInputName = new String[] { "Up", "Down", "Left", "Right", "Select", "Start", "A", "B", "X", "Y", "L", "R" };
        private static String[] smDeviceMouseInputName = new String[] { "X", "Y", "Left", "Right" };
        private static String[] smDeviceSuperScopeInputName = new String[] { "X", "Y", "Trigger", "Cursor", "Turbo", "Pause" };
        private static String[] smDeviceJustifierInputName = new String[] { "X", "Y", "Trigger", "Start" };

        public override Int32 GetPortCount()
        {
            return 2;
        }
        public override String GetPortName(Int32 _iPortIndex)
        {
            switch (_iPortIndex)
            {
                case 0:
                    return smPortName1;
                case 1:
                    return smPortName2;
                default:
                    return null;
            }
        }
        public override Int32 GetDeviceTypeCount()
        {
            return smDeviceName.Length;
        }
        public override String GetDeviceTypeName(Int32 _iDeviceTypeIndex)
        {
            // Only the upper bound is checked, so a negative index throws instead of returning
            // null.
            if (_iDeviceTypeIndex < smDeviceName.Length)
                return smDeviceName[_iDeviceTypeIndex];
            else
                return null;
        }
        public override Int32 GetDeviceInputCount(Int32 _iDeviceTypeIndex)
        {
            switch (_iDeviceTypeIndex - 1)
            {
                case SNES_DEVICE_JOYPAD:
                    return smDeviceJoyPadInputName.Length;
                case SNES_DEVICE_MULTITAP:
                    // Four pads of 12 inputs give 48.
                    return smDeviceJoyPadInputName.Length << 2;
                case SNES_DEVICE_MOUSE:
                    return smDeviceMouseInputName.Length;
                case SNES_DEVICE_SUPER_SCOPE:
                    return smDeviceSuperScopeInputName.Length;
                case SNES_DEVICE_JUSTIFIER:
                    return smDeviceJustifierInputName.Length;
                case SNES_DEVICE_JUSTIFIERS:
                    // Two light-guns of 4 inputs give 8.
                    return smDeviceJustifierInputName.Length << 1;
                default:
                    return 0;
            }
        }
        public override String GetDeviceInputName(Int32 _iDeviceTypeIndex, Int32 iInputIndex)
        {
            switch (_iDeviceTypeIndex - 1)
            {
                case SNES_DEVICE_JOYPAD:
                    if (iInputIndex < smDeviceJoyPadInputName.Length)
                        return smDeviceJoyPadInputName[iInputIndex];
                    else
                        return null;

                case SNES_DEVICE_MULTITAP:
                    // The pad number comes from the quotient and the button from the remainder.
                    // For example, input 13 gives 13 / 12 + 1 = 2 and 13 % 12 = 1, so "MultiPad[2]
                    // Down".
                    if (iInputIndex < (smDeviceJoyPadInputName.Length << 2))
                        return "MultiPad[" + (iInputIndex / smDeviceJoyPadInputName.Length + 1) + "] " + smDeviceJoyPadInputName[iInputIndex % smDeviceJoyPadInputName.Length];
                    else
                        return null;

                case SNES_DEVICE_MOUSE:
                    if (iInputIndex < smDeviceMouseInputName.Length)
                        return smDeviceMouseInputName[iInputIndex];
                    else
                        return null;

                case SNES_DEVICE_SUPER_SCOPE:
                    if (iInputIndex < smDeviceSuperScopeInputName.Length)
                        return smDeviceSuperScopeInputName[iInputIndex];
                    else
                        return null;

                case SNES_DEVICE_JUSTIFIER:
                    if (iInputIndex < smDeviceJustifierInputName.Length)
                        return smDeviceJustifierInputName[iInputIndex];
                    else
                        return null;

                case SNES_DEVICE_JUSTIFIERS:
                    // The same split with 4 inputs each: input 5 gives "Justifier[2] Y".
                    if (iInputIndex < smDeviceJustifierInputName.Length << 1)
                        return "Justifier[" + (iInputIndex / smDeviceJustifierInputName.Length + 1) + "] " + smDeviceJustifierInputName[iInputIndex % smDeviceJustifierInputName.Length];
                    else
                        return null;

                default:
                    return null;
            }
        }
        public override void SetDeviceOnPort(Int32 _iPortIndex, Int32 _iDeviceTypeIndex)
        {
            Byte ucPort;
            base.SetDeviceOnPort(_iPortIndex, _iDeviceTypeIndex);
            // Any index above 0 selects the second port, and the base call runs before the core is
            // told.
            ucPort = (Byte)(_iPortIndex > 0 ? 1 : 0);

            // true selects the second port. The device index keeps its "None" = 0 numbering and is
            // not shifted like the lookups above.
            NativeBindings.snes_set_controller_port_device((ucPort != 0), (UInt32)_iDeviceTypeIndex);
        }
    }
}
