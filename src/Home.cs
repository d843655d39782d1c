/*
 * Defines the main home window. It extends the glass frame over the whole client area and shows a
 * one-second timer's view of sensor data. HeartBeatDisplay fills the shared App.AverageHeartRate
 * ring buffer, and MsgSend stores a relaxation level in App.MyConfiger. On each tick, dTimer_Tick
 * reads both: it shows the average heart rate and turns the level into one to five lit stars and a
 * message. The Closing handler unhooks the tick and cancels the close, so the window stays alive
 * and stops updating until OpenForm hooks the tick again. Other click handlers replace and open
 * child windows held in static App fields.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Threading;
using System.ComponentModel;

using NLog;

namespace laptop
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : Window
    {
        #region "====== variables ======"
        const double FormWidth = 800; //初始窗玻璃窗口的大小
        const double FormHeiht = 500; //初始窗玻璃窗口的大小
        private DispatcherTimer dTimer;
        private int heartRateIndex = 0;

        //定义获取句柄的变量
        public IntPtr Handle;

        #region "====== 玻璃窗口 ======"

        /// <summary>
        /// Sequential layout keeps the four ints in the order the native DWM call expects to read
        /// them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MARGINS
        {
            public int cxLeftWidth;      // width of left border that retains its size
            public int cxRightWidth;     // width of right border that retains its size
            public int cyTopHeight;       // height of top border that retains its size
            public int cyBottomHeight;    // height of bottom border that retains its size
        };

        [DllImport("DwmApi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(
            IntPtr hwnd,
            ref MARGINS pMarInset);
        #endregion "====== 玻璃窗口 ======"

        #endregion "====== variables ======"

        #region "====== HOME New UI ======"

        /// <summary>
        /// Errors other than a missing DwmApi.dll propagate to the caller.
        /// </summary>
        private void ExtendAeroGlass(Window window)//为该窗口进行扩展Aero玻璃窗口效果 
        {
            try
            {
                IntPtr hwnd = new WindowInteropHelper(window).Handle; //获取该窗口的句柄值 
                // The composition background must be transparent, or the glass drawn by DWM would
                // be covered by the window's own background.
                HwndSource hwndSource = HwndSource.FromHwnd(hwnd); //把句柄转换为HwndSource类型 
                hwndSource.CompositionTarget.BackgroundColor = Colors.Transparent; //设置该窗口的合成背景颜色为透明色值 
                Home.MARGINS margins = new MARGINS(); //定义MARGINS结构变量，这里设置边框大小。 
                // A negative value on every side extends the frame across the whole client area
                // instead of by fixed widths.
                margins.cxLeftWidth = -1;
                margins.cxRightWidth = -1;
                margins.cyTopHeight = -1;
                margins.cyBottomHeight = -1;
                int ret = DwmExtendFrameIntoClientArea(hwndSource.Handle, ref margins); //如果该值是负数， 则为扩展Aero效果。 
                // The call returns an HRESULT, where a negative value means failure.
                if (ret < 0)
                {
                    MessageBox.Show("DwmExtendFrameIntoClientArea Failed"); //提示窗口扩展Aero玻璃窗口效果不成功 
                }
            }
            catch (DllNotFoundException) //如果不是Vista或win7系统 
            {
                // DwmApi.dll exists only from Vista on. On older systems this window gets a plain
                // white background instead.
                window.Background = System.Windows.Media.Brushes.White; //该窗口的背景设为白色 
            }
        }

        /// <summary>
        /// The window background is cleared first, so that the glass from ExtendAeroGlass shows
        /// through it.
        /// </summary>
        public void SetTransparency()
        {
            //把窗口背景色设为透明 
            this.Background = System.Windows.Media.Brushes.Transparent;
            ExtendAeroGlass(this);//进行扩展Aero玻璃窗口效果 
        }

        private void btHistory_Click(object sender, RoutedEventArgs e)
        {
            App.heratyHistoryForm = new HeratyHistory();
            App.heratyHistoryForm.Show();
        }

        private void btTest_Click(object sender, RoutedEventArgs e)
        {
            // Both home values are zeroed before a new test, so dTimer_Tick stops showing the
            // previous result until a new level arrives.
            App.MyConfiger.HomePageRelaxationLevel = 0;
            App.MyConfiger.HomePageRespirationRate = 0;
            // Any earlier EKG window is closed, so App.ekgFrom only ever points at the one open
            // test.
            App.ekgFrom?.Close();
            App.ekgFrom = new EKG();
            App.ekgFrom.Show();
        }

        /// <summary>
        /// The sensor's relaxation level, raised on the ThinkReceive thread: the timer turns it
        /// into stars and a message, and the relax suggestions open through Open.
        /// </summary>
        public void MsgSend(object sender, MessageBoxArgs e)
        {
            // The value is only stored here; the stars and text change on the next timer tick,
            // within about a second.
            App.MyConfiger.HomePageRelaxationLevel = e.EngeryLeavel;
            App.userMsgBoxPopup.Open();
        }

        /// <summary>
        /// Stores each heart rate from the sensor in the next slot of App.AverageHeartRate,
        /// wrapping, for the timer to average.
        /// </summary>
        public void HeartBeatDisplay(object sender, DisplayHeartBeatArgs e)
        {
            App.AverageHeartRate[heartRateIndex] = e.HeartRate;
            // The index wraps, so with a length of 8 the write after slot 7 goes to slot 0 and
            // overwrites the oldest reading.
            heartRateIndex = (heartRateIndex + 1) % App.AverageHeartRateLength;
        }

        /// <summary>
        /// Runs on the UI thread every second while the handler is attached, reading values that
        /// the sensor callbacks write.
        /// </summary>
        public void dTimer_Tick(object sender, EventArgs e)
        {
            double totalHeart = 0;
            int zeroCount = 0;

            foreach (double heart in App.AverageHeartRate)
            {
                double heartValue = (double)heart;
                // A zero slot means that slot has not received a reading yet.
                if (heartValue == 0)
                {
                    zeroCount++;
                }
                totalHeart = totalHeart + heartValue;
            }

            // The heart rate text is only updated once every slot holds a nonzero reading, so the
            // last shown value stays until then.
            if (zeroCount <= 0)
            {
                this.txtHeartRate.Text = ((int)(totalHeart / 8)).ToString();
            }

            string testResult = "";
            // A level of zero or below leaves the stars as they are and clears the message,
            // because testResult stays empty.
            if (App.MyConfiger.HomePageRelaxationLevel > 0)
            {
                BitmapImage starCyan = new BitmapImage(new System.Uri("Resources\\home_star_shine.png", System.UriKind.Relative));
                BitmapImage starGrey = new BitmapImage(new System.Uri("Resources\\home_star_grey.png", System.UriKind.Relative));

                // The bands are checked from the top down: 90 gives five stars and Msg1, 85 gives
                // four and Msg2, 65 gives three, 45 gives two, and 10 gives one.
                if (App.MyConfiger.HomePageRelaxationLevel > 85)
                {
                    testResult = App.MyConfiger.Msg1;
                    this.image5.Source = starCyan;
                    this.image4.Source = starCyan;
                    this.image3.Source = starCyan;
                    this.image2.Source = starCyan;
                    this.image1.Source = starCyan;
                }
                else if (App.MyConfiger.HomePageRelaxationLevel >= 70 && App.MyConfiger.HomePageRelaxationLevel <= 85)
                {
                    this.image5.Source = starGrey;
                    this.image4.Source = starCyan;
                    this.image3.Source = starCyan;
                    this.image2.Source = starCyan;
                    this.image1.Source = starCyan;
                    testResult = App.MyConfiger.Msg2;
                }
                else if (App.MyConfiger.HomePageRelaxationLevel >= 60 && App.MyConfiger.HomePageRelaxationLevel < 70)
                {
                    this.image5.Source = starGrey;
                    this.image4.Source = starGrey;
                    this.image3.Source = starCyan;
                    this.image2.Source = starCyan;
                    this.image1.Source = starCyan;
                    testResult = App.MyConfiger.Msg3;
                }
                else if (App.MyConfiger.HomePageRelaxationLevel >= 30 && App.MyConfiger.HomePageRelaxationLevel < 60)
                {
                    this.image5.Source = starGrey;
                    this.image4.Source = starGrey;
                    this.image3.Source = starGrey;
                    this.image2.Source = starCyan;
                    this.image1.Source = starCyan;
                    testResult = App.MyConfiger.Msg4;
                }
                else if (App.MyConfiger.HomePageRelaxationLevel < 30)
                {
                    this.image5.Source = starGrey;
                    this.image4.Source = starGrey;
                    this.image3.Source = starGrey;
                    this.image2.Source = starGrey;
                    this.image1.Source = starCyan;
                    testResult = App.MyConfiger.Msg5;
                }
            }
            this.txtMsg.Text = testResult;
        }

        private void bthis_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Removing a new delegate for the same method and target detaches the existing
                // subscription, because delegates compare by method and target.
                dTimer.Tick -= new EventHandler(dTimer_Tick);
                // Cancelling keeps the window object alive for OpenForm to show again; only the
                // tick subscription is removed.
                e.Cancel = true;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        public void OpenForm()
        {
            // Removing the handler before adding it keeps exactly one subscription, even when the
            // handler is already attached, so the tick never runs twice.
            dTimer.Tick -= new EventHandler(dTimer_Tick);
            dTimer.Tick += new EventHandler(dTimer_Tick);
            this.Show();
            this.Activate();
        }

        /// <summary>
        /// Close is cancelled by bthis_Closing, so only the kill ends anything. It kills the first
        /// process whose name is this assembly's name, skipping names that contain the vshost
        /// string given here.
        /// </summary>
        private void image6_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();

            string str = Assembly.GetExecutingAssembly().GetName().Name;
            Process[] ps = Process.GetProcesses();
            // The loop stops at the first matching process.
            foreach (Process p1 in ps)
            {
                Console.WriteLine(p1.ProcessName);

                if (p1.ProcessName.ToString().Equals(str) && !p1.ProcessName.ToString().Contains("Evritra Cardio Check. vshost"))
                {
                    p1.Kill();
                    break;
                }
            }
        }

        private void image7_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// About hides itself when closed, so the one instance can be shown again.
        /// </summary>
        private void image8_MouseDown(object sender, MouseButtonEventArgs e)
        {
            App.frmAbout.Show();
        }

        private void Image_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            App.userForm?.Close();
            App.userForm = new User();
            // ShowDialog blocks here until the user window closes.
            App.userForm.ShowDialog();
        }

        private void Image_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            App.MyConfiger.HomePageRelaxationLevel = 0;
            App.MyConfiger.HomePageRespirationRate = 0;
            App.ekgFrom?.Close();
            App.ekgFrom = new EKG();
            // Same reset as btTest_Click, but the EKG window opens modally.
            App.ekgFrom.ShowDialog();
        }

        private void Image_MouseLeftButtonDown_3(object sender, MouseButtonEventArgs e)
        {
            // Any earlier breath game window is closed before a new one replaces it.
            App.breathGameFrom?.Close();
            App.breathGameFrom = new BreathGame();
            App.breathGameFrom.ShowForm();
        }

        private void myGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not held down; the empty catch ignores
                // that case.
                DragMove();
            }
            catch (System.Exception)
            {

            }
        }


        #endregion "====== HOME New UI ======"


        public Home()
        {
            InitializeComponent();

            // The timer starts in the constructor, so updates begin as soon as the window is
            // created, before it is shown.
            dTimer = new DispatcherTimer();
            dTimer.Tick += new EventHandler(dTimer_Tick);
            dTimer.Interval = new TimeSpan(0,0,1);
            dTimer.Start();

            // In Chinese mode the grid background is replaced with a localized image from the
            // application's resources.
            if (App.MyConfiger.AppLanguage == laptop.Language.Chinese)
            {
                ImageBrush imgbr = new ImageBrush();
                Image img = new Image();
                img.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/homebackground.png"));
                imgbr.ImageSource = img.Source;
                myGrid.Background = imgbr;
            }

        }
    }
}
