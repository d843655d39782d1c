/*
 * Holds application-wide settings and shared state in one lazily created instance. The private
 * constructor records image paths and sizes, the primary screen size, the current desktop
 * wallpaper path and five advice messages. It also creates the Evritra and ECGLog folders before
 * listing the pictures in Evritra\Pictures. CreateInstance builds that instance once under a lock
 * and sets AppLanguage from the thread's culture, and that setter swaps the messages to Chinese
 * text when the language is Chinese. The other members are properties that other code reads and
 * writes on the shared instance, such as home page readings, the current user and recording flags.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace laptop
{
    public class Configer
    {
        /// <summary>
        /// Language stored as its integer value; AppLanguage converts it to and from the Language
        /// enum.
        /// </summary>
        private int _language;
        /// <summary>
        /// The single shared instance, created on the first CreateInstance call and guarded by
        /// lockHelper.
        /// </summary>
        private static Configer CONFIGER = null;
        private static readonly object lockHelper = new object();
         /// <summary>
         /// Win32 SystemParametersInfo, which GetSystemWallpaper uses to read the wallpaper path
         /// into the string buffer it passes.
         /// </summary>
         [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SystemParametersInfo(
        uint action, uint uParam, string vParam, uint winIni);

        private static readonly uint SPI_GETDESKWALLPAPER = 0x0073;
        /// <summary>
        /// Buffer length in characters for the wallpaper path read.
        /// </summary>
        private static uint MAX_PATH = 260;
         double _PIC_WIDTH_TIME;
        double _FORM_HEIGHT;
        double _FORM_WIDTH;
        bool _IS_SAVE_HEART_RATE;
        double _SCREEN_WIDTH;
        double _SCREEN_HEIGHT;
        string _BREATH_MG_PATH;
        string _HEART_IMG_PATH;
        string _WALLPAPER_SYSTEM;
        string _WALLPAPER_LAPTOP;
        double _PIC_HEIGHT_TIME;
        double _PIC_HEIGHT;
        double _PIC_WIDTH;
        private string _msg1;
        private string _msg2;
        private string _msg3;
        private string _msg4;
        private string _msg5;
        private string _Path;
        private double _homePageHeartRate;
        private double _homePageRelaxationLevel;
        private double _homeResprationRate;
        private string _saveEcgLogName = "";
        private string _saveFolder = "";
        private string _currentUser = "";
        private string _xmlUserSource;
        private bool isTrainingRecording;
        private bool isDetect;
        /// <summary>
        /// Index-to-path map of picture files from ListForImagePath; it is null if that listing
        /// threw.
        /// </summary>
        private Dictionary<int, string> _dictionaary;

        private Configer()
        {
            // One size, 135, sets both picture dimensions, the form height (135) and, doubled, the
            // form width (270).
            double Pic_Height_and_Width = 135;
            _HEART_IMG_PATH = "Resources\\Evritra2.png";
            _BREATH_MG_PATH = "Resources\\breath.png";
            _PIC_HEIGHT = Pic_Height_and_Width;
            _PIC_WIDTH = Pic_Height_and_Width;

            // Screen size comes from the primary screen's full bounds, read once here; afterwards
            // it changes only through the setters.
            Screen myScreen = Screen.PrimaryScreen;
            var bound = myScreen.Bounds;
            _SCREEN_HEIGHT = bound.Height;
            _SCREEN_WIDTH = bound.Width;
            _PIC_HEIGHT_TIME = 0.05;
            _PIC_WIDTH_TIME = 0.5;
            _FORM_HEIGHT = _PIC_HEIGHT;
            _FORM_WIDTH = (int)Pic_Height_and_Width * 2;
            // The wallpaper path is read through the Win32 call once, at construction time.
            _WALLPAPER_SYSTEM = GetSystemWallpaper();
            _WALLPAPER_LAPTOP = System.Windows.Forms.Application.StartupPath + "\\windows8.jpg";
            _Path = AppDomain.CurrentDomain.BaseDirectory;
            _msg1 = "You are well rested.  You are full of energy and ready to complete a day’s worth of intense activity. Getting sufficient water and  light exercising can help loosen up the body.  In the long term, maintaining a healthy lifestyle will help overcome the daily challenges of life. ";
            _msg2 = "Some of your energy may have been used by a previous activity but you are not yet fatigued. Eating some fruit and maintaining a peaceful state of mind will help increase concentration.";
            _msg3 = "Your Relaxation level is declining or you are not fully rested, but you are still able to continue working efficiently. Light snacks, such as nuts and fruits, can help replenish energy, and a few deep breaths may help to calm you down.";
            _msg4 = "You are not relaxed and have insufficient energy.This may be because you have been working in a tense environment for a long time or because you have not had good rest.  It might be hard for you to concentrate and maintain a high demanding workload. Taking some rest while for example listening to some relaxing music may help you relax. Getting some food may help, too.";
            _msg5 = "Your body is fatigued and you need to relax.  Long term tension,fatigue, and sleep deprivation will cause poor health conditions, such as decreased immunity, poor digestion, and even heart disease. Having sufficient sleep everyday is important for your health. It would also be good to go on a vacation to release the pressures of work and life.";

            // The Evritra folder sits under the user's Favorites folder. It must exist before
            // ECGLog, which is created inside it.
            _xmlUserSource = Environment.GetFolderPath(Environment.SpecialFolder.Favorites) + "\\Evritra";
            if (!System.IO.Directory.Exists(_xmlUserSource))
            {
                System.IO.Directory.CreateDirectory(_xmlUserSource);

            }
            // ECGLog is exposed read-only through SaveFolder, so this is the only place its path
            // is set.
            _saveFolder = _xmlUserSource + "\\ECGLog";
            if (!System.IO.Directory.Exists(_saveFolder))
            {
                System.IO.Directory.CreateDirectory(_saveFolder);
            }
            // Pictures come from Evritra\Pictures; a missing folder gives an empty map rather than
            // an error.
            _dictionaary = new ListForImagePath(_xmlUserSource + "\\Pictures").GetFileList();
        }
        /// <summary>
        /// Returns the shared instance and builds it on the first call. The lock ensures that
        /// concurrent first calls build only one instance and that its language is set before any
        /// caller receives it. Later calls return the same object and do not read the culture
        /// again.
        /// </summary>
        public static Configer CreateInstance()
        {
            int langValue;
            System.Globalization.CultureInfo culInfo;
            Language lang;
            Language lang2;
            lock (lockHelper)
            {
                if (CONFIGER == null)
                {
                    CONFIGER = new Configer();
                    culInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                    string ci = culInfo.ToString();
                    // Culture zh-CN maps to the numeric language value 1 and every other culture
                    // to 0. Enum.Parse of the digit string yields the Language member with that
                    // value.
                    switch (ci)
                    {
                        case "zh-CN":
                            langValue = 1;
                            lang = (Language)Enum.Parse(typeof(Language), langValue.ToString());
                            CONFIGER.AppLanguage = lang;
                            break;

                        default:
                            langValue = 0;
                            lang2 = (Language)Enum.Parse(typeof(Language), langValue.ToString());
                            CONFIGER.AppLanguage = lang2;
                            break;
                    }

                }

            }

            return CONFIGER;
        }
        public Dictionary<int, string> Dictionaary
        {
            get { return _dictionaary; }
            set { _dictionaary = value; }
        }
        public double PIC_WIDTH_TIME
        {
            get { return _PIC_WIDTH_TIME; }
            set { _PIC_WIDTH_TIME = value; }
        }

        public double PIC_HEIGHT_TIME
        {
            get { return _PIC_HEIGHT_TIME; }
            set { _PIC_HEIGHT_TIME = value; }
        }
        public double PIC_HEIGHT
        {
            get { return _PIC_HEIGHT; }
            set { _PIC_HEIGHT = value; }
        }
        public double PIC_WIDTH
        {
            get { return _PIC_WIDTH; }
            set { _PIC_WIDTH = value; }
        }

        public double FORM_HEIGHT
        {

            get { return _FORM_HEIGHT; }
            set { _FORM_HEIGHT = value;}
        }
        public double FORM_WIDTH
        {

            get { return _FORM_WIDTH; }
            set { _FORM_WIDTH = value;}
        }
        public bool IS_SAVE_HEART_RATE
        {

            get { return _IS_SAVE_HEART_RATE; }
            set { _IS_SAVE_HEART_RATE = value; }
        }
        public double SCREEN_WIDTH
        {
            get { return _SCREEN_WIDTH; }
            set { _SCREEN_WIDTH = value; }
        }
        public double SCREEN_HEIGHT
        {
            get { return _SCREEN_HEIGHT; }
              set { _SCREEN_HEIGHT = value; }
        }
        public string HEART_IMG_PATH
        {
            get { return _HEART_IMG_PATH; }
            set { _HEART_IMG_PATH = value; }
        }
        public string BREATH_MG_PATH
        {
            get { return _BREATH_MG_PATH; }
            set { _BREATH_MG_PATH = value; }
        }
        public string WALLPAPER_SYSTEM
        {
            get { return _WALLPAPER_SYSTEM; }
            set { _WALLPAPER_SYSTEM = value; }
        }
        public string WALLPAPER_LAPTOP
        {
            get { return _WALLPAPER_LAPTOP; }
            set { _WALLPAPER_LAPTOP = value; }
        }
        /// <summary>
        /// Application base directory, fixed at construction and read-only.
        /// </summary>
        public string PATH
        {
            get { return _Path; }
        }
        /// <summary>
        /// Fills a 260-character buffer of nulls through SPI_GETDESKWALLPAPER, then cuts it at the
        /// first null so only the path text before the padding is returned.
        /// </summary>
        public string GetSystemWallpaper()
        {
            string pvParam = new string('\0', (int)MAX_PATH);
            SystemParametersInfo(
                  SPI_GETDESKWALLPAPER, MAX_PATH,
                  pvParam, 0);
            pvParam = pvParam.Substring(0, pvParam.IndexOf('\0'));
            return pvParam;
        }
        public string Msg1
        {
            get { return _msg1; }
            set { _msg1 = value; }
        }
        public string Msg2
        {
            get { return _msg2; }
            set { _msg2 = value; }
        }
        public string Msg3
        {
            get { return _msg3; }
            set { _msg3 = value; }
        }
        public string Msg4
        {
            get { return _msg4; }
            set { _msg4 = value; }
        }
        public string Msg5
        {
            get { return _msg5; }
            set { _msg5 = value; }
        }
        /// <summary>
        /// Readings kept here for the home page; nothing in this class computes them.
        /// </summary>
        public double HomePageHeartRate
        {
            get { return _homePageHeartRate; }
            set { _homePageHeartRate = value; }
        }
        public double HomePageRelaxationLevel
        {
            get { return _homePageRelaxationLevel; }
            set { _homePageRelaxationLevel = value; }
        }
        public double HomePageRespirationRate
        {
            get { return _homeResprationRate; }
            set { _homeResprationRate = value; }
        }
        public string XmlUserSource
        {
            get { return _xmlUserSource; }
            set { _xmlUserSource = value; }
        }
        public string SaveEcgLogName
        {
            get { return _saveEcgLogName; }
            set { _saveEcgLogName = value; }
        }
        /// <summary>
        /// Read-only; it holds the ECGLog folder created in the constructor.
        /// </summary>
        public string SaveFolder
        {
            get { return _saveFolder; }
        }
        public string CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }
        public bool IsTrainningRecording
        {
            get { return isTrainingRecording; }
            set { isTrainingRecording = value; }
        }
        public bool IsDetect
        {
            get { return isDetect; }
            set { isDetect = value; }
        }
        /// <summary>
        /// The getter converts the stored integer back through Enum.Parse. The setter stores the
        /// value and, only when it is Chinese, overwrites the five messages with Chinese text. Any
        /// other value leaves the messages as they currently are.
        /// </summary>
        public Language AppLanguage
        {
            get
            {
                Language lang = (Language)Enum.Parse(typeof(Language), _language.ToString());
                return lang;
            }
            set
            {
                _language = (int)value;
                Language lang = (Language)Enum.Parse(typeof(Language), _language.ToString());
                if (lang.Equals(Language.Chinese))
                {
                    _msg1 = "您休息充足或睡眠质量较高，身心放松，精力充沛，可以充分满足一天紧张活动的需求。副交感神经系统活跃，有助于自身免疫力提升和身体其它机能的修复。摄取足够的水分和一些舒活筋骨的运动会有助于放松。长期来讲，保持健康的生活方式和轻松愉快的心情会使您每天都可以充分应对生活中的挑战！";
                    _msg2 = "您的放松度良好，副交感神经系统工作正常。或许之前的活动消耗了部分能量，但还没有出现疲劳。吃些水果和保持轻松平和的心态可以有助于精神更集中的工作。";
                    _msg3 = "您的放松度有一定的下降趋势。之前的休息并不充分或者当前的工作让您有些紧张，感受到一定的压力。您的工作效率还可以持续在一个比较稳定的状态。吃些零食，比如坚果或水果等等可以帮助补充能量，深呼吸若干次是非常有效的放松方法。";
                    _msg4 = "您精神比较紧张，或者体力有些下降。这可能与您工作压力大，长时间工作或者没有良好的休息有关，导致现在精神状态欠佳。小憩一下，听听轻松的音乐可以令人轻松愉悦。在情况许可的时候闭目养神更有助于让身体消除疲劳的感觉。";
                    _msg5 = "您的交感神经系统活跃，身体比较兴奋，紧张或者已经疲劳，需要好好放松一下。长期紧张疲劳和缺乏睡眠会导致亚健康状态，例如免疫力下降，消化不良，及出现心血管疾病等等。暂停手上的工作，深呼吸或者短暂的睡眠休息会有助于放松。保证充足高质量的睡眠有助于副交感神经工作，而与朋友家人一起去度假也可以释放生活工作中的压力，让身体充电，活力恢复。";
                }
            }
        }
    }
}
