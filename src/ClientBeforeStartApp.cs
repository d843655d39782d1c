/*
 * Decides at construction whether this is the only running copy of the program by counting
 * processes named like the executing assembly. BeforeInit then does one of two things. On a first
 * run it stores its own process id through the base class; otherwise it kills the other copies.
 * The process list is read once, when the field is initialised, so BeforeInit acts on that
 * snapshot and not on processes started later.
 */
using System;
using System.Linq;
using System.Diagnostics;
using NLog;
using System.Reflection;

namespace laptop
{
    class ClientBeforeStartApp : BeforeStartApp
    {
        private Logger log = LogManager.GetCurrentClassLogger();
        Boolean isFirstRunning = true;
        private Process[] process = Process.GetProcesses();
        public ClientBeforeStartApp(IBeforeStartApp _beforeStart)
            : base(_beforeStart)
        {
            log.Info("Hi");
            int processNumber = 0;
            string processNames=System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            foreach (Process p in process)
            {

                // Counts processes whose name is the assembly name, leaving out names that
                // contain "vshost".
                if (p.ProcessName.ToString().Equals(processNames)&&!p.ProcessName.ToString().Contains("vshost"))
                {
                    log.Info("process name is " + p.ProcessName+"--- "+processNames);
                    processNumber += 1;
                }
            }
            // The current process is itself one of the matches, so a count of 2 or more means
            // another copy was running when the snapshot was taken.
            if (processNumber > 1)
                isFirstRunning = false;
            log.Info("---is first running is" + isFirstRunning + "--- number is " + processNumber);
        }

        public void ClientBeforeStartAppDone(int procID)
        {
            BeforeStartAppDone(procID);
        }
        public int GetID() {
            return GetProcessid();
        }

        public void BeforeInit()
        {
            int whoItis = 0;
            if (isFirstRunning) {
                whoItis = Process.GetCurrentProcess().Id;
                ClientBeforeStartAppDone(whoItis);
            }
            else
            {
                // The id stored by the copy that ran first is kept. Every other process in the
                // snapshot with the assembly name is killed, and that includes the current process
                // when its id differs from the stored one.
                whoItis = GetID();
                string processNames = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                foreach (Process p in process)
                {
                    if (p.ProcessName.Equals(processNames) && p.Id != whoItis)
                    {
                        p.Kill();
                        log.Info("-------" + p.ProcessName + "-" + p.Id + "--killed");
                    }
                }
            }
        }
    }
}
