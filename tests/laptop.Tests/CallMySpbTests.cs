/*
 * Checks that CallMySpb.Work logs a return value of 0, by sending every NLog level to an in-memory
 * target.
 */
using laptop.Tools;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace laptop.Tests
{
    public class CallMySpbTests
    {
        [Fact]
        public void WorkLogsWhatTheNativeToolReturns()
        {
            // The ${message} layout keeps only the text, so the exact sentence can be matched.
            MemoryTarget memory = new MemoryTarget { Layout = "${message}" };
            LoggingConfiguration config = new LoggingConfiguration();
            config.AddRuleForAllLevels(memory);
            LogManager.Configuration = config;

            new CallMySpb().Work();

            Assert.Contains("The return value \"0\".", memory.Logs);
        }
    }
}
