/*
 * Shows the About window and checks for app updates. The constructor swaps in Chinese images when
 * that language is configured. The mouse handlers switch the update and help buttons between
 * normal and highlighted images. Clicking image1 runs the update check: it picks a message set for
 * the current language, tests connectivity through wininet, downloads a version text file into the
 * user folder, compares it with the assembly version, and offers the installer. Closing is
 * cancelled and App.frmAbout is hidden instead, so every Close call in this class only hides the
 * window.
 */
namespace laptop
{
    using System;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Windows.Media;
    using System.Reflection;
    using System.Windows.Media.Animation;
    using NLog;
using Logger = NLog.Logger;

    /// <summary>
    /// About class
    /// </summary>
    public partial class About : Window
    {
        /// <summary>
        /// This Win32 function returns false when the machine reports no connection. It also writes
        /// connection flags into its first argument, which the update check ignores.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
        private DispatcherTimer dTimer;
        /// <summary>
        /// Logger
        /// </summary>
        private Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These update messages come in English and Chinese sets. The image1 click handler copies
        /// one set into masg1 to masg4 according to the configured language.
        /// </summary>
        public static string updatemsg4 = "There is a new version of this app available. Would you like to update?";

        public static string updatemsg5 = "Update";
        public static string updatemsg6 = "Your current version is the latest version！";
        public static string updatemsg7 = " No internet connection detected.  Please connect to the internet and try again.";
        public static string updatemsg1 = "检测到新版本，是否需要更新？";
        public static string updatemsg2 = "软件更新";
        public static string updatemsg3 = "您当前版本是最新版本!";
        public static string updatemsg8 = "没有网络连接，请连接网络并重试。";
        /// <summary>
        /// These hold the messages for the current language: masg1 is the update prompt, masg2 the
        /// dialog caption, masg3 the up-to-date notice and masg4 the offline notice. They are
        /// static, so they keep the values from the last click, and a language other than Chinese
        /// or English leaves them unchanged.
        /// </summary>
        public static string masg1;
        public static string masg2;
        public static string masg3;
        public static string masg4;

        /// <summary>
        /// Initializes a new instance of the About class
        /// </summary>
        public About()
        {
            this.InitializeComponent();

            dTimer = new DispatcherTimer();
            // TimeSpan(0, 1, 3) means hours, minutes and seconds, so the interval is one minute
            // and three seconds.
            dTimer.Interval = new TimeSpan(0, 1, 3);
            dTimer.Start();

            // Only Chinese replaces images here; every other language keeps the images set in
            // XAML.
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.Chinese:
                    ImageBrush imtit = new ImageBrush();
                    Image imti = new Image();
                    imti.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/background_about.png"));
                    imtit.ImageSource = imti.Source;
                    this.frmGrid.Background = imtit;

                    this.logoRalvovia.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/logoRalvovia.png"));
                    this.image1.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/updata.png"));
                    this.image3.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/help.png"));
                    this.Title = "关于";
                    break;

                default:
                    break;

            }
        }

        private void image9_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;

        }


        /// <summary>
        /// Window_Closing Event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">CancelEventArgs</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancelling the close and hiding App.frmAbout lets the same window be shown
                // again. Close calls from image8 and image3 also end up here, so they hide the
                // window rather than destroy it.
                e.Cancel = true;
                App.frmAbout.Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void image3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Replaces the welcome window with a new FrmWelcome1 instance, then hides this
                // window through the closing handler. Any failure is only logged.
                App.frmWel1.Close();
                App.frmWel1 = new FrmWelcome1();
                App.frmWel1.Show();
                this.Close();
            }
            catch (Exception df)
            {
                log.Info(df.Message);
            }
        }

        private void image1_MouseMove(object sender, MouseEventArgs e)
        {
          
                // Hovering shows the _1 image variant, and MouseLeave restores the plain one. A
                // language without a case keeps the image already shown.
                switch (App.MyConfiger.AppLanguage)
                {
                    case laptop.Language.Chinese:
                        this.image1.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/updata_1.png"));
                        break;
                    case laptop.Language.English:
                        this.image1.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_Eng/updata_1.png"));
                        break;
                    default:
                        break;
                }
         
        }

        private void image1_MouseLeave(object sender, MouseEventArgs e)
        {
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.Chinese:
                    this.image1.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/updata.png"));
                    break;
                case laptop.Language.English:
                    this.image1.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_Eng/updata.png"));
                    break; 
                default:
                    break;
            }
        }

        private void image3_MouseMove(object sender, MouseEventArgs e)
        {
            this.image3.MouseMove -= new MouseEventHandler(image1_MouseLeave);
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.Chinese:
                    this.image3.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/help_1.png"));
                    break;
                case laptop.Language.English:
                    this.image3.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_Eng/help_1.png"));
                    break;
                default:
                    break;
            }

        }

        private void image3_MouseLeave(object sender, MouseEventArgs e)
        {
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.Chinese:
                    this.image3.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/help.png"));
                    break;
                case laptop.Language.English:
                    this.image3.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_Eng/help.png"));
                    break;
                default:
                    break;
            }

        }

        private void image8_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // The messages must be chosen before the connectivity check, because the offline
            // notice uses masg4.
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.Chinese:
                    masg1 = updatemsg1; masg2 = updatemsg2; masg3 = updatemsg3; masg4 = updatemsg8;
                    break;
                case laptop.Language.English:
                    masg1 = updatemsg4; masg2 = updatemsg5; masg3 = updatemsg6; masg4 = updatemsg7;
                    break;

                default:
                    break;
            }
            int C_flag = 0;

            // When no connection is reported, the method shows the offline message and stops
            // before any download is tried.
            if (!InternetGetConnectedState(ref C_flag, 0))
              {
                  MessageBox.Show(masg4);
                  return;
              }

            try
            {
                // The version file is downloaded into XmlUserSource and read back. Its first line
                // holds the version; its second line is only written to the console.
                Uri Urldownload = new Uri("https://download.example/updates/app/version.txt");
                System.Net.WebClient mywebclient = new System.Net.WebClient();
                mywebclient.DownloadFile(Urldownload, App.MyConfiger.XmlUserSource + "\\version.txt");

                using (StreamReader OpenFile = new StreamReader(App.MyConfiger.XmlUserSource + @"\version.txt"))
                {
                    // If the file is empty, ReadLine returns null, so ToString throws and the
                    // catch below shows the error.
                    string str1 = OpenFile.ReadLine().ToString();
                    // Major, minor and build are compared as numbers; a revision is left out.
                    Version Onlineversion = new Version(new Version(str1).ToString(3));
                    Version Localversion = new Version(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));

                    if (Onlineversion > Localversion)
                    {
                        Console.WriteLine(OpenFile.ReadLine());
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(masg1, masg2, System.Windows.Forms.MessageBoxButtons.YesNo);
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Choosing Yes passes the installer address to Process.Start; this
                            // method itself installs nothing.
                            System.Diagnostics.Process.Start("https://download.example/updates/app/setup.exe");
                        }
                    }
                    else
                    {
                        Console.WriteLine(OpenFile.ReadLine());

                        MessageBox.Show(masg3);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during download, parsing or the dialogs is logged at Info level and
                // also shown to the user.
                log.Info(ex.Message);
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not held down; the exception is logged
                // and no drag happens.
                this.DragMove();
            }
            catch (Exception db)
            {
                log.Info(db.Message);
            }
        }

    }
}
