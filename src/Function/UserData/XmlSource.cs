/*
 * Keeps user records in one shared XmlDocument backed by an XML file. If the file is missing, it
 * is created with an empty UserSource root. GetInstance builds and loads the instance on its first
 * call; later calls return it and ignore their arguments. Loading renumbers the users' ID children
 * 1, 2, 3 in document order, stores the count in id and saves. IncreaseRow adds a user only while
 * fewer than two are counted and copies its image files into a UserImage folder under Favorites.
 * DeleteRow removes a user by ID, deletes the matching json file and renumbers again. The instance
 * methods read and write through MyXmlSource.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using NLog;

namespace laptop.Function.UserData
{
    public class XmlSource : XmlDocument
    {
        /// <summary>
        /// Set once by GetInstance and used by Load, CheckData, Save, IncreaseRow and DeleteRow.
        /// </summary>
        private static XmlSource MyXmlSource;
        /// <summary>
        /// Number of ID elements counted by the last CheckData(XmlSource) run, raised by one after
        /// each add. IncreaseRow caps it and CheckData() tests it.
        /// </summary>
        private int id;
        private Logger log = LogManager.GetCurrentClassLogger();
        private string path = string.Empty;
        private string fileName = string.Empty;
        private string fullPath = string.Empty;
        private string favoritesPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Favorites); 
        /// <summary>
        /// Fixed folder where DeleteRow looks for the json file named after the deleted user.
        /// </summary>
        private string identifyFilePath = @"C:\ProgramData\Evritra\EKG\templates\";
        private XmlSource() { }

        private XmlSource(string _path, string _filename)
            : base()
        {
            try
            {
                path = _path;
                fileName = _filename;
                fullPath = path + "\\" + fileName;
                // A new file gets only an empty root, so Load can parse it and IncreaseRow can
                // find UserSource.
                if (!File.Exists(fullPath))
                {
                    StreamWriter sw=File.AppendText(fullPath);
                    sw.WriteLine("<UserSource></UserSource>");
                    sw.Close();
                    sw.Dispose();
                }
                log.Info("Xml source!");
            }
            catch (Exception ex)
            {
                // Errors here are only logged. Construction finishes, and Load then throws if the
                // file still does not exist.
                log.Info(ex.Message);
            }
        }

        public static XmlSource GetInstance(string _path, string _name)
        {            
            // The first call's path and name fix the file for the life of the process.
            if (MyXmlSource ==null)
            {
                MyXmlSource = new XmlSource(_path, _name);
                MyXmlSource.Load();
            }
            return MyXmlSource;
        }

        public void Load()
        {          
            if (File.Exists(fullPath))
            {
                // Resolves to the base XmlDocument.Load(string), which replaces the whole
                // in-memory document with the file's contents.
                MyXmlSource.Load(fullPath);
                CheckData(MyXmlSource);
            }
            else
            {
                throw new Exception("UserDataSource.xml is not exists");
            }
        }

        /// <summary>
        /// Numbers every ID child in document order. If three users have IDs 1, 3 and 4, they
        /// become 1, 2 and 3, and id becomes 3. A User with two ID elements takes two numbers. The
        /// file is saved even when nothing changed.
        /// </summary>
        private void CheckData(XmlSource xmlDoc)
        {
            int temp = 0;
            foreach (XmlElement el in MyXmlSource.GetElementsByTagName("User"))
            {
                XmlNodeList nodelist = el.ChildNodes;
                foreach (XmlNode childNode in nodelist)
                {
                    if (childNode.Name == "ID")
                    {
                        temp++;
                        if (childNode.InnerText.Trim() != temp.ToString())
                        {
                            childNode.InnerText = temp.ToString();
                        }
                    }
                }

            }
            id = temp;
            this.Save();
        }

        /// <summary>
        /// Returns true while at most two users are counted. A count of 3 or more gives false.
        /// </summary>
        public Boolean CheckData()
        {
            if (id > 2)
                return false;
            else
                return true;
        }

        public void Save()
        {
            // Writes the shared document back to the path it was loaded from, overwriting the
            // file.
            MyXmlSource.Save(fullPath);
        }

        /// <summary>
        /// 增加数据库用户用户记录
        /// </summary>
        public void IncreaseRow(string name, string gander, string profile, string backgroundpath)
        {
            // Children are appended in the order ID, Name, Gender, Profile, Background. DeleteRow
            // depends on ID being the first child. When id is already 2 or more, the call does
            // nothing and reports nothing.
            String sourceFileName = null;
            String newDir = null;
            String targetFileName = null;
            // The ID text is the user count after this add, as CheckData numbers them. id grows as
            // soon as the row is saved.
            if (id < 2)
            {
                if (MyXmlSource != null)
                {
                    // Finds the root element that the constructor writes into a new file.
                    XmlNode root = MyXmlSource.SelectSingleNode("UserSource");
                    XmlElement user = MyXmlSource.CreateElement("User");

                    XmlElement _id = MyXmlSource.CreateElement("ID");
                    _id.InnerText = (id + 1).ToString();
                    user.AppendChild(_id);

                    XmlElement _name = MyXmlSource.CreateElement("Name");
                    _name.InnerText = name;
                    user.AppendChild(_name);


                    XmlElement _gender = MyXmlSource.CreateElement("Gender");
                    _gender.InnerText = gander;
                    user.AppendChild(_gender);

                    XmlElement _profile = MyXmlSource.CreateElement("Profile");
                    _profile.InnerText = profile;
                    user.AppendChild(_profile);

                    XmlElement _background = MyXmlSource.CreateElement("Background");
                    _background.InnerText = backgroundpath;
                    user.AppendChild(_background);

                    root.AppendChild(user);
                    // Saved before the image copies, so if File.Copy throws, the row stays in the
                    // file and is counted.
                    MyXmlSource.Save();
                    id++;


                    // profile is both the file copied from and the name given to the copy under
                    // Favorites\UserImage.
                    sourceFileName = profile;
                    newDir = favoritesPath+"\\" + "UserImage";
                    targetFileName = favoritesPath + "\\" + "UserImage" + "\\" + profile;
                    if (!System.IO.Directory.Exists(newDir))
                    {
                        System.IO.Directory.CreateDirectory(newDir);
                    }
                    
                    if (!File.Exists(targetFileName))
                    {
                        // The test looks for .jpg anywhere in the text, so a .png profile is not
                        // copied, while the background below also accepts .png. An existing copy
                        // is kept, which avoids File.Copy throwing on an existing target.
                        if (targetFileName.Contains(".jpg"))
                        {
                            File.Copy(sourceFileName, targetFileName);
                        }
                    }                   

                    sourceFileName = backgroundpath;
                    targetFileName = favoritesPath + "\\" + "UserImage" + "\\" + backgroundpath;


                    if (!File.Exists(targetFileName))
                    {
                        if (backgroundpath.Contains(".jpg") || backgroundpath.Contains(".png"))
                        {
                            File.Copy(sourceFileName, targetFileName);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 从数据库中移除用户
        /// </summary>
        public void DeleteRow(int theid)
        {
            if (id >= 0)
            {
                // The template takes the matching user's Name: a Name of u1 gives u1.json under
                // identifyFilePath. Once formatted it has no placeholder left, so a later Format
                // leaves it unchanged.
                string filename = "{0}.json";
                string pro_filename;
                string back_filename;
                if (MyXmlSource != null)
                {
                    XmlNodeList nodelist = MyXmlSource.SelectSingleNode("UserSource").ChildNodes;
                    foreach (XmlNode node in nodelist)
                    {
                        bool needdeletefile = false;
                        XmlNode childnode = node.FirstChild;
                        // The first child is read as the ID. If its text is not an integer,
                        // int.Parse throws and the deletion stops before anything is saved.
                        int comnum = int.Parse(childnode.InnerText.ToString().Trim());
                        if (theid == comnum)
                        {
                            needdeletefile = true;
                            foreach (XmlNode childnode1 in node.ChildNodes)
                            {
                                if (childnode1.Name == "Name")
                                {
                                    filename = string.Format(filename, childnode1.InnerText);
                                }
                                if (childnode1.Name == "Profile")
                                {
                                    pro_filename = childnode1.InnerText;
                                }
                                if (childnode1.Name == "Background")
                                {
                                    back_filename = childnode1.InnerText;
                                }
                            }
                        }
                        if (needdeletefile == true)
                        {
                            // The loop breaks straight after removing the node, so it never steps
                            // on through the changed live ChildNodes list.
                            node.ParentNode.RemoveChild(node);
                            string file_path = identifyFilePath + filename;
                            if (File.Exists(file_path))
                            {
                                File.Delete(file_path);
                            }
                            break;
                        }
                    }
                    // Looks again for a User with the same ID. The first pass has already removed
                    // one match, so this finds only a duplicate. filename is already formatted, so
                    // the same json path is checked and deleted if it is still there.
                    foreach (XmlElement user in MyXmlSource.GetElementsByTagName("User"))
                    {
                        XmlNode childnode = user.FirstChild;
                        int thenum = int.Parse(childnode.InnerText.ToString().Trim());
                        if (theid == thenum)
                        {
                            XmlNodeList childlist = user.ChildNodes;
                            foreach (XmlNode thechildnode in childlist)
                            {
                                if (thechildnode.Name == "Name")
                                {
                                    filename = string.Format(filename, thechildnode.InnerText);
                                }
                                if (thechildnode.Name == "Profile")
                                {
                                    pro_filename = thechildnode.InnerText;
                                }
                                if (thechildnode.Name == "Background")
                                {
                                    back_filename = thechildnode.InnerText;
                                }
                            }
                            string file_path = identifyFilePath + filename;
                            if (File.Exists(file_path))
                            {
                                File.Delete(file_path);
                            }
                            break;
                        }
                    }
                    // Renumbers the remaining IDs, counts them into id and saves the file.
                    CheckData(MyXmlSource);
                }
                    
            }
        }


    }
}
