/*
 * Shows a guide window that swaps its background and back-button images when the language is
 * Chinese and lets the user drag it. It offers two exits: a plain close, or a return to the
 * welcome window placed where this window was. It uses the window instances held in App.frmWel1
 * and App.frmAboutGuide rather than creating new ones.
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
    /// AboutGuide.xaml 的交互逻辑
    /// </summary>
    public partial class AboutGuide : Window
    {
        public AboutGuide()
        {
            InitializeComponent();
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.Chinese:
                    ImageBrush imtit = new ImageBrush();
                    Image imti = new Image();
                    imti.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/Stratification/4.png"));
                    imtit.ImageSource = imti.Source;
                    this.frmGrid.Background = imtit;
                    this.aboutback.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/Stratification/back_1.png"));
                    break;

                default:
                    break;

            }
        }

        private void frmGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        { 
            try
            {
                // DragMove errors, such as when the button is already released, are ignored.
                this.DragMove();
            }
            catch (System.Exception)
            {
            }
        }

        private void Image_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Image_MouseDown_2(object sender, MouseButtonEventArgs e)
        {
            // Copying Left and Top before closing puts the welcome window where the guide was on
            // screen.
            App.frmWel1.Left = App.frmAboutGuide.Left;
            App.frmWel1.Top = App.frmAboutGuide.Top;
            App.frmAboutGuide.Close();
            App.frmWel1.Show();
        }
    }
}
