using System;
using System.Net.Sockets;
using System.Text;

namespace Marmelade.Tools.RemoteDebug
{
    /// <summary>
    /// Helpers the GDB server reads its packets with.
    /// </summary>
    public static class RemoteDebugExtensions
    {
        /// <summary>
        /// False once the peer has closed the connection: the socket is readable yet holds no data.
        /// </summary>
        public static bool IsConnected(this Socket _Socket)
        {
            try {
                return _Socket.Connected && !(_Socket.Poll(0, SelectMode.SelectRead) && _Socket.Available == 0);
            } catch (SocketException) {
                return false;
            } catch (ObjectDisposedException) {
                return false;
            }
        }

        /// <summary>
        /// Index where _sText starts at or after _iStart, or Length when it is not there.
        /// </summary>
        public static int SkipTo(this StringBuilder _Builder, int _iStart, string _sText)
        {
            int iIndex = _Builder.ToString().IndexOf(_sText, Math.Min(_iStart, _Builder.Length), StringComparison.Ordinal);
            return iIndex < 0 ? _Builder.Length : iIndex;
        }

        /// <summary>
        /// Index of _cChar at or after _iStart, or Length when it is not there.
        /// </summary>
        public static int SkipTo(this StringBuilder _Builder, int _iStart, char _cChar)
        {
            for (int iIndex = _iStart; iIndex < _Builder.Length; iIndex++) {
                if (_Builder[iIndex] == _cChar) {
                    return iIndex;
                }
            }
            return _Builder.Length;
        }

        /// <summary>
        /// The characters from _iStart up to, not including, _iEnd (clamped to the length).
        /// </summary>
        public static string SubString(this StringBuilder _Builder, int _iStart, int _iEnd)
        {
            _iEnd = Math.Min(_iEnd, _Builder.Length);
            return _iStart < _iEnd ? _Builder.ToString(_iStart, _iEnd - _iStart) : string.Empty;
        }
    }
}
