/*
 * Runs the native CallSpbTestTool function from SpbTestTool.dll on a dedicated thread and logs the
 * integer it returns. WorkStart starts that thread, so it can run only once per instance, because
 * Thread.Start throws on a second call. Work calls the function through a delegate, waits for it
 * to finish and reads the result.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using NLog;

namespace laptop.Tools
{
    public class CallMySpb
    {
        private Thread mythread = null;
        //Define a delegate type with the same signature with the test funciton.
public delegate int CallingSpb();

//Declare the test function's prototype in c#.
[DllImport("SpbTestTool.dll", CallingConvention = CallingConvention.Cdecl)]
public static extern int CallSpbTestTool();

        private Logger log = LogManager.GetCurrentClassLogger();
        public CallMySpb()
        {
            mythread = new Thread(Work);
        }
        public void WorkStart()
        {
            log.Info("SpbTestTool Thread Start");
            mythread.Start();
        }
        public void Work()
        {
            CallingSpb cFunc = CallMySpb.CallSpbTestTool;
            IAsyncResult iar = cFunc.BeginInvoke(null, null);
            // The sleep only adds a delay; WaitOne still blocks until the native call returns,
            // however long it takes.
            Thread.Sleep(5000);
            iar.AsyncWaitHandle.WaitOne();
            int retVal = cFunc.EndInvoke(iar);
            iar.AsyncWaitHandle.Close();
            log.Info("The return value \"{0}\".", retVal);
        }
    }
}
