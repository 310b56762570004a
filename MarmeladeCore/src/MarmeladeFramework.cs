/*
 * Runs a long job on a worker thread while the UI keeps handling messages, and sends console text
 * to the host. Init stores one static callback set that both DoBigTask and ConsolePrint read.
 * DoBigTask opens the progress display, passes the task a TaskParams, waits for the thread, closes
 * the display and returns the task's Return.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Marmelade.Core
{
    public class IDEFrameworkCallback
    {
        public CallbackOpenBigTask OpenBigTask;
        public CallbackSetInfoBigTask SetInfoBigTask;
        public CallackCloseBigTask CloseBigTask;
        public CallbackConsolePrint ConsolePrint;
    }

    public class TaskParams
    {
        public CallbackSetInfoBigTask SetInfo;
        public Object[] Params;
        public Object Return;
    }
    public class IDEFramework
    {
        private static IDEFrameworkCallback smCallbacks = null;

        public static void Init(IDEFrameworkCallback _Callbacks)
        {
            smCallbacks = _Callbacks;
        }

        public static Object DoBigTask(string _sName, ParameterizedThreadStart _Task, Object[] _Params)
        {
            if (smCallbacks == null)
                return null;

            // If any of the three progress callbacks is missing, no thread is started and the
            // result is null.
            if (smCallbacks.OpenBigTask == null ||
                smCallbacks.CloseBigTask == null ||
                smCallbacks.SetInfoBigTask == null)
                return null;

            smCallbacks.OpenBigTask(_sName);

            Thread sThread;
            TaskParams sParams;

            sThread = new Thread(_Task);

            sParams = new TaskParams();
            sParams.SetInfo = smCallbacks.SetInfoBigTask;
            sParams.Params = _Params;
            sParams.Return = null;
            sThread.Start((Object)sParams);

            if (sThread.IsAlive)
            {
                do
                {
                    // Pumping messages here keeps the window painting and lets SetInfo updates
                    // appear while this call blocks until the task ends.
                    Application.DoEvents();
                } while (sThread.IsAlive);
            }

            smCallbacks.CloseBigTask();

            return sParams.Return;
        }

        public static void ConsolePrint(string sText)
        {
            if (smCallbacks != null)
                if (smCallbacks.ConsolePrint != null)
                    smCallbacks.ConsolePrint(sText);
        }
    }
}
