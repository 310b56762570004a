using System;

namespace Marmelade.Util
{
    public static class MathUtil
    {
        /// <summary>
        /// Hex digits needed to print the value, at least one: 0xFFFFFF gives 6, 0xFFFF gives 4,
        /// 0 gives 1.
        /// </summary>
        public static int GetHexDigitCount(uint _uiValue)
        {
            int iCount = 1;
            while ((_uiValue >>= 4) != 0)
                iCount++;
            return iCount;
        }

        public static int Clamp(int _iValue, int _iMin, int _iMax)
        {
            return Math.Max(_iMin, Math.Min(_iValue, _iMax));
        }
    }
}
