using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Marmelade.Util
{
    /// <summary>
    /// Character table for the text column of the hex editor: which text a run of 1 to 4 bytes
    /// stands for. Two tables are built in (Ascii and Unicode); the others come from the usual
    /// "*.tbl" / "*.table" files of "hex=text" lines, e.g. "41=A" or "8283=あ" (the bytes 82 83 in
    /// memory order). A line that does not parse that way is skipped.
    /// </summary>
    public class TBL
    {
        private const int MAX_ENTRY_BYTES = 4;

        /// <summary>
        /// Printable bytes 0x20-0x7E are their ASCII character, the others have no entry.
        /// </summary>
        public static TBL Ascii = CreateAscii();
        /// <summary>
        /// UTF-16 little endian: each pair of bytes is one character; control characters and
        /// lone surrogates have no entry.
        /// </summary>
        public static TBL Unicode = new TBL("Unicode", true);

        public string Name;

        /// <summary>
        /// mEntries[n - 1] holds the entries of n bytes, keyed by their bytes read big endian.
        /// </summary>
        private Dictionary<uint, string>[] mEntries = new Dictionary<uint, string>[MAX_ENTRY_BYTES];
        private int miMaxBytes = 0;
        private bool mbUtf16;

        private TBL(string _sName, bool _bUtf16)
        {
            Name = _sName;
            mbUtf16 = _bUtf16;
            for (int i = 0; i < MAX_ENTRY_BYTES; i++)
                mEntries[i] = new Dictionary<uint, string>();
        }

        public TBL(string _sFile)
            : this(Path.GetFileName(_sFile), false)
        {
            foreach (string sLine in File.ReadAllLines(_sFile))
            {
                int iEqual = sLine.IndexOf('=');
                if (iEqual <= 0)
                    continue;
                string sHex = sLine.Substring(0, iEqual).Trim();
                string sText = sLine.Substring(iEqual + 1);
                uint uiKey;
                // Whole bytes only (2, 4, 6 or 8 digits) and some text to show.
                if (sHex.Length % 2 != 0 || sHex.Length / 2 > MAX_ENTRY_BYTES || sText.Length == 0
                    || !uint.TryParse(sHex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uiKey))
                    continue;
                Add(sHex.Length / 2, uiKey, sText);
            }
        }

        private static TBL CreateAscii()
        {
            TBL table = new TBL("Ascii", false);
            for (uint uiChar = 0x20; uiChar < 0x7F; uiChar++)
                table.Add(1, uiChar, ((char)uiChar).ToString());
            return table;
        }

        private void Add(int _iBytes, uint _uiKey, string _sText)
        {
            mEntries[_iBytes - 1][_uiKey] = _sText;
            miMaxBytes = Math.Max(miMaxBytes, _iBytes);
        }

        /// <summary>
        /// Text of the longest entry that the bytes at _uiPos match (no further than _uiEnd,
        /// exclusive), with the number of bytes it covers in _iLength. Null when no entry
        /// matches; _iLength is then the bytes to pass over (1, or a pair for Unicode).
        /// </summary>
        public string GetText(Marmelade.Core.Memory _Memory, uint _uiPos, uint _uiEnd, out int _iLength)
        {
            _iLength = 1;
            if (mbUtf16)
            {
                if (_uiPos + 1 >= _uiEnd)
                    return null;
                char c = (char)(_Memory.GetByte(_uiPos) | (_Memory.GetByte(_uiPos + 1) << 8));
                _iLength = 2;
                return (char.IsControl(c) || char.IsSurrogate(c)) ? null : c.ToString();
            }

            for (int iBytes = (int)Math.Min(miMaxBytes, _uiEnd - _uiPos); iBytes > 0; iBytes--)
            {
                uint uiKey = 0;
                for (uint i = 0; i < iBytes; i++)
                    uiKey = (uiKey << 8) | (uint)(_Memory.GetByte(_uiPos + i) & 0xFF);
                string sText;
                if (mEntries[iBytes - 1].TryGetValue(uiKey, out sText))
                {
                    _iLength = iBytes;
                    return sText;
                }
            }
            return null;
        }
    }
}
