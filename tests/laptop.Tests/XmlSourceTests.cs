/*
 * Checks XmlSource on a fresh temp folder. The file gets a UserSource root and takes only two
 * users. A reload numbers their IDs 1 and 2, and after a delete and another addition the IDs read
 * 1 and 2 again.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using laptop.Function.UserData;
using Xunit;

namespace laptop.Tests
{
    public class XmlSourceTests
    {
        private static string[] Texts(XmlSource source, string tag)
        {
            return source.GetElementsByTagName(tag).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        /// <summary>
        /// XmlSource is one shared instance, so its rules are checked in order in one test.
        /// </summary>
        [Fact]
        public void SharedSourceMakesTheFileTakesTwoUsersRenumbersAndDeletes()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);

            XmlSource source = XmlSource.GetInstance(folder, "UserDataSource.xml");
            Assert.Equal("UserSource", source.DocumentElement.Name);

            source.IncreaseRow("Anna", "Female", "", "");
            source.IncreaseRow("Ben", "Male", "", "");
            source.IncreaseRow("Carl", "Male", "", "");
            // The third IncreaseRow, for Carl, is not kept: only two names are in the document.
            Assert.Equal(new[] { "Anna", "Ben" }, Texts(source, "Name"));

            source.Load();
            Assert.Equal(new[] { "1", "2" }, Texts(source, "ID"));

            source.DeleteRow(1);
            Assert.Equal(new[] { "Ben" }, Texts(source, "Name"));

            source.IncreaseRow("Dora", "Female", "", "");
            // After the delete and Dora's addition the IDs read 1 and 2 again, with no gap and no
            // 3.
            Assert.Equal(new[] { "1", "2" }, Texts(source, "ID"));
        }
    }
}
