/*
 * Shows a training guide window with a Chinese background when the app language is Chinese. It
 * closes itself when App.thinkGear raises PoorSignalEvent with a value of 200. The constructor
 * subscribes CloseForm and the Closed handler removes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace laptop
{
    /// <summary>
    /// Interaction logic for GuideTrain.xaml
    /// </summary>
    public partial class GuideTrain : Window
    {
        public GuideTrain()
        {
            InitializeComponent();
            if (App.MyConfiger.AppLanguage == laptop.Language.Chinese)
            {
                ImageBrush imgbrush = new ImageBrush();
                Image image = new Image();
                image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/training_background.png"));
                imgbrush.ImageSource = image.Source;
                myGrid.Background = imgbrush;
            }
            // This subscription holds a reference from App.thinkGear to this window until
            // Window_Closed removes it.
            App.thinkGear.PoorSignalEvent += new PoorSignalHandler(CloseForm);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // A new delegate for the same method and instance counts as equal, so this removes the
            // one added in the constructor.
            App.thinkGear.PoorSignalEvent -= new PoorSignalHandler(CloseForm);
        }
        private void trainingGuideImage1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void Image_MouseUp_1(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        public void CloseForm(double thePoorSingal)
        {
            // BeginInvoke queues the check on the window's dispatcher, because Close must run on
            // the thread that owns the window.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            (Action)(() =>
            {
                // Only a value of exactly 200 closes the window; any other value is ignored.
                if (thePoorSingal == 200)
                {
                    this.Close();
                }
            }));
        }
    }
}
