/*
 * Tests characters for hex digits, and CountHexDigit uses that test to measure a run of hex digits
 * in a string.
 */
using System;

namespace Marmelade.Util
{
    public static class TextParserUtil
    {
        public static bool IsHexDigit(char _cChar)
        {
            // Only ASCII 0-9, a-f and A-F count as hex digits.
            return (_cChar >= '0' && _cChar <= '9') || (_cChar >= 'a' && _cChar <= 'f') || (_cChar >= 'A' && _cChar <= 'F');
        }

        /// <summary>
        /// Number of consecutive hex digits from _iStart: ("$00A000,x", 1) gives 6.
        /// </summary>
        public static int CountHexDigit(string _sText, int _iStart)
        {
            int iEnd = _iStart;
            // A start at or past the end gives 0.
            while (iEnd < _sText.Length && IsHexDigit(_sText[iEnd]))
                iEnd++;
            return iEnd - _iStart;
        }
    }
}
