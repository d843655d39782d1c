/*
 * Wraps an IBeforeStartApp given at construction and passes calls through to it. Callers can store
 * a process id or a welcome-window flag string, and read the stored process id back. Subclasses
 * reach the wrapped object through getInstance.
 */
using NLog;
using Microsoft.Win32;
using laptop.Function.UserData;

namespace laptop
{
    class BeforeStartApp
    {
        private IBeforeStartApp beforeStart;
        public BeforeStartApp(IBeforeStartApp _beforeStartApp)
        {
            beforeStart = _beforeStartApp;
        }

        public void BeforeStartAppDone(int processID)
        {
            beforeStart.WriteToRegedit(processID);
        }
        public void BeforeStartAppDoneStr(string isShowWelcomeFrom)
        {
            beforeStart.WriteStrToRegedit(isShowWelcomeFrom);
        }

        protected IBeforeStartApp getInstance()
        {
            return beforeStart;
        }


        public int GetProcessid()
        {
            return beforeStart.GetProcessidFormRegistryKey();
        }

      
    }
}
