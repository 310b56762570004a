using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Marmelade.Core;

namespace Marmelade.Tools.RemoteDebug {
    /// <summary>
    /// Minimal remote debugger server in the GDB remote protocol. It accepts one client at a time
    /// on a background thread and answers each packet with a fixed stub reply.
    /// </summary>
    public class GDBDebug {
        private class RemoteCommand {
            public delegate void ExecCommand(string _sData);

            public RemoteCommand(string _sHeader, ExecCommand _Cmd) {

                Header = _sHeader;
                Exec = _Cmd;
            }

            public string Header {
                get;
                set;
            }

            public ExecCommand Exec {
                get;
                set;
            }
        }

        Socket mSocket;
        Socket mListener;
        Thread mThread;
        RemoteCommand[] mCommands;
        /// <summary>
        /// Each reply starts with '+', which acknowledges the received packet, followed by the
        /// reply packet. The checksums are precomputed: 'O'+'K' = 0x4F+0x4B = 0x9A, and 'S'+'0'+'5'
        /// = 0x53+0x30+0x35 = 0xB8 (0x118 wrapped to one byte).
        /// </summary>
        byte[] RESPONSE_OK = System.Text.Encoding.ASCII.GetBytes("+$OK#9A");
        byte[] RESPONSE_EMPTY = System.Text.Encoding.ASCII.GetBytes("+$#00");
        /// <summary>
        /// S05 is a stop reply with SIGTRAP. Step and continue send it at once, so the client
        /// always sees the target stopped again.
        /// </summary>
        byte[] RESPONSE_SIG = System.Text.Encoding.ASCII.GetBytes("+$S05#B8");

        int miPort = 11000;

        /// <summary>
        /// Sum of the ASCII bytes modulo 256. An empty message gives 0.
        /// </summary>
        private static int Checksum(string _sMessage) {
            int iSum = 0;
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(_sMessage);
            for (int i = 0; i < bytes.Length; i++) {
                iSum += bytes[i];
                iSum &= 0xFF;
            }

            return (iSum);
        }

        /// <summary>
        /// Holds received text across Receive calls until a whole "+$...#xx" packet is present.
        /// </summary>
        StringBuilder mReceiveBuffer = new StringBuilder(2048);


        public GDBDebug() {

            mCommands = new RemoteCommand[] {
                new RemoteCommand("?", delegate(string _sParams) { mSocket.Send(RESPONSE_SIG); }),
                new RemoteCommand("X", MemoryWrite),
                new RemoteCommand("m", MemoryRead),
                new RemoteCommand("g", GetRegisters),
                new RemoteCommand("p", GetRegister),
                new RemoteCommand("P", SetRegister),

                new RemoteCommand("s", ExecStep),
                new RemoteCommand("c", ExecContinue),

                new RemoteCommand("Z", AddBreakpoint),
                new RemoteCommand("z", RemoveBreakpoint)
            };
            
        }

        /// <summary>
        /// Blocks until a packet with a matching checksum arrives. It returns null on disconnect,
        /// or when more than 1024 characters build up without a complete packet.
        /// </summary>
        private string ReadMessage(Socket _Socket) {
            byte[] inBytes = new byte[1024];
            int iReceivedBytes;

            while (true) {
                iReceivedBytes = _Socket.Receive(inBytes);

                if (!_Socket.IsConnected()) {
                    return (null);
                }

                if (iReceivedBytes == 0) {
                    continue;
                }

                mReceiveBuffer.Append(Encoding.ASCII.GetString(inBytes, 0, iReceivedBytes));
                int iStartPos;
                int iEndPos = iStartPos = mReceiveBuffer.SkipTo(0, "+$");
                int iMsgEnd = iEndPos = mReceiveBuffer.SkipTo(iEndPos, '#');

                // No '#' found yet, or it is the last character, so the two checksum digits are
                // still to come.
                if ((iStartPos == iMsgEnd) || (iMsgEnd >= mReceiveBuffer.Length)) {
                    if (mReceiveBuffer.Length > 1024) {
                        return (null);
                    } else {
                        continue;
                    }
                }

                    

                string sMsg = mReceiveBuffer.SubString(iStartPos + 2, iMsgEnd);

                // Lowercased because Checksum is formatted with lowercase "x2".
                string sCheckSumReceive = mReceiveBuffer.SubString(iMsgEnd + 1, iMsgEnd + 3).ToLower();

                // Drops everything up to and including the checksum, so the next packet starts a
                // fresh search.
                mReceiveBuffer.Remove(0, Math.Min(iMsgEnd + 3, mReceiveBuffer.Length));


                // A packet whose checksum does not match is dropped and reading goes on.
                if (sCheckSumReceive == Checksum(sMsg).ToString("x2")) {
                    return (sMsg);
                }
            }
        }

        private byte[] WriteMessage(string _sMessage) {
            // Pads to two hex digits. For example, "00000000" sums to 8*0x30 = 0x180, which gives
            // "#80".
            string sCheckSum = Checksum(_sMessage).ToString("x");

            if (sCheckSum.Length == 1) {
                sCheckSum = "0" + sCheckSum;
            }

            return (System.Text.Encoding.ASCII.GetBytes("+$" + _sMessage + "#" + sCheckSum));
        }

        private void HandleConnection() {
            // Leftover text from a previous client must not be read as part of this one.
            mReceiveBuffer.Clear();

            string sMessage = ReadMessage(mSocket);
            while (sMessage != null) {

                int iPos = 0;
                if (sMessage.Length > iPos && sMessage[iPos] == 0x03) {
                    IDEFramework.ConsolePrint("GDB gave the interrupt signal!\n");
                    iPos++;
                }

                IDEFramework.ConsolePrint(sMessage);
                bool bCommandFound = false;

                // The first entry whose header prefixes the message wins, so array order decides
                // between overlapping headers.
                foreach (RemoteCommand cmd in mCommands) {
                    if (sMessage.IndexOf(cmd.Header) == 0) {
                        cmd.Exec(sMessage);
                        bCommandFound = true;
                        break;
                    }
                }

                if (!bCommandFound) {
                    // An empty reply tells the client the command is unsupported.
                    mSocket.Send(RESPONSE_EMPTY);
                }

                sMessage = ReadMessage(mSocket);
            }
        }

        private void MemoryRead(string _sParams) {
            mSocket.Send(WriteMessage("00000000"));
        }

        private void MemoryWrite(string _sParams) {
            mSocket.Send(RESPONSE_OK);
        }

        private void GetRegisters(string _sParams) {
            mSocket.Send(WriteMessage("000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000"));
        }

        private void GetRegister(string _sParams) {
            mSocket.Send(WriteMessage("00000000"));
        }

        private void SetRegister(string _sParams) {
            mSocket.Send(RESPONSE_OK);
        }

        private void AddBreakpoint(string _sParams) {
            mSocket.Send(RESPONSE_OK);
        }

        private void RemoveBreakpoint(string _sParams) {
            mSocket.Send(RESPONSE_OK);
        }

        private void ExecStep(string _sParams) {
            mSocket.Send(RESPONSE_SIG);
        }

        private void ExecContinue(string _sParams) {
            mSocket.Send(RESPONSE_SIG);
        }

        /// <summary>
        /// Serves clients one after another. Any exception ends the loop, and the server does not
        /// listen again.
        /// </summary>
        private void UpdateServerThread() {
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, miPort);

            Socket listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            mListener = listener;

            try {
                listener.Bind(localEndPoint);
                listener.Listen(10);


                while (true) {

                    IDEFramework.ConsolePrint(string.Format("Waiting GDB connection on port: {0}", miPort));
                    mSocket = listener.Accept();

                    if (mSocket != null) {
                        IDEFramework.ConsolePrint("Got GDB connection from: " + ((IPEndPoint)mSocket.RemoteEndPoint).Address);
                    }

                    HandleConnection();

                    IDEFramework.ConsolePrint("GDB disconnected.");

                }

            } catch (Exception e) {
                IDEFramework.ConsolePrint(string.Format("GDB error: {0}", e.Message));
            }
        }

        /// <summary>
        /// Only the first call starts the server. Later calls are ignored, including calls with
        /// another port.
        /// </summary>
        public void Start(int _iPort) {
            if (mThread != null) {
                return;
            }

            miPort = _iPort;

            mThread = new Thread(UpdateServerThread);
            mThread.IsBackground = true;
            mThread.Start();

        }

        /// <summary>
        /// Closing the sockets ends the blocked Accept or Receive, and with it the server thread.
        /// </summary>
        public void Stop() {
            if (mListener != null) {
                mListener.Close();
            }
            if (mSocket != null) {
                mSocket.Close();
            }
        }

    }
}
