using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using NLog;

namespace laptop
{
    /// <summary>
    /// The heart check: shows the live heart rate, and on closing writes the test's log and
    /// stores the average for Home.
    /// </summary>
    public partial class EKG : Window
    {
        private Logger log = LogManager.GetCurrentClassLogger();
        private List<double> heartRates = new List<double>();

        public EKG()
        {
            InitializeComponent();
            ShowHeart(this, img1);
            App.thinkGear.HeartBeatEvent += new DisplayHeartBeatHandler(HeartBeatDisplay);
        }

        /// <summary>
        /// Sizes a heart-rate window, this one or ReplayHeartBeat, and shows the heart picture.
        /// </summary>
        public static void ShowHeart(Window window, Image img)
        {
            window.Width = App.MyConfiger.FORM_WIDTH;
            window.Height = App.MyConfiger.FORM_HEIGHT;
            img.Width = App.MyConfiger.PIC_WIDTH;
            img.Height = App.MyConfiger.PIC_HEIGHT;
            img.Source = new BitmapImage(new Uri(App.MyConfiger.HEART_IMG_PATH, UriKind.Relative));
        }

        public void HeartBeatDisplay(object sender, DisplayHeartBeatArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                txtHeartRate.Text = e.HeartRate.ToString();
                heartRates.Add(e.HeartRate);
            }));
        }

        /// <summary>
        /// The log is named yyyyMMddHHmmss.txt: its first line is the average as a whole number,
        /// then one kept rate a line.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            App.thinkGear.HeartBeatEvent -= new DisplayHeartBeatHandler(HeartBeatDisplay);
            if (heartRates.Count == 0)
            {
                return;
            }
            try
            {
                double average = heartRates.Average();
                App.MyConfiger.SaveEcgLogName = App.MyConfiger.SaveFolder + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt";
                using (StreamWriter sw = new StreamWriter(App.MyConfiger.SaveEcgLogName))
                {
                    sw.WriteLine((int)average);
                    foreach (double rate in heartRates)
                    {
                        sw.WriteLine(rate);
                    }
                }
                App.MyConfiger.HomePageHeartRate = average;
            }
            catch (Exception ex)
            {
                log.Info(ex.Message);
            }
        }
    }
}
