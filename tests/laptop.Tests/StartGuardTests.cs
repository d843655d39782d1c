using System.Diagnostics;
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

            new ClientBeforeStartApp(regist).BeforeStartAppDoneStr("Yes");
            Assert.Equal("Yes", regist.GetStrFormRegistryKey());
        }

        [Fact]
        public void MissingValuesReadAsNoAndZero()
        {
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
