/*
 * Collects a new user's name, gender and optional portrait and background picture paths, then
 * records them as a User entry in UserDataSource.xml under the configured user-source folder. The
 * constructor can switch to Chinese templates and text, and it also rewrites the shared static
 * message strings, which later supply the gender word that gets stored. The Next handler creates
 * the XML file if it is absent and turns the radio state into GroupName1 through SetResult. It
 * then lets CheckData refuse when three names are occupied and hands the save to DataSource. A
 * successful save copies the pictures, closes this window and shows the identify form before
 * training starts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.IO;
using NLog;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace laptop
{
    /// <summary>
    /// UserCreate.xaml 的交互逻辑
    /// </summary>
    public partial class UserCreate : Window
    {
        /// <summary>
        /// These static strings are shared by every instance. Once a Chinese-language window has
        /// been built, they keep the Chinese text for the rest of the process, including the gender
        /// word that SetResult stores.
        /// </summary>
        public static  string Msg = "Please enter your name.";
        public static string MsgSexMale = "Male";
        public static string MsgSexFemale = "Female";
        public static string MsgUserRecognition = "This user already exists.";
        public static string MsgNotice = "Notice";

        public string GroupName1 { get; set; }
        /// <summary>
        /// Starts as male. radio_PreviewMouseLeftButtonDown keeps it in step with the radio
        /// buttons, and SetResult reads it.
        /// </summary>
        public bool isMale = true;
        /// <summary>
        /// Joined once per window from the configured folder; every XML read and write in this
        /// class goes through this path.
        /// </summary>
        private string theXmlpath = App.MyConfiger.XmlUserSource + "\\" + "UserDataSource.xml";
        public UserCreate()
        {
            InitializeComponent();

            Language curLanguage = App.MyConfiger.AppLanguage;
            switch (curLanguage)
            {
                // Only Chinese changes anything; every other language keeps the XAML defaults and
                // the English static strings.
                case laptop.Language.Chinese:
                    btUsersNext.Template = this.Resources["btNext_CHN"] as ControlTemplate;
                    btUsersCancel.Template = this.Resources["btCancel_CHN"] as ControlTemplate;
                    ImageBrush bgbrush = new ImageBrush();
                    Image myimagebg = new Image();
                    myimagebg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Resources_CHN/user_create_home.png"));
                    bgbrush.ImageSource = myimagebg.Source;
                    this.myGrid.Background = bgbrush;
                    this.label1.Content = "名字:";
                    this.label2.Content = "   性别:";
                    Msg = "请输入你的名字.";
                    MsgSexMale = "男";
                    MsgSexFemale = "女";
                    MsgUserRecognition = "该用户已存在.";
                    MsgNotice = "温馨提示";
                    this.radio1.Content = "男";
                    this.radio2.Content = "女";
                    this.Title = "创建新用户";
                    break;
                default:
                    break;
            }

        }

        private void btUsersNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A name made only of spaces counts as empty and gets the prompt message instead.
                if (txtName.Text.ToString().Trim().Length != 0)
                {
                    if (!File.Exists(theXmlpath))
                    {
                        // AppendText creates the missing file, so the first save starts from an
                        // empty UserSource root that DataSource can load and append to.
                        StreamWriter sw = System.IO.File.AppendText(theXmlpath);
                        //Create xml
                        sw.WriteLine("<UserSource></UserSource>");
                        sw.Close();
                        sw.Dispose();
                    }
                    // The labels hold the full paths picked in the file dialogs. A label with
                    // nothing picked gives an empty path, which DataSource turns into an empty
                    // file name.
                    string profilePath = labProfile.Content == null ? ("") : labProfile.Content.ToString();
                    string labBackgroundpath = labBackground.Content == null ? ("") : labBackground.Content.ToString();
                    // Set result
                    SetResult();
                    //Check 
                    if (CheckData(theXmlpath))
                    {                    
                        // GroupName1 is set only by SetResult above, so it must run first;
                        // otherwise this call throws and the catch below shows the error.
                        // CheckData has already refused the save when three Users are occupied.
                        // A profile that was refused or not stored starts no training.
                        if (!DataSource(theXmlpath, this.txtName.Text.ToString().Trim(), GroupName1.ToString().Trim(), profilePath, labBackgroundpath))
                        {
                            return;
                        }
                        // Runs only after DataSource returned true. By then this window is already
                        // closed and the identify form already has the name and gender.
                        EKGShowDelegate currentFuncEKGShowDelegate = new EKGShowDelegate(App.userIdentifyForm.StartingTrainning);
                        currentFuncEKGShowDelegate.Invoke();
                        App.userForm.Init();
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(UserCreate.Msg);
                }
            }
            catch (Exception ee)
            {
                // Any exception thrown in these steps, such as by AppendText or the training call,
                // ends the click with its message shown.
                System.Windows.MessageBox.Show(ee.Message);
            }
        }

        private void btUsersCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DataSource
        /// </summary>
        /// <param name="thePath"></param>
        /// <param name="theName"></param>
        /// <param name="theGander"></param>
        private bool DataSource(string thePath, string theName, string theGander, string theProfile, string theBackground)
        {
            // Stores one profile. An existing name and gender pair is rejected. Otherwise the
            // first User with an empty Name is reused, or a new User is appended while fewer than
            // three are occupied. Then the XML is saved, the pictures are copied into UserImage
            // and this window closes. Returns true only then.
            try
            {
                string theProfileName = "";
                string theBackgroundName = "";
                int num;
                // Only the text after the last backslash is kept; for example, C:\pics\me.jpg
                // gives me.jpg. A path with no backslash, or with one only at index 0, leaves the
                // name empty.
                num = theProfile.LastIndexOf("\\");

                if (num > 0)
                {
                    theProfileName = theProfile.Substring(num + 1, theProfile.Length - num - 1);
                }
                num = theBackground.LastIndexOf("\\");
                if (num > 0)
                {
                    theBackgroundName = theBackground.Substring(num + 1, theBackground.Length - num - 1);
                }
                bool isOperateFinish = false;
                // A null or empty path skips all work, and the method returns false.
                if (thePath != null && thePath.Length > 0)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(thePath);
                    int users = 0;
                    Boolean isSameUser = false;

                    //CheckSame User
                    foreach (XmlElement itemNode in xmlDoc.GetElementsByTagName("User"))
                    {                      
                        XmlNodeList children = itemNode.ChildNodes;
                        string name = string.Empty, gender = string.Empty;                        
                        foreach (XmlNode itemData in children)
                        {                                                      
                            if (itemData.Name == "Name")
                            {
                                name = itemData.InnerText;
                            }
                            if (itemData.Name == "Gender")
                            {
                                gender = itemData.InnerText;
                            }                          
                        }
                        // Both sides are compared exactly, so the same name stored with the other
                        // language's gender word is not treated as a duplicate.
                        if (name == theName && gender == theGander && users<3)
                        {
                            isSameUser = true;
                            break;   
                        }
                    }

                    if (isSameUser)
                    {                        
                        System.Windows.Forms.MessageBox.Show(MsgUserRecognition, MsgNotice, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        //find the place to save
                        foreach (XmlElement itemNode in xmlDoc.GetElementsByTagName("User"))
                        {
                            XmlNodeList users1 = itemNode.ChildNodes;

                            foreach (XmlNode users1s in users1)
                            {

                                // Relies on Name coming before Gender, Profile and Background, the
                                // order the append below writes. Any Gender or Profile met before
                                // Name would already have been overwritten.
                                if (users1s.Name == "Name" && users1s.InnerText.Trim().Length != 0)
                                {
                                    users++;
                                    break;

                                }


                                if (users1s.Name != "ID")
                                {
                                    if (users1s.Name == "Name")
                                        users1s.InnerText = theName;
                                    if (users1s.Name == "Gender")
                                        users1s.InnerText = theGander;
                                    if (users1s.Name == "Profile")
                                        users1s.InnerText = theProfileName;
                                    if (users1s.Name == "Background")
                                    {
                                        isOperateFinish = true;
                                        users1s.InnerText = theBackgroundName;
                                        break;
                                    }
                                }


                            }
                            // Stops at the first reused slot so that only one User receives the
                            // new data.
                            if (isOperateFinish)
                            {
                                break;
                            }
                        }

                        // users counts only the occupied Users seen before the search stopped.
                        // When a slot was reused, no element is appended.
                        if (users < 3)
                        {
                            if (!isOperateFinish)
                            {
                                XmlNode xn = xmlDoc.SelectSingleNode("UserSource");
                                System.Xml.XmlElement xe1 = xmlDoc.CreateElement("User");//Create User                  

                                System.Xml.XmlElement xesub1 = xmlDoc.CreateElement("ID");
                                // The new ID is one more than the occupied count: with two
                                // occupied Users and no empty one, users is 2 and the new User
                                // gets ID 3.
                                xesub1.InnerText = (users + 1).ToString();
                                xe1.AppendChild(xesub1);

                                System.Xml.XmlElement xesub2 = xmlDoc.CreateElement("Name");
                                xesub2.InnerText = theName;//Name
                                xe1.AppendChild(xesub2);

                                System.Xml.XmlElement xesub3 = xmlDoc.CreateElement("Gender");
                                xesub3.InnerText = theGander;//Gender
                                xe1.AppendChild(xesub3);

                                System.Xml.XmlElement xesub4 = xmlDoc.CreateElement("Profile");
                                xesub4.InnerText = theProfileName;//Portrait
                                xe1.AppendChild(xesub4);

                                System.Xml.XmlElement xesub5 = xmlDoc.CreateElement("Background");
                                xesub5.InnerText = theBackgroundName;//Background
                                xe1.AppendChild(xesub5);

                                xn.AppendChild(xe1);
                            }
                            
                        }

                         // Saved before the pictures are copied. A failed copy therefore still
                         // leaves the new entry in the file but makes the method return false.
                         xmlDoc.Save(thePath);

                        // Copy Portrait picture to userimage
                        string UserImageFolder = App.MyConfiger.XmlUserSource + "\\UserImage";//Copy the picture to the directory.
                        // The copy keeps the picture's own file name, matching the Profile text
                        // stored above. A file with that name already in UserImage is not
                        // replaced.
                        string UserImagePath2 = UserImageFolder + "\\" + theProfileName;//In the directory of the image path
                        if (!Directory.Exists(UserImageFolder))//judging whether have the folder
                        {
                            Directory.CreateDirectory(UserImageFolder);//Create a folder if there is no directory
                        }
                        // The .jpg test here looks at the destination path, not the source.
                        if (!File.Exists(UserImagePath2) && UserImagePath2.Contains(".jpg"))
                        {
                            File.Copy(theProfile, UserImagePath2);//Copy the picture to the directory
                        }

                        UserImagePath2 = UserImageFolder + "\\" + theBackgroundName;
                        if (!File.Exists(UserImagePath2))
                        {
                            // The background test looks at the source path and accepts .jpg or
                            // .png, matching the background dialog's filter.
                            if (theBackground.Contains(".jpg")||theBackground.Contains(".png"))
                            {
                                File.Copy(theBackground, UserImagePath2);
                            }
                        }

                        // The window is closed before the identify form is shown. The name is
                        // still read from txtName afterwards, since the control keeps its text
                        // after Close.
                        this.Close();


                        App.userIdentifyForm.Show();
                        Console.WriteLine(App.userIdentifyForm.IsLoaded);

                        // Set after Show, so the identify form receives the name and gender only
                        // once it is displayed; the caller then starts training.
                        App.userIdentifyForm.StrName = txtName.Text.ToString().Trim();
                        App.userIdentifyForm.StrGander = GroupName1.ToString().Trim();
                        return true;
                    }
                }
               
            }
            catch (Exception ee)
            {
                System.Windows.MessageBox.Show(ee.Message);
            }
            // Reached on a duplicate, an empty path or any exception; in each case the caller
            // starts no training.
            return false;
        }
        
        /// <summary>
        /// Check User account.
        /// </summary>
        /// <param name="thePath"></param>
        /// <returns></returns>
        private bool CheckData(string thePath)
        {
            // Counts occupied slots as every Name child with non-blank text in any User. A missing
            // file leaves the document empty, so the count is 0 and the check passes. Any load or
            // parse error gives false after logging to the console.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                if (File.Exists(thePath))
                {
                    xmlDoc.Load(thePath);
                }
                #region 原来的删除判断逻辑
                int users = 0;
                foreach (XmlElement itemNode in xmlDoc.GetElementsByTagName("User"))
                {
                    XmlNodeList users1 = itemNode.ChildNodes;

                    foreach (XmlNode users1s in users1)
                    {

                        if (users1s.Name == "Name" && users1s.InnerText.Trim().Length != 0)
                        {
                            users++;

                        }

                    }


                }
                #endregion
                // With two occupied names the result is true and one more user may be added; with
                // three it is false.
                if (users > 2)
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

        private void butProfile_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog's result is not checked. A cancelled dialog leaves FileName empty, so the
            // previous picture and path stay.
            using (System.Windows.Forms.OpenFileDialog savefile = new System.Windows.Forms.OpenFileDialog())
            {
                // The filter shows only files ending in .jpg or .jpge.
                savefile.Filter = "jpg|*.jpg;*.jpge";

                savefile.ShowDialog();
                if (savefile.FileName != "")
                {
                    ImageSource ii = new System.Windows.Media.Imaging.BitmapImage(new Uri(savefile.FileName));
                    image1.Source = ii;
                    // The full path is kept in the label's Content, which is how btUsersNext_Click
                    // later gets the picture to copy.
                    labProfile.Content = savefile.FileName;

                }
            }

        }

        private void butBackground_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.OpenFileDialog savefile = new System.Windows.Forms.OpenFileDialog())
            {

                // Unlike the portrait, the background is not previewed; only its path is stored in
                // the label.
                savefile.Filter = "jpg|*.jpg;*.png";

                savefile.ShowDialog();
                if (savefile.FileName != "")
                {

                    labBackground.Content = savefile.FileName;
                }
            }
        }

        private void Window_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            //拖动无窗体的窗口
            try
            {
                // DragMove throws when the left button is not pressed, for example on a
                // right-click, so the exception is swallowed to keep the window open.
                this.DragMove();
            }
            catch (Exception ex)
            {
            }
        }

        private void image7_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //最小化窗体
            this.WindowState = WindowState.Minimized;
        }

        private void image6_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //关闭窗体
            this.Close();
        }


        private void radio_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handles both radio buttons. Clicking the checked one marks the event handled so WPF
            // does not process it, and checks the other button instead, so each click on a checked
            // button flips the gender. Clicking the unchecked one clears the other and lets WPF
            // check the clicked one. Either way, isMale follows the button that ends up checked.
            RadioButton rb = sender as RadioButton;
            bool IsChecked = ((rb.IsChecked.HasValue) && (rb.IsChecked.Value));
            if (IsChecked)
            {
                e.Handled = true;
                if (rb == this.radio1)
                {
                    radio2.IsChecked = true;
                    isMale = false;
                }

                else if (rb == this.radio2)
                {
                    radio1.IsChecked = true;
                    isMale = true;
                }


            }
            else
            {
                if (rb == this.radio1)
                {
                    radio2.IsChecked = false;
                    isMale = true;
                }

                else if (rb == this.radio2)
                {
                    radio1.IsChecked = false;
                    isMale = false;
                }

            }
        }

        /// <summary>
        /// Turns isMale into the gender word held in the static strings at this moment, so the
        /// value written to the XML follows whichever language last set them.
        /// </summary>
        private void SetResult()
        {
            if (isMale)
            {
                GroupName1 = UserCreate.MsgSexMale;
            }

            else
            {
                GroupName1 = UserCreate.MsgSexFemale;
            }
            Console.WriteLine("--------"+GroupName1);
        }
    }
}
