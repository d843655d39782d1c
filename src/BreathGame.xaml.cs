/*
 * Runs a breathing-training window in which a balloon with a monkey hanging below it rises or
 * sinks according to each respiration-rate reading. ShowForm subscribes to two events on
 * App.thinkGear: poor-signal values and respiration rates. While the poor-signal value stays below
 * 128, a 30-second loading bar plays, then the balloon appears and a 30-second success countdown
 * starts. Rate readings (BreathgamePlay, then DisplayAnimation) only move the figures once the bar
 * has finished. Sustained high rates burst the balloon and very low rates drop it, and either
 * ending shows a game-over box. The shared flags isPrograssBarFinish, isLoadProressBar and
 * isGameFinish decide which of these paths may still run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using NLog;
using System.Threading;

namespace laptop
{
    /// <summary>
    /// BreathGame.xaml 的交互逻辑
    /// </summary>
    public partial class BreathGame : Window
    {
        private Logger log = NLog.LogManager.GetCurrentClassLogger();
        private const double FormWidth = 800;
        private const double FormHeiht = 500;

        /// <summary>
        /// Rate bounds for the game: readings below MinRespirationRate end the game, and every
        /// fourth reading above MaxRespirationRate bursts the balloon.
        /// </summary>
        private const double MinRespirationRate = 6;
        private const double MaxRespirationRate = 20;
        /// <summary>
        /// These are Canvas.Top limits, and a larger Top is lower on screen, so MinRange (200) is
        /// the lowest point the figures reach and MaxRange (5) is the highest.
        /// </summary>
        private const double MinRange = 200;
        private const double MaxRange = 5;

        /// <summary>
        /// Flags for SetThreadExecutionState: ES_CONTINUOUS with the other two keeps the system and
        /// display awake until a later call passes ES_CONTINUOUS alone.
        /// </summary>
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;
        private const uint ES_CONTINUOUS = 0x80000000;

        /// <summary>
        /// dTimer ticks every 3 seconds; dTimerOver fires after 30 seconds and its tick ends the
        /// round as a success.
        /// </summary>
        private DispatcherTimer dTimer;
        private DispatcherTimer dTimerOver;

        /// <summary>
        /// True while the keep-awake request is in force, so it is cleared only once, either on a
        /// poor signal or on closing.
        /// </summary>
        private bool stopScreenProtect = false;
        /// <summary>
        /// Gates DisplayAnimation: set when the loading bar completes or on replay, and cleared by
        /// a poor signal or a failure.
        /// </summary>
        private bool isPrograssBarFinish = false;
        /// <summary>
        /// Stops BeforeDisplayAnimation from restarting the loading bar while it is already
        /// running; a poor signal clears it.
        /// </summary>
        private bool isLoadProressBar = false;

        /// <summary>
        /// The first ending to set this wins: the burst, the drop and the success timer each check
        /// it before acting, and DisplayProgressBar ignores signals while it is set.
        /// </summary>
        private bool isGameFinish = false;

        private Random random;
        /// <summary>
        /// Counts readings above MaxRespirationRate since the last DisplayInit; every fourth one
        /// (4, 8, …) bursts the balloon.
        /// </summary>
        private int MaxTime = 0;

        /// <summary>
        /// Kept as a field so a poor signal or closing the window can stop the running loading bar.
        /// </summary>
        private Storyboard storyboard_progressbar = new Storyboard();


        #region MessageBox
        /// <summary>
        /// Static, so once the Chinese setup in the constructor overwrites these texts, they stay
        /// changed for every later instance too.
        /// </summary>
        public static string msgCongruation = "Congratulations!";
        public static string msgGameOver = "Game Over!";
        #endregion
        /// <summary>
        /// Field order matches the native MARGINS layout that DwmExtendFrameIntoClientArea reads
        /// through the ref argument.
        /// </summary>
        public struct MARGINS
        {
            public int cxLeftWidth;
            public int cxRightWidth;
            public int cyTopHeight;
            public int cyBottomHeight;

        }

        /// <summary>
        /// Returns an HRESULT, and a negative value means failure; ExtendAeroGlass checks for that.
        /// </summary>
        [DllImport("DwmApi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS pMarInset);

        /// <summary>
        /// Sets the calling thread's execution state from the ES_ flags above.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        /// <summary>
        /// 呼吸音量
        /// </summary>
        private bool flutterFlag = true;

        const double UpTimes = 9;
        const double DownTimes = 9;


        /// <summary>
        /// 气球头部Top
        /// </summary>
        private double top_Balloon;

        /// <summary>
        /// 猴子头部top
        /// </summary>
        private double top_Monkey;

        /// <summary>
        /// 头部移动范围
        /// </summary>
        private double move_range;

        /// <summary>
        /// Fixes the window size, creates both timers (their Tick handlers drive the round) and,
        /// for Chinese, swaps the background, guide image, label, titles and progress pictures for
        /// localized ones.
        /// </summary>
        public BreathGame()
        {
            this.InitializeComponent();
            Width = FormWidth;
            Height = FormHeiht;
            Console.WriteLine("height:" + Height + "--- width:" + Width);

            dTimer = new DispatcherTimer();
            dTimer.Tick += dTimer_Tick;
            dTimer.Interval = new TimeSpan(0, 0, 3);

            dTimerOver = new DispatcherTimer();
            dTimerOver.Tick += dTimerOver_Tick;
            dTimerOver.Interval = new TimeSpan(0, 0, 30);

            random = new Random();

            // Any other language keeps the images and texts already set in XAML and the English
            // message strings.
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.Chinese:
                    ImageBrush background = new ImageBrush();
                    Image image = new Image();
                    image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/game_background.png"));
                    background.ImageSource = image.Source;
                    myGrid.Background = background;
                    #region userguid
                    this.trainingguide1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/user_guide.png"));
                    #endregion
                    #region label
                    this.label1.Content = "气球会随着您的呼吸上下波动。";
                    msgCongruation = "顺利过关!";
                    msgGameOver = "游戏失败!";
                    #endregion
                    #region 标题

                    Title = "呼吸训练";
                    #endregion
                    #region canvas
                    // Pictures are assigned by child position: the first four children get game_1
                    // to game_4, and any further child keeps its source.
                    int count = this.PhotoCanvas.Children.Count;
                    for (int i = 0; i < count; i++)
                    {
                        var image_position = (Image)this.PhotoCanvas.Children[i];
                        switch (i + 1)
                        {
                            case 1:
                                image_position.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/game_1.png"));
                                break;
                            case 2:
                                image_position.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/game_2.png"));
                                break;
                            case 3:
                                image_position.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/game_3.png"));
                                break;
                            case 4:
                                image_position.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/game_4.png"));
                                break;
                            default:
                                break;
                        }
                    }
                    #endregion
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Display the initial state 
        /// </summary>
        public void DisplayInit()
        {
            try
            {
                // Resets both figures to their resting spots, stops both timers and restores the
                // intact balloon and monkey images, which the burst and drop endings replace.
                lock (balloon)
                {
                    monkey.Visibility = Visibility.Hidden;

                    balloon.Visibility = Visibility.Hidden;

                    dTimer.Stop();
                    dTimerOver.Stop();
                    // A new game counts its fast breaths from zero.
                    MaxTime = 0;

                    ImageSource iamgeBalloon = new System.Windows.Media.Imaging.BitmapImage(new Uri("Resources\\balloon.png", UriKind.Relative));
                    balloon.Source = iamgeBalloon;
                    ImageSource imageMonkey = new System.Windows.Media.Imaging.BitmapImage(new Uri("Resources\\monkey.png", UriKind.Relative));
                    monkey.Source = imageMonkey;
                    // DisplayAnimation measures every target from 90, so this is the balloon's
                    // neutral height; the monkey sits 50 below it, and both later move by the same
                    // offset, which keeps that gap.
                    Canvas.SetTop(balloon, 90);
                    Canvas.SetTop(monkey, 140);

                    log.Info("display initialization balloon.Top = " + Canvas.GetTop(balloon));
                    log.Info("display initialization monkey.Top = " + Canvas.GetTop(monkey));
                }
            }
            catch (Exception ex)
            {
                log.Info(ex.Message);
            }
        }

        /// <summary>
        /// Entry point for rate readings from the event source, which may fire on any thread.
        /// </summary>
        public void BreathgamePlay(object sender, BreathgmaeArgs e)
        {
            try
            {
                // force to request the UI thread to execute.
                if (this.Dispatcher.Thread != Thread.CurrentThread)
                {
                    // Invoke re-enters this same method synchronously on the UI thread, so the
                    // else branch below always runs there.
                    BreathGameStartHandler handler = new BreathGameStartHandler(BreathgamePlay);
                    // the following method callback will on the UI thread to execute.
                    this.Dispatcher.Invoke(handler, new Object[] { sender, e });
                }
                else
                {
                    // The new thread only calls DisplayAnimation, which queues its work back onto
                    // the UI thread with BeginInvoke.
                    object rate = e.Respiratoryrate;
                    lock (rate)
                    {
                        Thread t = new Thread(delegate()
                        {
                            DisplayAnimation((double)rate);
                        });
                        t.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Extends the DWM frame over the whole client area on a transparent composition
        /// background. The window handle exists only once the window's source has been created.
        /// </summary>
        private void ExtendAeroGlass(Window window)
        {
            try
            {
                IntPtr pHandle = new WindowInteropHelper(window).Handle;
                HwndSource pSource = HwndSource.FromHwnd(pHandle);
                pSource.CompositionTarget.BackgroundColor = Colors.Transparent;
                MARGINS margins = new MARGINS();
                //Aero
                margins.cxLeftWidth = -1;
                margins.cxRightWidth = -1;
                margins.cyTopHeight = -1;
                margins.cyBottomHeight = -1;
                int result = DwmExtendFrameIntoClientArea(pSource.Handle, ref margins);
                if (result < 0)
                {
                    MessageBox.Show("DwmExtendFrameIntoClientArea Failed");
                }
            }
            catch (System.DllNotFoundException)
            {
                // Without DwmApi.dll there is no glass, so the window gets a plain white
                // background.
                window.Background = Brushes.White;
            }
        }
        /// <summary>
        /// Clears the WPF background first so the extended glass frame shows through the window.
        /// </summary>
        public void SetTransparency()
        {
            this.Background = Brushes.Transparent;
            ExtendAeroGlass(this);
            Console.WriteLine("height:" + Height + "++++ width:" + Width);

        }


        /// <summary>
        /// time to refresh the ui.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void dTimer_Tick(object sender, EventArgs e)
        {

            // Each 3-second tick only takes and releases the window's lock; the game state changes
            // in the other handlers.
            lock (this)
            {
            }
        }
        /// <summary>
        /// Display the balloon inflates or falls
        /// </summary>
        /// <param name="theResprationRate"></param>
        public void DisplayAnimation(double theResprationRate)
        {


            // the following method callback will on the UI thread to execute.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, (Action)(() =>
            {
                // Readings are dropped until the loading bar has completed or a replay has
                // started, and after any failure.
                if (isPrograssBarFinish)
                {
                    // The current Top values become the animation start points and stay in the
                    // fields for displayAnimation_completed.
                    top_Balloon = Canvas.GetTop(balloon);
                    top_Monkey = Canvas.GetTop(monkey);
                    log.Info("DisplayAnimation.top_Balloon = " + top_Balloon + "DisplayAnimation.top_Monkey  =" + top_Monkey);

                    double rRate = theResprationRate;

                    balloon.Visibility = Visibility.Visible;
                    monkey.Visibility = Visibility.Visible;

                    log.Info("rRate <= MaxRespirationRate && rRate >= MinRespirationRate");
                    DoubleAnimation displayAnimation;
                    const double THE_MIDDLE_RATE = 13;
                    double range = 0;
                    // Distance from the middle rate 13 scaled by 9 pixels per breath, e.g. rate 17
                    // gives (17−13)×9 = 36 and rate 9 gives 36 as well.
                    if (rRate > THE_MIDDLE_RATE)
                    {
                        range = (rRate - THE_MIDDLE_RATE) * 9;
                    }
                    else
                    {
                        range = (THE_MIDDLE_RATE - rRate) * 9;
                    }
                    // Faster than 13 lifts the figures; 13 or slower lowers them.
                    if (rRate > THE_MIDDLE_RATE)
                    {
                        // Target Top for the balloon, e.g. rate 17 → 90−36 = 54; rate 25 → 90−108
                        // = −18, clamped to MaxRange 5.
                        double balloonCurTopPosition = 90 - range;
                        if (balloonCurTopPosition < MaxRange)
                        {
                            balloonCurTopPosition = MaxRange;
                        }
                        log.Info("DisplayAnimation balloon:" + (balloonCurTopPosition - top_Balloon));
                        // Shared with displayAnimation_completed, which commits top + move_range
                        // once the animation ends; from Top 90 at rate 17 this is −36.
                        move_range = balloonCurTopPosition - top_Balloon;
                        Storyboard storyboard = new Storyboard();
                        displayAnimation = new DoubleAnimation(
                            top_Balloon, top_Balloon + move_range, new Duration(TimeSpan.FromMilliseconds(2000)));
                        // FillBehavior.Stop releases the animated value when the animation ends,
                        // so the Completed handler must set Canvas.Top itself or the figures would
                        // snap back.
                        displayAnimation.Completed += displayAnimation_completed;
                        displayAnimation.FillBehavior = FillBehavior.Stop;
                        Storyboard.SetTarget(displayAnimation, balloon);
                        Storyboard.SetTargetProperty(displayAnimation, new PropertyPath("(Canvas.Top)"));
                        storyboard.Children.Add(displayAnimation);

                        // Only the first storyboard is stored under each key; later calls run
                        // their own storyboard without replacing it.
                        if (!this.Resources.Contains("rectAnimation"))
                        {
                            this.Resources.Add("rectAnimation", storyboard);
                        }

                        // The monkey moves by the balloon's offset rather than to its own target,
                        // keeping it the same distance below the balloon.
                        displayAnimation = new DoubleAnimation(
                            top_Monkey, top_Monkey + move_range, new Duration(TimeSpan.FromMilliseconds(2000)));
                        displayAnimation.FillBehavior = FillBehavior.Stop;
                        log.Info("DisplayAnimation monkey:" + move_range);
                        Storyboard.SetTarget(displayAnimation, monkey);

                        Storyboard.SetTargetProperty(displayAnimation, new PropertyPath("(Canvas.Top)"));
                        storyboard.Children.Add(displayAnimation);

                        if (!this.Resources.Contains("monkeyAnimation"))
                        {
                            this.Resources.Add("monkeyAnimation", storyboard);
                        }
                        // Rate 21 counts once; on the fourth such reading MaxTime is 4, 4 % 4 ==
                        // 0, and storyboard_Completed runs after this 2-second move to burst the
                        // balloon.
                        if (rRate > MaxRespirationRate)
                        {
                            MaxTime++;
                            if (MaxTime % 4 == 0)
                            {
                                storyboard.Completed += storyboard_Completed;
                            }
                        }
                        storyboard.Begin();
                    }
                    else
                    {
                        // Target Top below the neutral height, e.g. rate 9 → 90+36 = 126; rate 0 →
                        // 90+117 = 207, clamped to MinRange 200.
                        double MonkeyCurTopPosition = 90 + range;

                        if (MonkeyCurTopPosition > MinRange)
                        {
                            MonkeyCurTopPosition = MinRange;
                        }
                        Storyboard storyboard = new Storyboard();
                        // The target is for the balloon; the monkey again follows with the same
                        // offset.
                        move_range = MonkeyCurTopPosition - top_Balloon;
                        displayAnimation = new DoubleAnimation(
                            top_Balloon, top_Balloon + move_range, new Duration(TimeSpan.FromMilliseconds(2000)));
                        displayAnimation.FillBehavior = FillBehavior.Stop;
                        displayAnimation.Completed += displayAnimation_completed;
                        Storyboard.SetTarget(displayAnimation, balloon);
                        Storyboard.SetTargetProperty(displayAnimation, new PropertyPath("(Canvas.Top)"));
                        storyboard.Children.Add(displayAnimation);

                        if (!this.Resources.Contains("rectAnimation"))
                        {
                            this.Resources.Add("rectAnimation", storyboard);
                        }

                        displayAnimation = new DoubleAnimation(
                            top_Monkey, top_Monkey + move_range, new Duration(TimeSpan.FromMilliseconds(2000)));
                        displayAnimation.FillBehavior = FillBehavior.Stop;
                        Storyboard.SetTarget(displayAnimation, monkey);

                        Storyboard.SetTargetProperty(displayAnimation, new PropertyPath("(Canvas.Top)"));
                        storyboard.Children.Add(displayAnimation);

                        if (!this.Resources.Contains("monkeyAnimation"))
                        {
                            this.Resources.Add("monkeyAnimation", storyboard);
                        }

                        // A single reading below 6, e.g. rate 3 (target 180), ends the game
                        // through storyboar2_Completed once this move finishes.
                        if (rRate < MinRespirationRate)
                        {
                            storyboard.Completed += storyboar2_Completed;
                        }
                        storyboard.Begin();
                    }

                    // Shows the reading, the current count of fast breaths and the limit 20, in
                    // that order of format arguments.
                    textBox2.Text = String.Format("Max rate is {2} ,Respration Rate is {0},count is {1}", theResprationRate, MaxTime, MaxRespirationRate);
                }
            }));
        }
        /// <summary>
        /// Display the form 
        /// </summary>
        public void ShowForm()
        {
            // Resets the figures, subscribes to both reading events and then blocks in ShowDialog
            // until the window closes.
            try
            {
                DisplayInit();
                App.thinkGear.BreathGameEvent += new BreathGameStartHandler(BreathgamePlay);
                App.thinkGear.PoorSignalEvent += new PoorSignalHandler(DisplayProgressBar);
                ShowDialog();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// execute the code when windows is closing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Removal with a new delegate works because delegates compare equal on the same target
            // and method, so it removes what ShowForm added.
            App.thinkGear.BreathGameEvent -= new BreathGameStartHandler(BreathgamePlay);
            App.thinkGear.PoorSignalEvent -= new PoorSignalHandler(DisplayProgressBar);
            // A closed game must not finish later, and the keep-awake request ends with it.
            storyboard_progressbar.Stop();
            dTimer.Stop();
            dTimerOver.Stop();
            if (stopScreenProtect)
            {
                stopScreenProtect = false;
                SetThreadExecutionState(ES_CONTINUOUS);
            }
        }

        /// <summary>
        /// The balloon bursts and the monkey falls, then the game is over
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void storyboard_Completed(object sender, EventArgs e)
        {
            // Burst ending: shows the burst balloon, lets the monkey fall to the bottom and then
            // hands over to the game-over handler.
            if (!this.isGameFinish)
            {
                this.isGameFinish = true;
                ImageSource imageMonkey = new System.Windows.Media.Imaging.BitmapImage(new Uri("Resources\\ballboon1.png", UriKind.Relative));
                balloon.Source = imageMonkey;

                this.isPrograssBarFinish = false;

                Storyboard storyboard = new Storyboard();

                // The fall starts from the monkey's current Top and ends at MinRange 200 over 2
                // seconds.
                var range = Canvas.GetTop(monkey);
                var displayAnimation = new DoubleAnimation(
                    range, MinRange, new Duration(TimeSpan.FromMilliseconds(2000)));
                displayAnimation.FillBehavior = FillBehavior.Stop;

                Storyboard.SetTarget(displayAnimation, monkey);
                Storyboard.SetTargetProperty(displayAnimation, new PropertyPath("(Canvas.Top)"));
                storyboard.Children.Add(displayAnimation);

                //监控气球到达最底端则游戏结束结束
                this.isPrograssBarFinish = false;
                // When the fall ends, crasahStoryboard_Completed resets the scene and shows the
                // game-over box.
                storyboard.Completed += crasahStoryboard_Completed;

                storyboard.Begin();
                // Stopping dTimerOver here keeps the 30-second success ending from firing after a
                // loss.
                dTimer.Stop();
                dTimerOver.Stop();
            }
        }

        /// <summary>
        /// Start displaying formscreen loading progress bar animation
        /// </summary>
        private void BeforeDisplayAnimation()
        {
            // Starts the 30-second loading bar only if it is not already running, and hides the
            // guide while it plays.
            if (!isLoadProressBar)
            {
                DisplayInit();

                this.isLoadProressBar = true;

                // The bar's ScaleX grows from 0 to 56.4 while the small monkey slides from X 0 to
                // 564, both over the same 30 seconds.
                double from = 0.0;
                double to = 56.4;
                var duration = new Duration(TimeSpan.FromSeconds(30));

                DoubleAnimation animation = new DoubleAnimation(from, to, duration);

                Storyboard.SetTarget(animation, process);
                Storyboard.SetTargetProperty(animation, new PropertyPath("RenderTransform.(ScaleTransform.ScaleX)"));

                storyboard_progressbar.Children.Add(animation);
                if (!this.Resources.Contains("ProgressBarAnimation"))
                {
                    this.Resources.Add("ProgressBarAnimation", storyboard_progressbar);
                }

                from = 0.0;
                to = 564.0;
                DoubleAnimation animation_1 = new DoubleAnimation(from, to, duration);
                Storyboard.SetTarget(animation_1, process_monkey);
                Storyboard.SetTargetProperty(animation_1, new PropertyPath("RenderTransform.(TranslateTransform.X)"));
                storyboard_progressbar.Children.Add(animation_1);

                if (!this.Resources.Contains("ProgressBarMonkeyAnimation"))
                {
                    this.Resources.Add("ProgressBarMonkeyAnimation", storyboard_progressbar);
                }
                // The Completed handler is attached again on each start because a poor signal
                // detaches it.
                storyboard_progressbar.Completed += storyboard_progressbar_Completed;
                storyboard_progressbar.Begin();
                trainingguide1.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Loading done: shows the figures, hides the progress views, starts both timers and lets
        /// DisplayAnimation act.
        /// </summary>
        private void storyboard_progressbar_Completed(object sender, EventArgs e)
        {
            this.monkey.Visibility = Visibility.Visible;

            this.balloon.Visibility = Visibility.Visible;
            this.canvas_progress.Visibility = Visibility.Hidden;

            this.PhotoCanvas.Visibility = Visibility.Hidden;

            dTimerOver.Start();
            dTimer.Start();
            this.isPrograssBarFinish = true;
        }

        /// <summary>
        /// display the PrograssBar forms the second 30s according to the  whether wear correctly
        /// </summary>
        /// <param name="thePoorSingal"></param>
        public void DisplayProgressBar(double thePoorSingal)
        {

            // Runs on the UI thread because poor-signal values arrive from the event source's
            // thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                if (!isGameFinish)
                {
                    // Below 128 starts or keeps the loading bar and keeps the machine awake; 128
                    // or more aborts the round back to the guide screen.
                    if (thePoorSingal < 128)
                    {
                        BeforeDisplayAnimation();
                        if (trainingguide1.Visibility == Visibility.Visible)
                        {
                            trainingguide1.Visibility = Visibility.Hidden;
                        }
                        // Repeated on every good reading; stopScreenProtect records that the
                        // request is active so the abort and close paths clear it.
                        SetThreadExecutionState(ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED | ES_CONTINUOUS);
                        stopScreenProtect = true;
                    }
                    else if (thePoorSingal >= 128)
                    {

                        // Clearing both flags means readings stop moving the balloon and the next
                        // good signal restarts the bar from zero.
                        isPrograssBarFinish = false;
                        isLoadProressBar = false;
                        // Detached before Stop so that a stopped bar can never start the timers.
                        storyboard_progressbar.Completed -= storyboard_progressbar_Completed;
                        storyboard_progressbar.Stop();

                        dTimerOver.Stop();

                        // The guide screen is restored only once per abort, not on every poor
                        // reading.
                        if (trainingguide1.Visibility == Visibility.Hidden)
                        {
                            trainingguide1.Visibility = Visibility.Visible;

                            balloon.Visibility = Visibility.Hidden;
                            monkey.Visibility = Visibility.Hidden;

                            canvas_progress.Visibility = Visibility.Visible;
                            PhotoCanvas.Visibility = Visibility.Visible;
                        }
                        if (stopScreenProtect)
                        {
                            stopScreenProtect = false;
                            SetThreadExecutionState(ES_CONTINUOUS);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// End of breathing training, displays the finished message box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void dTimerOver_Tick(object sender, EventArgs e)
        {
            // Success ending after 30 seconds of play: hides the figures, stops the timers and, if
            // no failure came first, shows the Finished box.
            try
            {
                balloon.Visibility = Visibility.Hidden;
                monkey.Visibility = Visibility.Hidden;
                dTimer.Stop();
                dTimerOver.Stop();
                if (!this.isGameFinish)
                {
                    this.isGameFinish = true;
                    // The box reports the player's choice through ResoultFeedBack.
                    BreathGameMessageBox msg = new BreathGameMessageBox(BreathGameMessageBox.MessageBoxType.Finished);
                    msg.MsgClickEvent += new MessageBoxResoultFeedBackHandler(ResoultFeedBack);
                    msg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                log.Info("exception:" + ex.Message);
            }
        }

        /// <summary>
        /// mouse down to move the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove lets the player drag the borderless window; its exception, for example
                // when the left button is not down, is only logged.
                this.DragMove();
            }
            catch (Exception ex)
            {
                log.Info(ex.Message);
            }
        }
        /// <summary>
        /// Minimizes the window when this image is clicked.
        /// </summary>
        private void image3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }
        /// <summary>
        /// close the breath window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image4_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clears the App's reference so a new window can be created next time.
            this.Close();
            App.breathGameFrom = null;

        }
        /// <summary>
        /// Failed to balloon and strut storyboard complete event process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void crasahStoryboard_Completed(object sender, EventArgs e)
        {
            // Shared end of both failure animations: stops the timers, resets the figures and
            // shows the GameOver box.
            try
            {
                dTimer.Stop();
                dTimerOver.Stop();

                DisplayInit();
                BreathGameMessageBox msg = new BreathGameMessageBox(BreathGameMessageBox.MessageBoxType.GameOver);
                msg.MsgClickEvent += new MessageBoxResoultFeedBackHandler(ResoultFeedBack);
                msg.ShowDialog();
            }
            catch (Exception ex)
            {
                log.Info("ex:" + ex.Message);
            }
        }

        private void CanvasWithPhoto_IndexChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Logs the photo canvas index on every change.
            var canvas = (CanvasWithPhoto)sender;
            log.Info(canvas.Index);
        }
        /// <summary>
        /// The balloon inflation or descent animation completed event processing function 
        /// to balloon status and the upper monkey state in the right position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void displayAnimation_completed(object sender, EventArgs e)
        {
            // Commits the end position after a move animation, because FillBehavior.Stop would
            // otherwise let the figures return to their start values.
            try
            {
                Canvas.SetTop(balloon, top_Balloon + move_range);
                Canvas.SetTop(monkey, top_Monkey + move_range);
                log.Debug("ballon:" + top_Balloon + "," + move_range);
                log.Debug("monkey:" + top_Monkey + "," + move_range);
            }
            catch (Exception ex)
            {
                log.Info("ex:" + ex.Message);
            }
        }
        /// <summary>
        /// Failed to strut and hawkers hide storyboard complete event process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void storyboar2_Completed(object sender, EventArgs e)
        {
            // Drop ending: swaps the monkey image, lifts the balloon to the top and then hands
            // over to the game-over handler.
            if (!this.isGameFinish)
            {
                this.isGameFinish = true;
                ImageSource imageMonkey = new System.Windows.Media.Imaging.BitmapImage(new Uri("Resources\\shuihua.png", UriKind.Relative));
                monkey.Source = imageMonkey;

                this.isPrograssBarFinish = false;

                Storyboard storyboard = new Storyboard();

                // The balloon rises from its current Top to MaxRange 5 over 2 seconds.
                var range = Canvas.GetTop(balloon);
                var displayAnimation = new DoubleAnimation(
                    range, MaxRange, new Duration(TimeSpan.FromMilliseconds(2000)));
                displayAnimation.FillBehavior = FillBehavior.Stop;
                Storyboard.SetTarget(displayAnimation, balloon);
                Storyboard.SetTargetProperty(displayAnimation, new PropertyPath("(Canvas.Top)"));
                storyboard.Children.Add(displayAnimation);

                storyboard.Completed += crasahStoryboard_Completed;

                storyboard.Begin();
                dTimer.Stop();
                dTimerOver.Stop();

            }
        }

        /// <summary>
        /// Test trigger for a fast breath, sent through App.breathGameFrom.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Random.Next with equal bounds returns that bound, so rr is always 21, which is above
            // 20 and counts toward the burst.
            double rr = random.Next(21, 21);
            log.Info("visual resprationRate:" + rr);
            DisplayBreathHandler theDeleagte = new DisplayBreathHandler(App.breathGameFrom.DisplayAnimation);
            // BeginInvoke runs DisplayAnimation on a pool thread and EndInvoke waits for it;
            // DisplayAnimation only queues its work, so this returns at once.
            IAsyncResult result = theDeleagte.BeginInvoke(rr, null, theDeleagte);
            theDeleagte.EndInvoke(result);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // Always 3, which is below 6, so this triggers the drop ending.
            double rr = random.Next(3, 3);
            log.Info("visual resprationRate:" + rr);
            DisplayBreathHandler theDeleagte = new DisplayBreathHandler(App.breathGameFrom.DisplayAnimation);
            IAsyncResult result = theDeleagte.BeginInvoke(rr, null, theDeleagte);
            theDeleagte.EndInvoke(result);
        }

        /// <summary>
        /// True replays without the loading bar; false closes the window and clears the App
        /// reference.
        /// </summary>
        public void ResoultFeedBack(bool resoult)
        {
            if (resoult)
            {
                // Replay skips the loading bar: readings drive the balloon again at once, and the
                // 30-second success countdown starts afresh.
                this.isPrograssBarFinish = true;
                this.trainingguide1.Visibility = Visibility.Hidden;
                isGameFinish = false;
                DisplayInit();
                dTimerOver.Start();
            }
            else
            {
                // Closing runs Window_Closing, which detaches the events and clears the keep-awake
                // request.
                this.Close();
                App.breathGameFrom = null;
            }
        }
    }
}
