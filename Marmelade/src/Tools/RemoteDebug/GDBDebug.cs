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
    /// on a background thread and serves its packets from the open game's first CPU (the one its
    /// first disassembler shows): the memory of its bus, its registers, breakpoints through the
    /// Breakpoints window, stepping and running. Every call into the game or a window goes
    /// through the main window's thread.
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
        MainForm mMainForm;
        /// <summary>
        /// Set at each break of the game, as the main window tells after a frame or a redraw while
        /// paused. Step and continue reset it on the main window's thread before the game goes on.
        /// </summary>
        ManualResetEvent mBreakEvent = new ManualResetEvent(false);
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
        /// S05 is a stop reply with SIGTRAP. Step and continue send it once the game has broken
        /// again (after the step, or at a breakpoint or a pause), so the client sees it stopped.
        /// </summary>
        byte[] RESPONSE_SIG = System.Text.Encoding.ASCII.GetBytes("+$S05#B8");
        /// <summary>
        /// E01 answers a command that needs a game when none is open, and P of a register the CPU
        /// does not have: 'E'+'0'+'1' = 0x45+0x30+0x31 = 0xA6.
        /// </summary>
        byte[] RESPONSE_ERROR = System.Text.Encoding.ASCII.GetBytes("+$E01#A6");
        /// <summary>
        /// Packets are read and summed byte for byte as characters 0-255, so the binary data of X
        /// keeps its values.
        /// </summary>
        static readonly Encoding LATIN1 = Encoding.GetEncoding(28591);
        /// <summary>
        /// For each register in the order of GDB's m68k target (D0-D7, A0-A7, SR, PC), its index
        /// in the 68000 registers window (PC, A0-A7, D0-D7, SR).
        /// </summary>
        static readonly int[] M68K_REGISTERS = { 9, 10, 11, 12, 13, 14, 15, 16, 1, 2, 3, 4, 5, 6, 7, 8, 17, 0 };

        int miPort = 11000;

        /// <summary>
        /// Sum of the ASCII bytes modulo 256. An empty message gives 0.
        /// </summary>
        private static int Checksum(string _sMessage) {
            int iSum = 0;
            byte[] bytes = LATIN1.GetBytes(_sMessage);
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


        /// <summary>
        /// The server reaches the game through _MainForm, and learns of its breaks there.
        /// </summary>
        public GDBDebug(MainForm _MainForm) {
            mMainForm = _MainForm;
            mMainForm.OnPostUpdate += new MainForm.PostFrameUpdate(OnGameUpdate);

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

                mReceiveBuffer.Append(LATIN1.GetString(inBytes, 0, iReceivedBytes));
                int iStartPos = mReceiveBuffer.SkipTo(0, "+$");
                int iMsgEnd = mReceiveBuffer.SkipTo(iStartPos, '#');

                // No '#' found yet, or fewer than two characters follow it, so the checksum
                // digits are still to come.
                if ((iStartPos == iMsgEnd) || (iMsgEnd + 2 >= mReceiveBuffer.Length)) {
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

        /// <summary>
        /// Runs _Call on the main window's thread with the first CPU of the open game. With no
        /// game open it answers E01 instead and returns false.
        /// </summary>
        private bool CallGame(Action<CPUMgr> _Call) {
            bool bGameOpen = (bool)mMainForm.Invoke(new Func<bool>(delegate() {
                if (mMainForm.CurrentEmulator == null) {
                    return (false);
                }
                _Call(mMainForm.CurrentEmulator.GetCPU()[0]);
                return (true);
            }));

            if (!bGameOpen) {
                mSocket.Send(RESPONSE_ERROR);
            }
            return (bGameOpen);
        }

        /// <summary>
        /// The hex numbers after the command letter, split at ',' and '=', up to X's ':'. For
        /// example "Z0,200,2" gives 0, 0x200 and 2.
        /// </summary>
        private static uint[] GetHexParams(string _sParams) {
            return (_sParams.Substring(1).Split(':')[0].Split(',', '=').Select(sHex => Convert.ToUInt32(sHex, 16)).ToArray());
        }

        /// <summary>
        /// Index in the registers window of GDB's register _iIndex: the 68000 in the order of
        /// GDB's m68k target, other CPUs in the window's own order; -1 for a register past the
        /// CPU's count.
        /// </summary>
        private static int GetRegisterIndex(Registers _Reg, int _iIndex) {
            if (_iIndex >= _Reg.GetRegisterCount()) {
                return (-1);
            }
            return ((_Reg is Registers68000) ? M68K_REGISTERS[_iIndex] : _iIndex);
        }

        /// <summary>
        /// A register as 8 hex digits: its value as the registers window shows it. A register the
        /// CPU does not have is 8 'x', which GDB shows as unavailable.
        /// </summary>
        private static string GetRegisterText(Registers _Reg, int _iIndex) {
            int iIndex = GetRegisterIndex(_Reg, _iIndex);
            return ((iIndex < 0) ? new string('x', 8) : _Reg.GetRegisterValue(iIndex).PadLeft(8, '0'));
        }

        /// <summary>
        /// The breakpoint of a Z or z packet (type,addr,kind) on the CPU's bus: type 0 (and 1,
        /// GDB's hardware breakpoint) breaks on execution at addr, as the disassembler sets one;
        /// 2 on write, 3 on read and 4 on both, over the kind (length) bytes from addr.
        /// </summary>
        private static Breakpoint GetBreakpoint(CPUMgr _CPU, uint[] _uiParams) {
            uint uiEnd = (_uiParams[0] < 2) ? _uiParams[1] : _uiParams[1] + _uiParams[2] - 1;
            return (new Breakpoint(_CPU.GetBusMem(), _uiParams[1], uiEnd, _uiParams[0] < 2, _uiParams[0] > 2, _uiParams[0] == 2 || _uiParams[0] == 4));
        }

        /// <summary>
        /// The main window raises it after each frame and each redraw while paused.
        /// </summary>
        private void OnGameUpdate(bool _bIsBreak) {
            if (_bIsBreak) {
                mBreakEvent.Set();
            }
        }

        /// <summary>
        /// m addr,length: the bytes of the bus from addr, as hex.
        /// </summary>
        private void MemoryRead(string _sParams) {
            uint[] uiParams = GetHexParams(_sParams);
            StringBuilder sBytes = new StringBuilder();

            if (CallGame(delegate(CPUMgr _CPU) {
                for (uint i = 0; i < uiParams[1]; i++) {
                    sBytes.Append((_CPU.GetBusMem().GetByte(uiParams[0] + i) & 0xFF).ToString("X2"));
                }
            })) {
                mSocket.Send(WriteMessage(sBytes.ToString()));
            }
        }

        /// <summary>
        /// X addr,length:data writes the binary data to the bus from addr; while the game is paused
        /// the tools show it. In the data, '}' escapes the next byte, which is sent xor 0x20.
        /// </summary>
        private void MemoryWrite(string _sParams) {
            uint[] uiParams = GetHexParams(_sParams);
            List<byte> data = new List<byte>();

            for (int iPos = _sParams.IndexOf(':') + 1; iPos < _sParams.Length; iPos++) {
                data.Add((byte)((_sParams[iPos] == '}') ? (_sParams[++iPos] ^ 0x20) : _sParams[iPos]));
            }

            if (CallGame(delegate(CPUMgr _CPU) {
                for (int i = 0; i < data.Count; i++) {
                    _CPU.GetBusMem().SetByte(uiParams[0] + (uint)i, data[i]);
                }
                mMainForm.RefreshPausedTools();
            })) {
                mSocket.Send(RESPONSE_OK);
            }
        }

        private void GetRegisters(string _sParams) {
            StringBuilder sRegisters = new StringBuilder();

            if (CallGame(delegate(CPUMgr _CPU) {
                for (int i = 0; i < _CPU.GetRegisters().GetRegisterCount(); i++) {
                    sRegisters.Append(GetRegisterText(_CPU.GetRegisters(), i));
                }
            })) {
                mSocket.Send(WriteMessage(sRegisters.ToString()));
            }
        }

        private void GetRegister(string _sParams) {
            uint[] uiParams = GetHexParams(_sParams);
            string sValue = null;

            if (CallGame(delegate(CPUMgr _CPU) {
                sValue = GetRegisterText(_CPU.GetRegisters(), (int)uiParams[0]);
            })) {
                mSocket.Send(WriteMessage(sValue));
            }
        }

        /// <summary>
        /// P n=value sets the register as an edit in the registers window does; while the game is
        /// paused the tools show it. A register the CPU does not have answers E01.
        /// </summary>
        private void SetRegister(string _sParams) {
            uint[] uiParams = GetHexParams(_sParams);
            int iIndex = -1;

            if (CallGame(delegate(CPUMgr _CPU) {
                iIndex = GetRegisterIndex(_CPU.GetRegisters(), (int)uiParams[0]);
                if (iIndex >= 0) {
                    _CPU.GetRegisters().SetRegisterValue(iIndex, uiParams[1].ToString("X"));
                    mMainForm.RefreshPausedTools();
                }
            })) {
                mSocket.Send((iIndex < 0) ? RESPONSE_ERROR : RESPONSE_OK);
            }
        }

        /// <summary>
        /// Adds the breakpoint to the Breakpoints window's list, once.
        /// </summary>
        private void AddBreakpoint(string _sParams) {
            uint[] uiParams = GetHexParams(_sParams);

            if (CallGame(delegate(CPUMgr _CPU) {
                Breakpoint breakpoint = GetBreakpoint(_CPU, uiParams);
                if (mMainForm.GetBreakpoints().Find(breakpoint) < 0) {
                    mMainForm.GetBreakpoints().Add(breakpoint);
                }
            })) {
                mSocket.Send(RESPONSE_OK);
            }
        }

        /// <summary>
        /// Removes the breakpoint from the Breakpoints window's list when it is there.
        /// </summary>
        private void RemoveBreakpoint(string _sParams) {
            uint[] uiParams = GetHexParams(_sParams);

            if (CallGame(delegate(CPUMgr _CPU) {
                int iBreakIdx = mMainForm.GetBreakpoints().Find(GetBreakpoint(_CPU, uiParams));
                if (iBreakIdx >= 0) {
                    mMainForm.GetBreakpoints().Remove(iBreakIdx);
                }
            })) {
                mSocket.Send(RESPONSE_OK);
            }
        }

        /// <summary>
        /// One step in on the first CPU, as the main window's Step in does, then S05 once it has
        /// broken again.
        /// </summary>
        private void ExecStep(string _sParams) {
            if (CallGame(delegate(CPUMgr _CPU) {
                mBreakEvent.Reset();
                mMainForm.CurrentEmulator.Play();
                _CPU.StepIn();
            })) {
                mBreakEvent.WaitOne();
                mSocket.Send(RESPONSE_SIG);
            }
        }

        /// <summary>
        /// Resumes the game, then S05 when it next breaks: a breakpoint, a pause or a step.
        /// </summary>
        private void ExecContinue(string _sParams) {
            if (CallGame(delegate(CPUMgr _CPU) {
                mBreakEvent.Reset();
                mMainForm.CurrentEmulator.Play();
            })) {
                mBreakEvent.WaitOne();
                mSocket.Send(RESPONSE_SIG);
            }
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
                    mSocket.Close();

                    IDEFramework.ConsolePrint("GDB disconnected.");

                }

            } catch (Exception e) {
                IDEFramework.ConsolePrint(string.Format("GDB error: {0}", e.Message));
                listener.Close();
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
