/*
 * A small popup window placed near the bottom-right of the screen that offers shortcuts: showing
 * the main form, stepping through the configured image list with a user32 call, opening Favorites
 * subfolders and restarting the breath game. Closing only hides it, so the single instance kept in
 * App.userMsgBoxPopup can be shown again through Open, which repositions it on the dispatcher
 * thread. The constructor switches to the Chinese background and title when that language is
 * configured.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using Forms = System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using NLog;

namespace laptop
{
    /// <summary>
    /// UserMessageboxPopUp.xaml 的交互逻辑
    /// </summary>
    public partial class UserMessageboxPopUp : Window
    {
        /// <summary>
        /// Declared from user32. ChangeWallpaper passes it an action code, a flag, the image path
        /// and an update flag.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        public UserMessageboxPopUp()
        {
            InitializeComponent();
            Init();

            
             Language curLanguage = App.MyConfiger.AppLanguage;
            switch (curLanguage)
            {
                case laptop.Language.Chinese:
                    ImageBrush bgbrush = new ImageBrush();
                    Image myimagebg = new Image();
                    myimagebg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/user_msgbox.png"));
                    bgbrush.ImageSource = myimagebg.Source;
                    this.myGrid.Background = bgbrush;
                    this.Title = "友情提醒";
                    break;
                default:
                    break;
            }

        }

        public void Init()
        {
            // Places the window against the right edge and 50 units above the bottom: with
            // SCREEN_HEIGHT 800 and a 300-high window, Top is 450.
            Top = App.MyConfiger.SCREEN_HEIGHT - 50 - this.Height;
            Left = App.MyConfiger.SCREEN_WIDTH - Width;
        }

        private void butOK_Click(object sender, RoutedEventArgs e)
        {
            App.mainFrom.Show();
            App.mainFrom.Activate();
        }
        /// <summary>
        /// The next index into the configured image list. It starts at 1, so the first click uses
        /// the second entry.
        /// </summary>
        private int i = 1;
        private void btBackGround_Click(object sender, RoutedEventArgs e)
        {
            ChangeWallpaper();
        }

        void ChangeWallpaper()
        {
            try
            {
                log.Info("UserMessageboxPopUp form change background Start");
                log.Info("App.MyConfiger.Dictionaary.Count is " + App.MyConfiger.Dictionaary.Count);
                if (App.MyConfiger.Dictionaary != null && App.MyConfiger.Dictionaary.Count > 0)
                {
                    int count = App.MyConfiger.Dictionaary.Count;
                    // Wraps the index to the current list size: with three entries, i runs 1, 2,
                    // then 3 % 3 = 0.
                    i = i % count;
                    string path = App.MyConfiger.Dictionaary[i];
                    log.Info("i is" + i + "--path" + path);
                    // i only advances when the file exists, so a missing file keeps the cycle at
                    // that index on every click.
                    if (File.Exists(path))
                    {
                        Console.WriteLine(path);
                        i++;
                        SystemParametersInfo(0x0014, 1, path, 1);
                    }
                }
                log.Info("UserMessageboxPopUp form change background Finish");
            }
            catch (Exception ee)
            {
                log.Info(ee.Message);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancelling the close and hiding instead keeps this instance usable. The Close in
                // image1_MouseDown goes through here too.
                e.Cancel = true;
                App.userMsgBoxPopup.Visibility = Visibility.Hidden;
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
               
            }
        }

        private void btMusic_Click(object sender, RoutedEventArgs e)
        {
            // The folder under Favorites is created if missing, then opened with the shell. A plain
            // file at that path is left as it is, and nothing opens.
            string musicUrl = Environment.GetFolderPath(Environment.SpecialFolder.Favorites) + "\\Evritra\\music";
            if (System.IO.File.Exists(musicUrl))
            {
                log.Info(musicUrl + " is a file");
                return;
            }
            Console.WriteLine(musicUrl);
            if (!System.IO.Directory.Exists(musicUrl))
            {
                System.IO.Directory.CreateDirectory(musicUrl);
            }
            System.Diagnostics.Process.Start(musicUrl);//Opening file path
        }

        private void btGame_Click(object sender, RoutedEventArgs e)
        {
            // Any earlier game window is closed and replaced by a fresh instance on each click.
            App.breathGameFrom?.Close();
            App.breathGameFrom = new BreathGame();
            App.breathGameFrom.ShowForm();
        }

        private void btMovie_Click(object sender, RoutedEventArgs e)
        {
            // Works like the music button: a plain file at this path stops it; otherwise the
            // folder is created if needed and opened with the shell.
            string movieUrl = Environment.GetFolderPath(Environment.SpecialFolder.Favorites) + "\\Evritra\\Movie";
            if (System.IO.File.Exists(movieUrl))
            {
                log.Info(movieUrl + " is a file");
                return;
            }
            Console.WriteLine(movieUrl);
            if (!System.IO.Directory.Exists(movieUrl))
            {
                System.IO.Directory.CreateDirectory(movieUrl);
            }
            System.Diagnostics.Process.Start(movieUrl);//Opening file path
        }

        public void Open()
        {

            // Runs the show asynchronously on this window's dispatcher, so Open can be called from
            // another thread. The shared screen size is overwritten to 1280 by 800 before Init, so
            // the window lands at those coordinates whatever the real screen is; a 400-wide window
            // gets Left 880.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                    App.MyConfiger.SCREEN_WIDTH = 1280;
                    App.MyConfiger.SCREEN_HEIGHT = 800;
                    Init();
                    App.userMsgBoxPopup.Show();
            }));
        }
        private void image1_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            log.Info("windows load!!!");
            Init();
        }
    }
}
