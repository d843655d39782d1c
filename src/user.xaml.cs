/*
 * Shows a window with three fixed user slots, filled in order from the User elements of the shared
 * XML user data, each showing a name, a picture and a delete button, or a placeholder image when
 * the slot's name is empty. Init reads App.XmlDataSource and sets each slot's controls. A delete
 * button asks for confirmation and calls DeleteUser, which blanks that user's fields in the file
 * at destPath, removes a matching template file and calls Init again. A placeholder click runs
 * CheckData, which renumbers the ID elements and counts the named users; it opens UserCreate only
 * while fewer than three are named. The constructor also swaps in Chinese texts and a background
 * image when the app language is Chinese.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.Xml;
using System.IO;
using System.Windows.Input;
using NLog;
using System.Windows.Threading;

namespace laptop
{
    /// <summary>
    /// user.xaml 的交互逻辑
    /// </summary>
    public partial class User : System.Windows.Window
    {
        private DispatcherTimer dTimer;
        /// <summary>
        /// Full path of UserDataSource.xml under the configured user folder; DeleteUser reads and
        /// writes this file, and the placeholder handlers pass it to CheckData.
        /// </summary>
        private string destPath;
        private Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// These texts are public static, so the Chinese values set by the constructor replace them
        /// for every later window and for any other code that reads them, not just this instance.
        /// </summary>
        public static string message1 = "More than 3 users has saved";
        public static string message2 = "DwmExtendFrameIntoClientArea Failed";
        public static string message3 = "Do you want to delete the user?";
        public static string message4 = "Notice";

        //读取xml文件userdata 显示用户 
        public User()
        {
            // Built before InitializeComponent and Init so that the delete and placeholder
            // handlers already have the path when the window first appears.
            destPath = App.MyConfiger.XmlUserSource + "\\UserDataSource.xml";
            InitializeComponent();
            dTimer = new DispatcherTimer();
            // One minute and three seconds.
            dTimer.Interval = new TimeSpan(0, 1, 3);
            dTimer.Start();
            // Must run after InitializeComponent, because Init sets the named slot controls that
            // it creates.
            Init();

            // Only Chinese changes anything here; any other language keeps the English defaults
            // and the XAML background.
            switch (App.MyConfiger.AppLanguage)
            {
                case laptop.Language.Chinese:
                    ImageBrush imageBrush = new ImageBrush();
                    System.Windows.Controls.Image imgMain = new System.Windows.Controls.Image();
                    imgMain.Source = new BitmapImage(new Uri(@"pack://application:,,,/Resources/Resources_CHN/user.png"));
                    imageBrush.ImageSource = imgMain.Source;
                    myGrid.Background = imageBrush;
                    message1 = "已经保存了三个用户";
                    message2 = "11";
                    message3 = "是否删除该用户？";
                    message4 = "温馨提示";
                    this.Title = "用户管理";
                    break;
            }
        }
        //初始化
        public void Init()
        {
            try
            {
                background1.Visibility = Visibility.Hidden;
                image1.Visibility = Visibility.Hidden;
                btDele1.Visibility = Visibility.Hidden;
                background2.Visibility = Visibility.Hidden;
                image2.Visibility = Visibility.Hidden;
                btDele2.Visibility = Visibility.Hidden;
                background3.Visibility = Visibility.Hidden;
                image3.Visibility = Visibility.Hidden;
                btDele3.Visibility = Visibility.Hidden;
                // Folder holding the profile pictures; a Profile value is a file name relative to
                // it.
                string path = App.MyConfiger.XmlUserSource + "\\UserImage";
                int i = 0;
                App.XmlDataSource.Load();
                // Slots are filled by document order, not by ID: the first User element goes to
                // slot 1, the second to slot 2, the third to slot 3, and any further elements are
                // read but shown nowhere.
                foreach (XmlElement node in App.XmlDataSource.GetElementsByTagName("User"))
                {
                    string profile = "";
                    string name = "";
                    XmlNodeList childList = node.ChildNodes;
                    // If a User has several Name or Profile children, the last one wins; if it has
                    // none, the value stays empty.
                    foreach (XmlNode item in childList)
                    {
                        if (item.Name == "Name")
                        {
                            name = item.InnerText;
                        }
                        else if (item.Name == "Profile")
                        {
                            profile = item.InnerText;
                        }

                    }
                    string sFileName = path + "\\" + profile;
                    ImageSource imgSource;
                    if (profile != null && profile.Length != 0)
                    {
                        // The custom picture is used only if the file exists and its path contains
                        // ".jpg" anywhere (case-sensitive); e.g. "a.JPG" or "b.png" fall back to
                        // the bundled default picture.
                        if (File.Exists(sFileName) && sFileName.Contains(".jpg"))
                        {
                            // new Uri(string) needs an absolute path, so a relative XmlUserSource
                            // makes this throw, and the catch below reports it.
                            imgSource = new BitmapImage(new Uri(sFileName));
                        }
                        else
                        {
                            imgSource = new BitmapImage(new Uri(@"Resources\user_profile.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        imgSource = new BitmapImage(new Uri(@"Resources\user_profile.png", UriKind.Relative));
                    }
                    i++;
                    if (i == 1)
                    {
                        textBox1.Text = name;
                        image1.Source = imgSource;
                        // An empty name marks a free slot: the placeholder is shown and the
                        // picture, background and delete button are hidden. For example, with
                        // three users where the second has an empty Name, slot 2 shows its
                        // placeholder.
                        if (textBox1.Text == "")
                        {
                            nomanimage1.Visibility = Visibility.Visible;
                            background1.Visibility = Visibility.Hidden;
                            image1.Visibility = Visibility.Hidden;
                            btDele1.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            nomanimage1.Visibility = Visibility.Hidden;
                            background1.Visibility = Visibility.Visible;
                            image1.Visibility = Visibility.Visible;
                            btDele1.Visibility = Visibility.Visible;
                        }
                    }
                    else if (i == 2)
                    {
                        textBox2.Text = name;
                        image2.Source = imgSource;
                        if (textBox2.Text == "")
                        {
                            nomanimage2.Visibility = Visibility.Visible;
                            background2.Visibility = Visibility.Hidden;
                            image2.Visibility = Visibility.Hidden;
                            btDele2.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            nomanimage2.Visibility = Visibility.Hidden;
                            background2.Visibility = Visibility.Visible;
                            image2.Visibility = Visibility.Visible;
                            btDele2.Visibility = Visibility.Visible;
                        }
                    }
                    else if (i == 3)
                    {
                        textBox3.Text = name;
                        image3.Source = imgSource;
                        if (textBox3.Text == "")
                        {
                            nomanimage3.Visibility = Visibility.Visible;
                            background3.Visibility = Visibility.Hidden;
                            image3.Visibility = Visibility.Hidden;
                            btDele3.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            nomanimage3.Visibility = Visibility.Hidden;
                            background3.Visibility = Visibility.Visible;
                            image3.Visibility = Visibility.Visible;
                            btDele3.Visibility = Visibility.Visible;
                        }
                    }
                }

            }
            catch (Exception ee)
            {
                // Any exception stops the loop, and slots not yet reached keep their previous
                // state; the error is shown.
                System.Windows.MessageBox.Show(ee.Message);
            }

        }

        /// <summary>
        /// Windows DWM call that extends the glass frame into the window's client area; it returns
        /// an HRESULT, where a negative value means failure.
        /// </summary>
        [DllImport("DwmApi.dll")]
        public static extern int DwmExtendFrameIntoClientArea
            (IntPtr hwnd, ref MARGINS pMarInset);
        /// <summary>
        /// Laid out in the order DWM expects: left, right, top, bottom widths in pixels.
        /// </summary>
        public struct MARGINS
        {
            public int cxLeftWidth, cxRightWidth, cyTopHeight, cyBottomHeight;
        }
        //扩展玻璃效果
        private void ExtendAeroGlass(Window window)
        {
            try
            {
                // The handle is only valid once the window has been created, so this is meant to
                // run after the window is shown or its source is initialized.
                IntPtr mainWindowPtr = new WindowInteropHelper(window).Handle;
                HwndSource mainWindowSrc = HwndSource.FromHwnd(mainWindowPtr);
                mainWindowSrc.CompositionTarget.BackgroundColor = System.Windows.Media.Colors.Transparent;

                MARGINS margins = new MARGINS();
                // Setting every margin to -1 makes DWM extend the glass over the whole client area
                // instead of a border of given widths.
                margins.cxLeftWidth = -1;
                margins.cxRightWidth = -1;
                margins.cyTopHeight = -1;
                margins.cyBottomHeight = -1;

                int hr = DwmExtendFrameIntoClientArea(mainWindowSrc.Handle, ref margins);
                if (hr < 0)
                {
                    System.Windows.MessageBox.Show(message2);
                }
            }
            catch (DllNotFoundException)
            {
                // Dwmapi.dll可能丢失,系统可能不支持Aero
                window.Background = System.Windows.Media.Brushes.White;

            }
        }
        //设置透明背景 和 扩展玻璃效果
        public void SetTransparency()
        {
            // The WPF background is made transparent first; otherwise it would paint over the
            // glass that DWM draws behind the client area.
            this.Background = System.Windows.Media.Brushes.Transparent;
            ExtendAeroGlass(this);
        }


        /// <summary>
        /// Returns true when there is room for another user, that is when fewer than three User
        /// elements have a non-blank Name; it also renumbers ID elements as a side effect.
        /// </summary>
        private bool CheckData(String thePath)
        {
            try
            {
                App.XmlDataSource.Load();
                int i = 0;
                bool flag = false;
                // First pass: numbers every ID element 1, 2, 3... in document order, counting ID
                // elements rather than User elements. For example, IDs "1", "3", "4" become "1",
                // "2", "3", and the document is saved because one changed.
                foreach (XmlElement node in App.XmlDataSource.GetElementsByTagName("User"))
                {
                    XmlNodeList childList = node.ChildNodes;
                    foreach (XmlNode item in childList)
                    {
                        if (item.Name == "ID")
                        {
                            i++;
                            if (item.InnerText.Trim() != i.ToString())
                            {
                                flag = true;
                                item.InnerText = i.ToString();
                            }
                        }
                    }
                }
                // Saves only when a number changed, so an already consistent file is not
                // rewritten.
                if (flag)
                {
                    App.XmlDataSource.Save();
                }

                i = 0;
                // Second pass counts names that are non-empty after trimming; a name of only
                // spaces counts as free.
                foreach (XmlElement node in App.XmlDataSource.GetElementsByTagName("User"))
                {
                    XmlNodeList childList = node.ChildNodes;
                    foreach (XmlNode item in childList)
                    {
                        if (item.Name == "Name")
                        {
                            if (item.InnerText.Trim().Length != 0)
                            {
                                i++;
                            }
                        }
                    }
                }

                if (i >= 3)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
                return false;
            }
        }

        /// <summary>
        /// Slot 1's delete button; each delete handler passes its slot number as the ID to delete,
        /// which hits the right user only while IDs run 1, 2, 3 in document order as CheckData
        /// keeps them.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // WinForms MessageBox with Yes/No; the user is deleted only on Yes.
                if (System.Windows.Forms.MessageBox.Show(message3, message4, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
                {
                    DeleteUser(1);
                    background1.Visibility = Visibility.Hidden;
                    image1.Visibility = Visibility.Hidden;
                    btDele1.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ee)
            {
                log.Info(ee.Message);
            }
        }

        private void btDele2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (System.Windows.Forms.MessageBox.Show(message3, message4, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
                {
                    DeleteUser(2);
                    background2.Visibility = Visibility.Hidden;
                    image2.Visibility = Visibility.Hidden;
                    btDele2.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ee)
            {
                log.Info(ee.Message);
            }
        }

        private void btDele3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (System.Windows.Forms.MessageBox.Show(message3, message4, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
                {
                    DeleteUser(3);
                    background3.Visibility = Visibility.Hidden;
                    image3.Visibility = Visibility.Hidden;
                    btDele3.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ee)
            {
                log.Info(ee.Message);
            }
        }

        /// <summary>
        /// Both mouse-up and mouse-down on image7 minimize the window.
        /// </summary>
        private void image7_MouseUp(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Refreshes the slots from the data before showing the App.userForm window, so it does not
        /// show stale users from its last display.
        /// </summary>
        public void OpenForm()
        {
            Init();
            App.userForm.Show();
        }

        /// <summary>
        /// Empties every child of the matching User except ID instead of removing the element, so
        /// the User stays in place and Init shows its slot as free. Does nothing, not even a
        /// refresh, if the file at destPath does not exist.
        /// </summary>
        public void DeleteUser(int userid)
        {
            if (File.Exists(destPath))
            {
                // Template for the per-user file to delete: with Name "abc" it becomes "abc.json";
                // if the matched user has no Name child it stays "{0}.json".
                string fileName = "{0}.json";
                XmlDocument myDoc = new XmlDocument();
                myDoc.Load(destPath);
                foreach (XmlElement node in myDoc.GetElementsByTagName("User"))
                {
                    // The ID is taken from the first child element, so this assumes ID is the
                    // first child of each User; the text is compared untrimmed.
                    XmlNode xn = node.FirstChild;
                    string id = xn.InnerText;
                    if (id == userid.ToString())
                    {
                        XmlNodeList childList = node.ChildNodes;
                        foreach (XmlNode item in childList)
                        {
                            string picpath;
                            if (item.Name == "ID")
                            {
                                continue;
                            }
                            else if (item.Name == "Name")
                            {
                                // Formatting consumes the {0} placeholder, so if more than one
                                // User matches, only the first matching name is used.
                                fileName = string.Format(fileName, item.InnerText);
                                item.InnerText = "";
                            }
                            else if (item.Name == "Profile")
                            {
                                picpath = item.InnerText;
                                item.InnerText = "";
                            }
                            else if (item.Name == "Background")
                            {
                                picpath = item.InnerText;
                                item.InnerText = "";
                            }
                            else
                            {
                                item.InnerText = "";
                            }
                        }
                    }
                    else
                    {
                        background1.Visibility = Visibility.Hidden;
                        image1.Visibility = Visibility.Hidden;
                        btDele1.Visibility = Visibility.Hidden;
                        nomanimage1.Visibility = Visibility.Visible;
                        background2.Visibility = Visibility.Hidden;
                        image2.Visibility = Visibility.Hidden;
                        btDele2.Visibility = Visibility.Hidden;
                        nomanimage2.Visibility = Visibility.Visible;
                        background2.Visibility = Visibility.Hidden;
                        image2.Visibility = Visibility.Hidden;
                        btDele2.Visibility = Visibility.Hidden;
                        nomanimage2.Visibility = Visibility.Visible;
                    }
                }
                // The document is saved before the template file is deleted, so a failure in the
                // delete leaves the user already blanked in the XML.
                myDoc.Save(destPath);
                // Looks for the user's file under the current user's Documents folder in
                // NeuroSky\EKG\templates.
                string sFileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\NeuroSky\\EKG\\templates\\" + fileName;
                if (File.Exists(sFileName))
                {
                    File.Delete(sFileName);
                }
                // Refreshes the three slots from App.XmlDataSource after the change.
                Init();
            }
        }

        private void image7_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void image6_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DragMove lets the window be moved by dragging anywhere on it; it throws when the left
        /// mouse button is not pressed, so that case is only logged.
        /// </summary>
        private void Window_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (Exception ee)
            {
                log.Info(ee.Message);
            }
        }

        /// <summary>
        /// All three placeholders do the same thing; which slot was clicked does not affect the new
        /// user's position.
        /// </summary>
        private void nomanimage1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (CheckData(destPath))
            {
                // This window is closed before the modal UserCreate dialog opens, so it is not
                // left behind the dialog.
                this.Close();
                UserCreate userCreat = new UserCreate();
                userCreat.ShowDialog();
            }
            else
            {
                System.Windows.MessageBox.Show(message1);
            }
        }

        private void nomanimage2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (CheckData(destPath))
            {
                this.Close();
                UserCreate userCreat = new UserCreate();
                userCreat.ShowDialog();
            }
            else
            {
                System.Windows.MessageBox.Show(message1);
            }
        }

        private void nomanimage3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (CheckData(destPath))
            {
                this.Close();
                UserCreate userCreat = new UserCreate();
                userCreat.ShowDialog();
            }
            else
            {
                System.Windows.MessageBox.Show(message1);
            }
        }
    }
}
