/*
 * Lists the .jpg and .png files of one folder as a map from consecutive integer keys to full
 * paths; Configer uses it for its picture list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
namespace laptop
{
    class ListForImagePath
    {
        private string path;
        private NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        public ListForImagePath(string _path)
        {
            path = _path;
        }

        /// <summary>
        /// Keys start at 0 and rise by one for each accepted file, in the order GetFiles returns
        /// them: a.jpg, b.txt, c.PNG gives {0: a.jpg, 1: c.PNG}. A missing folder returns an empty
        /// map. Any exception is logged at Info level, and the method then returns null.
        /// </summary>
        public Dictionary<int, string> GetFileList()
        {
            try
            {
                Dictionary<int, string> picturePath = new Dictionary<int, string>();
                DirectoryInfo directory = new DirectoryInfo(path);
                int Key = 0;
                if (Directory.Exists(path))
                {
                    foreach (FileInfo file in directory.GetFiles())
                    {
                        string fullPath = file.FullName.ToString();
                        // The file's own extension is checked, whatever its case.
                        if (file.Extension.ToLower() == ".jpg" || file.Extension.ToLower() == ".png")
                        {
                            picturePath.Add(Key, fullPath);
                            Key++;
                        }
                    }
                }
                return picturePath;
            }
            catch (Exception ex)
            {
                log.Info(ex.Message);
                return null;
            }

        }
    }
}
