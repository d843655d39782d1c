/*
 * Shows the breath game's end dialog. The constructor picks a win or lose background by message
 * type and language, and centres the window over App.breathGameFrom. Each button reports its
 * choice through MsgClickEvent and then closes the window. A handler needs to be attached before a
 * button is clicked, since the click handlers invoke the stored delegate directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace laptop
{
    /// <summary>
    /// BreathGameMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class BreathGameMessageBox : Window
    {
        /// <summary>
        /// Backing delegate for MsgClickEvent; the add and remove accessors combine handlers into
        /// it and remove them from it.
        /// </summary>
        private MessageBoxResoultFeedBackHandler _MsgClickEvented;
        private NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        public BreathGameMessageBox()
        {
            InitializeComponent();
        }

        public event MessageBoxResoultFeedBackHandler MsgClickEvent
        {
            add
            {
                _MsgClickEvented += value;
            }
            remove
            {
                _MsgClickEvented -= value;
            }
        }
        public enum MessageBoxType
        {
            GameOver,
            Finished
        }
        public BreathGameMessageBox(MessageBoxType msgType)
        {
            // InitializeComponent runs first so that myGrid, btYes, btNo and this window's Height
            // and Width from the XAML exist before the code below reads or sets them.
            InitializeComponent();
            string bgPath = string.Empty;
            switch (msgType)
            {
                case MessageBoxType.GameOver:
                    bgPath = "lose.png";
                    break;
                case MessageBoxType.Finished:
                    bgPath = "win.png";
                    break;
                default:
                    break;
            }

            // Centres the box over the game window. With a parent Top of 100 and Height of 600 and
            // a box Height of 200, Top becomes 100 + (600 - 200) / 2 = 300; Left follows the same
            // rule with widths.
            this.Top = App.breathGameFrom.Top  + (App.breathGameFrom.Height - this.Height) / 2;
            this.Left = App.breathGameFrom.Left + (App.breathGameFrom.Width - this.Width) / 2;
            ImageBrush myBrush = new ImageBrush();
            // The language chooses the image folder. Only Chinese also swaps the button templates
            // for the btNext_CHN and btCancel_CHN resources; English keeps the XAML templates, and
            // any other value sets no background.
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.English:
                    var image = new System.Windows.Controls.Image();
                    image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_Eng/" + bgPath));
                    myBrush.ImageSource = image.Source;
                    this.myGrid.Background = myBrush;
                    break;
                case laptop.Language.Chinese:
                    var image2 = new System.Windows.Controls.Image();
                    image2.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/" + bgPath));
                    myBrush.ImageSource = image2.Source;
                    this.myGrid.Background = myBrush;
                    btYes.Template = this.Resources["btNext_CHN"] as ControlTemplate;
                    btNo.Template = this.Resources["btCancel_CHN"] as ControlTemplate;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Reports true to the subscribers before closing; btNo_Click reports false the same way.
        /// </summary>
        private void btYes_Click(object sender, RoutedEventArgs e)
        {
            _MsgClickEvented(true);
            this.Close();
        }

        private void btNo_Click(object sender, RoutedEventArgs e)
        {
            _MsgClickEvented(false);
            this.Close();
        }
    }
}
