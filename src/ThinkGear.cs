using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using NLog;

namespace laptop
{
    /// <summary>
    /// Reads ThinkGear packets from the sensor service and raises one event for each value the app
    /// uses. It touches neither App nor Configer, so it runs without the windows.
    /// </summary>
    public class ThinkGear
    {
        private const string HOST = "127.0.0.1";
        private const int PORT = 13854;
        private const byte SYNC = 0xAA;
        private const byte EXCODE = 0x55;
        private const byte POOR_SIGNAL = 0x02;
        private const byte HEART_RATE = 0x03;
        private const byte RELAXATION = 0x05;
        private const byte RESPIRATION = 0x08;

        private static ThinkGear THINKGEAR = null;
        private static readonly object lockHelper = new object();
        private Logger log = LogManager.GetCurrentClassLogger();

        public event PoorSignalHandler PoorSignalEvent;
        public event DisplayHeartBeatHandler HeartBeatEvent;
        public event MessageBoxPupUpHandler MessageBoxEvent;
        public event BreathGameStartHandler BreathGameEvent;

        private ThinkGear() { }

        public static ThinkGear CreateInstance()
        {
            lock (lockHelper)
            {
                if (THINKGEAR == null)
                {
                    THINKGEAR = new ThinkGear();
                }
            }
            return THINKGEAR;
        }

        /// <summary>
        /// The ThinkReceive thread's loop: connect, read until the stream ends, and after an error
        /// or the end wait a second and connect again.
        /// </summary>
        public void Start()
        {
            while (true)
            {
                try
                {
                    using (TcpClient client = new TcpClient(HOST, PORT))
                    {
                        Read(client.GetStream());
                    }
                }
                catch (Exception ex)
                {
                    log.Info(ex.Message);
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Reads packets until the stream ends: 0xAA 0xAA, a length of 0 to 169, the payload and
        /// a checksum, the low byte of the payload's sum inverted. A bad checksum drops the packet.
        /// </summary>
        public void Read(Stream stream)
        {
            int b;
            while ((b = stream.ReadByte()) != -1)
            {
                if (b != SYNC || stream.ReadByte() != SYNC)
                {
                    continue;
                }
                int length = stream.ReadByte();
                if (length < 0 || length > 169)
                {
                    continue;
                }
                byte[] payload = new byte[length];
                int read = 0;
                while (read < length)
                {
                    int n = stream.Read(payload, read, length - read);
                    if (n <= 0)
                    {
                        return;
                    }
                    read += n;
                }
                int checksum = stream.ReadByte();
                int sum = 0;
                foreach (byte p in payload)
                {
                    sum += p;
                }
                if (checksum == (~sum & 0xFF))
                {
                    Parse(payload);
                }
            }
        }

        /// <summary>
        /// Rows: any 0x55 bytes, a code, then one value byte below 0x80 or a length and that many
        /// bytes from 0x80 up. Rows with other codes are skipped.
        /// </summary>
        private void Parse(byte[] payload)
        {
            int i = 0;
            while (i < payload.Length)
            {
                while (i < payload.Length && payload[i] == EXCODE)
                {
                    i++;
                }
                if (i >= payload.Length)
                {
                    return;
                }
                byte code = payload[i++];
                if (code >= 0x80)
                {
                    if (i >= payload.Length)
                    {
                        return;
                    }
                    i += payload[i] + 1;
                    continue;
                }
                if (i >= payload.Length)
                {
                    return;
                }
                double value = payload[i++];
                switch (code)
                {
                    case POOR_SIGNAL:
                        PoorSignalEvent?.Invoke(value);
                        break;
                    case HEART_RATE:
                        HeartBeatEvent?.Invoke(this, new DisplayHeartBeatArgs { HeartRate = value });
                        break;
                    case RELAXATION:
                        MessageBoxEvent?.Invoke(this, new MessageBoxArgs { EngeryLeavel = value });
                        break;
                    case RESPIRATION:
                        BreathGameEvent?.Invoke(this, new BreathgmaeArgs { Respiratoryrate = value });
                        break;
                }
            }
        }
    }
}
