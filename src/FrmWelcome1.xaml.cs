/*
 * Shows a two-page welcome window with one button image, image1, which switches between a page
 * with a "next" image and a page with a "back" image. Each switch sets both the grid background
 * and image1, and the files are chosen by App.MyConfiger.AppLanguage. isFirstPage records which
 * page is showing, and every click on image1 flips it. The constructor replaces images only for
 * Chinese; for other languages it leaves them as InitializeComponent set them. Clicking image2
 * closes the window, and pressing anywhere else on the window drags it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace laptop
{
    /// <summary>
    /// FrmWelcome1.xaml 的交互逻辑
    /// </summary>
    public partial class FrmWelcome1 : Window
    {
        /// <summary>
        /// Started in the constructor with a period of one minute and three seconds; the TimeSpan
        /// arguments are hours, minutes and seconds.
        /// </summary>
        private DispatcherTimer dTimer;
        private bool isFirstPage = true;
        public FrmWelcome1()
        {
            InitializeComponent();

            dTimer = new DispatcherTimer();
            dTimer.Interval = new System.TimeSpan(0, 1, 3);
            dTimer.Start();

            Language appLanguage = App.MyConfiger.AppLanguage;
            // Any language other than Chinese returns here, so the constructor sets no English
            // images.
            if (appLanguage != laptop.Language.Chinese)
            {
                return;
            }
            ImageBrush brush = new ImageBrush();
            Image img = new Image();
            img.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_CHN/Stratification/3.png"));
            brush.ImageSource = img.Source;
            frmGrid.Background = brush;
            image1.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_CHN/Stratification/next_1.png"));
        }

        private void image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // From the first page, a click shows page 4 with the "back" button. A language that is
            // neither Chinese nor English matches no case, so the images stay as they are, but
            // isFirstPage still becomes false.
            if (isFirstPage)
            {
                switch (App.MyConfiger.AppLanguage)
                {
                    case laptop.Language.Chinese:
                        ImageBrush brush = new ImageBrush();
                        Image img = new Image();
                        img.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_CHN/Stratification/4.png"));
                        brush.ImageSource = img.Source;
                        frmGrid.Background = brush;
                        image1.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_CHN/Stratification/back_1.png"));
                        break;
                    case laptop.Language.English:
                        ImageBrush brush2 = new ImageBrush();
                        Image img2 = new Image();
                        img2.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_Eng/Stratification/4.png"));
                        brush2.ImageSource = img2.Source;
                        frmGrid.Background = brush2;
                        image1.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_Eng/Stratification/back_1.png"));
                        break;
                }
                isFirstPage = false;
                return;
            }

            // From the second page, a click restores page 3 and the "next" button, the same images
            // the constructor sets for Chinese.
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.Chinese:
                    ImageBrush brush3 = new ImageBrush();
                    Image img3 = new Image();
                    img3.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_CHN/Stratification/3.png"));
                    brush3.ImageSource = img3.Source;
                    frmGrid.Background = brush3;
                    image1.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_CHN/Stratification/next_1.png"));
                    break;
                case laptop.Language.English:
                    ImageBrush brush4 = new ImageBrush();
                    Image img4 = new Image();
                    img4.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_Eng/Stratification/3.png"));
                    brush4.ImageSource = img4.Source;
                    frmGrid.Background = brush4;
                    image1.Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/Resources_Eng/Stratification/next_1.png"));
                    break;
            }
            isFirstPage = true;
        }

        private void image2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// MouseDown fires for any mouse button, and DragMove throws InvalidOperationException
        /// unless the left button is down. The empty catch lets a right-click or middle-click do
        /// nothing.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
