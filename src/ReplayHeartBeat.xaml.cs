using System;
using System.IO;
using System.Threading;
using System.Windows;
using NLog;

namespace laptop
{
    /// <summary>
    /// Replays a heart check's log: each kept rate in turn, one beat apart.
    /// </summary>
    public partial class ReplayHeartBeat : Window
    {
        private Logger log = LogManager.GetCurrentClassLogger();

        public string FileName { get; set; }

        public ReplayHeartBeat()
        {
            InitializeComponent();
            EKG.ShowHeart(this, img1);
        }

        /// <summary>
        /// Runs on its own thread. The first line, the average, is passed over, and so is a rate
        /// of 0; after each rate shown it waits one beat, 60000 / rate ms.
        /// </summary>
        public void StartReplay()
        {
            try
            {
                string[] lines = File.ReadAllLines(FileName);
                for (int i = 1; i < lines.Length; i++)
                {
                    double rate = double.Parse(lines[i]);
                    if (rate == 0)
                    {
                        continue;
                    }
                    Dispatcher.Invoke((Action)(() => txtHeartRate.Text = rate.ToString()));
                    Thread.Sleep((int)(60000 / rate));
                }
            }
            catch (Exception ex)
            {
                log.Info(ex.Message);
            }
        }
    }
}
