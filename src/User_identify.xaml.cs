using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Threading;
using NLog;

namespace laptop
{
    /// <summary>
    /// The identification training for a new user: records heart rates while the guide is shown,
    /// and writes the user's template when it hides.
    /// </summary>
    public partial class User_identify : Window
    {
        private Logger log = LogManager.GetCurrentClassLogger();
        private List<double> heartRates = new List<double>();

        public string StrName { get; set; }
        public string StrGander { get; set; }

        public User_identify()
        {
            InitializeComponent();
        }

        public void StartingTrainning()
        {
            labName.Content = StrName;
            labGender.Content = StrGander;
            App.guideTrainFrom = new GuideTrain();
            App.guideTrainFrom.Show();
            App.thinkGear.HeartBeatEvent += new DisplayHeartBeatHandler(HeartBeatDisplay);
        }

        public void HeartBeatDisplay(object sender, DisplayHeartBeatArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => heartRates.Add(e.HeartRate)));
        }

        /// <summary>
        /// App keeps one instance for every new user, so closing hides it instead. The template is
        /// {StrName}.json in the folder User.DeleteUser deletes it from.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
            App.thinkGear.HeartBeatEvent -= new DisplayHeartBeatHandler(HeartBeatDisplay);
            if (heartRates.Count == 0)
            {
                return;
            }
            try
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\NeuroSky\\EKG\\templates";
                Directory.CreateDirectory(folder);
                File.WriteAllText(folder + "\\" + StrName + ".json",
                    new JavaScriptSerializer().Serialize(new { Name = StrName, Gender = StrGander, HeartRate = heartRates }));
            }
            catch (Exception ex)
            {
                log.Info(ex.Message);
            }
            heartRates.Clear();
        }
    }
}
