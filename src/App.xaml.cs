/*
 * Startup builds the app: it runs a pre-start step, creates the windows into public static fields,
 * loads the XML user data source, and wires the ThinkGear instance's message and heartbeat events
 * to handlers on the Home window. It then shows either Home or the second welcome window and
 * starts the CallMySpb work. Only after that does it start a background thread running the
 * ThinkGear start routine. Any exception in this sequence ends the application.
 */
using laptop.Function.UserData;
using laptop.Tools;
using NLog;
using System;
using System.Threading;
using System.Windows;

namespace laptop
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {

        public static XmlSource XmlDataSource;
        public static BreathGame breathGameFrom;
        public static Home mainFrom;
        public static EKG ekgFrom;
        public static User_identify userIdentifyForm;
        public static MessageBoxPopup msgBoxForm;
        public static UserMessageboxPopUp userMsgBoxPopup;
        public static ReplayHeartBeat replayHeartForm;
        public static User userForm;
        public static ThinkGear thinkGear;
        public static FrmWelcome1 frmWel1;
        public static FrmWelcome2 frmWel2;
        public static About frmAbout;
        public static AboutGuide frmAboutGuide;
        public static GuideTrain guideTrainFrom;
        public static HeratyHistory heratyHistoryForm;
        public static UserCreate userCreateForm;

        private Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created during type initialization, so it already exists when App_Startup reads its
        /// XmlUserSource.
        /// </summary>
        public static Configer MyConfiger = Configer.CreateInstance();

        public static double[] AverageHeartRate = new double[8];
        /// <summary>
        /// Static initializers run in textual order, so AverageHeartRate is already assigned here
        /// and this gives 8; it is not recomputed if the array is replaced later.
        /// </summary>
        public static int AverageHeartRateLength = AverageHeartRate.Length;

        private void App_Startup(object sender, StartupEventArgs e)
        {

            try
            {

                log.Info("Init start--!");

                // The same object is passed to the pre-start client and later asked for the
                // registry value that picks the first window.
                IBeforeStartApp regist = new ImpBeforeStartApp();
                ClientBeforeStartApp StartClient = new ClientBeforeStartApp(regist);
                StartClient.BeforeInit();
                userIdentifyForm = new User_identify();
                mainFrom = new Home();
                msgBoxForm = new MessageBoxPopup();
                userMsgBoxPopup = new UserMessageboxPopUp();
                replayHeartForm = new ReplayHeartBeat();

                //App level data cache to xml file
                XmlDataSource = XmlSource.GetInstance(MyConfiger.XmlUserSource, "UserDataSource.xml");
                frmWel1 = new FrmWelcome1();
                frmWel2 = new FrmWelcome2();
                frmAbout = new About();
                frmAboutGuide = new AboutGuide();
                thinkGear = ThinkGear.CreateInstance();
                // mainFrom must already exist here, since creating a delegate over a null instance
                // throws; subscribing before the thread starts lets events raised by Start reach
                // Home.
                thinkGear.MessageBoxEvent += new MessageBoxPupUpHandler(mainFrom.MsgSend);
                thinkGear.HeartBeatEvent += new DisplayHeartBeatHandler(mainFrom.HeartBeatDisplay);
                Thread oThreadThinkReceive = new Thread(new ThreadStart(thinkGear.Start));
                oThreadThinkReceive.Name = "ThinkReceive";

                // Only the exact, case-sensitive string "Yes" opens the main window; any other
                // value shows the welcome screen. A null value throws here, and the catch below
                // shows the error and ends the program.
                if (regist.GetStrFormRegistryKey().Equals("Yes"))
                {
                    mainFrom.Show();
                }
                else
                {
                    frmWel2.Show();
                }

                new CallMySpb().WorkStart();
                // The apartment state can only be set before the thread starts; calling this after
                // Start throws.
                oThreadThinkReceive.SetApartmentState(ApartmentState.MTA);
                oThreadThinkReceive.Start();
                log.Info("Init finish--!");
            }
            catch (Exception ex)
            {
                // Any failure skips the remaining startup steps, shows the message and ends the
                // program, so no hidden process is left.
                log.Info(ex.Message);
                MessageBox.Show(ex.Message);
                Shutdown();
            }
        }

    }

}
