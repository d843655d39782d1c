/*
 * Exercises the start-up guard in ClientBeforeStartApp, which uses the registry through
 * ImpBeforeStartApp. It checks that the current process id is recorded, that the welcome flag
 * written is read back, that other processes are left running, and that missing values read as
 * "No" and 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using laptop;
using Xunit;

namespace laptop.Tests
{
    public class StartGuardTests
    {
        [Fact]
        public void FirstCopyRecordsItsIdAndTheWelcomeFlagWrittenIsRead()
        {
            IBeforeStartApp regist = new ImpBeforeStartApp();
            ClientBeforeStartApp client = new ClientBeforeStartApp(regist);
            client.BeforeInit();
            Assert.Equal(Process.GetCurrentProcess().Id, client.GetID());

            // A second client over the same regist writes the flag, and the interface must read it
            // back unchanged.
            new ClientBeforeStartApp(regist).BeforeStartAppDoneStr("Yes");
            Assert.Equal("Yes", regist.GetStrFormRegistryKey());
        }

        [Fact]
        public void OtherProgramsWhoseNamesHoldTheAppsNameAreNotKilled()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // The helper is /bin/sleep copied under a longer name, and each copy sleeps 30
            // seconds.
            string helper = Path.Combine(folder, "Evritra Cardio Check Helper");
            File.Copy("/bin/sleep", helper);
            ProcessStartInfo start = new ProcessStartInfo(helper, "30") { UseShellExecute = false };
            Process[] others = { Process.Start(start), Process.Start(start) };

            new ClientBeforeStartApp(new ImpBeforeStartApp()).BeforeInit();

            foreach (Process other in others)
            {
                // WaitForExit(500) returning false means the copy was still alive half a second
                // after BeforeInit.
                Assert.False(other.WaitForExit(500));
                other.Kill();
            }
        }

        [Fact]
        public void MissingValuesReadAsNoAndZero()
        {
            // Passing false means an absent value raises no error, so the missing case is set up
            // however the key stood before.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Evritra"))
            {
                key.DeleteValue("ProcessID", false);
                key.DeleteValue("IsShowWelcomeFrom", false);
            }
            IBeforeStartApp regist = new ImpBeforeStartApp();
            Assert.Equal("No", regist.GetStrFormRegistryKey());
            Assert.Equal(0, regist.GetProcessidFormRegistryKey());
        }
    }
}
