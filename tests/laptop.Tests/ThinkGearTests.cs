/*
 * Tests ThinkGear's packet reading on its shared instance. One test has a Python script send four
 * readings and expects Start to raise each event in order; the other runs Read over hand-built
 * packets. Handlers are attached per test instance and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace laptop.Tests
{
    public class ThinkGearTests : IDisposable
    {
        private readonly ThinkGear thinkGear = ThinkGear.CreateInstance();
        private readonly List<string> seen = new List<string>();

        public ThinkGearTests()
        {
            thinkGear.PoorSignalEvent += Poor;
            thinkGear.HeartBeatEvent += Heart;
            thinkGear.MessageBoxEvent += Relax;
            thinkGear.BreathGameEvent += Breath;
        }

        public void Dispose()
        {
            thinkGear.PoorSignalEvent -= Poor;
            thinkGear.HeartBeatEvent -= Heart;
            thinkGear.MessageBoxEvent -= Relax;
            thinkGear.BreathGameEvent -= Breath;
        }

        /// <summary>
        /// The lock is needed because Start raises events on its background thread while the test
        /// thread reads seen.
        /// </summary>
        private void Add(string value) { lock (seen) { seen.Add(value); } }
        private void Poor(double thePoorSingal) { Add("poor " + thePoorSingal); }
        private void Heart(object sender, DisplayHeartBeatArgs e) { Add("heart " + e.HeartRate); }
        private void Relax(object sender, MessageBoxArgs e) { Add("relax " + e.EngeryLeavel); }
        private void Breath(object sender, BreathgmaeArgs e) { Add("breath " + e.Respiratoryrate); }

        private static byte[] Packet(params byte[] payload)
        {
            // Builds a valid frame: two sync bytes, the length, the payload, then the inverted low
            // byte of the payload's sum. For example, payload 03 5A sums to 0x5D, so the checksum
            // is 0xA2.
            return new byte[] { 0xAA, 0xAA, (byte)payload.Length }.Concat(payload)
                .Concat(new[] { (byte)~payload.Sum(b => b) }).ToArray();
        }

        [Fact]
        public void StartRaisesEachEventWithTheValueTheStandInSends()
        {
            string standIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "thinkgear_standin.py");
            Process sensor = Process.Start(new ProcessStartInfo("python3", "\"" + standIn + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true
            });
            sensor.StandardInput.Write("poor 200\nheart 72\nrelax 80\nbreath 12\n");
            sensor.StandardInput.Close();

            // Start loops forever, so it runs on a background thread that does not keep the test
            // process alive.
            new Thread(thinkGear.Start) { IsBackground = true }.Start();

            Assert.True(sensor.WaitForExit(20000));
            // Waits up to five seconds for all four events to arrive, allowing for delivery lag
            // after the script exits.
            SpinWait.SpinUntil(() => { lock (seen) { return seen.Count >= 4; } }, 5000);
            Assert.Equal(new[] { "poor 200", "heart 72", "relax 80", "breath 12" }, seen);
        }

        [Fact]
        public void ReadDropsABadChecksumCountsEveryRowAndPassesOverOthers()
        {
            byte[] bad = Packet(0x03, 90);
            // Flipping every checksum bit makes the first packet fail its check, so heart 90 must
            // never appear.
            bad[bad.Length - 1] ^= 0xFF;
            byte[] stream = bad
                .Concat(Packet(0x02, 0, 0x03, 70))
                .Concat(Packet(0x80, 2, 0x10, 0x20, 0x55, 0x55, 0x03, 65))
                .ToArray();

            thinkGear.Read(new MemoryStream(stream));

            Assert.Equal(new[] { "poor 0", "heart 70", "heart 65" }, seen);
        }
    }
}
