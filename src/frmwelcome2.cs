/*
 * Defines a welcome window that opens before the main form and shows App.mainFrom again when it
 * closes. In Chinese mode, the constructor swaps in localized images and the checkbox text.
 * Ticking or clearing the checkbox passes "Yes" or "No" through ClientBeforeStartApp, using a new
 * ImpBeforeStartApp each time.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace laptop
{
    /// <summary>
    /// Interaction logic for FrmWelcome2.xaml
    /// </summary>
    public partial class FrmWelcome2 : Window
    {
        public FrmWelcome2()
        {
            InitializeComponent();

            if (App.MyConfiger.AppLanguage == laptop.Language.Chinese)
            {
                ImageBrush imgbr = new ImageBrush();
                Image img = new Image();
                // Pack URIs load the localized images from resources compiled into the
                // application.
                img.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/3.png"));
                imgbr.ImageSource = img.Source;
                frmGrid.Background = imgbr;
                image2.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/Stratification/begin_to_experience_1.png"));
                checkbox1.Content = "不再提示";
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close path comes through here, so the main form is shown however the welcome
            // window ends.
            try
            {
                App.mainFrom.Show();
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window held in App.frmWel2, not necessarily this instance.
            App.frmWel2.Close();
        }

        private void image2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            App.frmWel2.Close();
            // Main form is shown again after the close, on top of the Show done in Window_Closing.
            App.mainFrom.Show();
        }

        private void checkbox1_Checked(object sender, RoutedEventArgs e)
        {
            string temp = string.Empty;
            temp = "Yes";

            IBeforeStartApp beforeStartApp = new ImpBeforeStartApp();
            ClientBeforeStartApp client = new ClientBeforeStartApp(beforeStartApp);

            // Each toggle passes its value straight away, so the last state of the checkbox is the
            // one that counts.
            client.BeforeStartAppDoneStr(temp);
        }

        private void welcome2image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void frmGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is pressed; the empty catch ignores that
                // case.
                DragMove();
            }
            catch (System.Exception)
            {

            }
        }

        private void checkbox1_Unchecked(object sender, RoutedEventArgs e)
        {
            string temp = string.Empty;
            temp = "No";

            IBeforeStartApp beforeStartApp = new ImpBeforeStartApp();
            ClientBeforeStartApp client = new ClientBeforeStartApp(beforeStartApp);

            client.BeforeStartAppDoneStr(temp);
        }


    }
}
