/*
 * Checks ListForImagePath.GetFileList: a folder's pictures come back keyed 0, 1 and 2, and other
 * files are left out. A folder that does not exist yields an empty list rather than an error.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace laptop.Tests
{
    public class ListForImagePathTests
    {
        [Fact]
        public void PicturesAreKeyedFromZeroAndOtherFilesLeftOut()
        {
            // The folder's own name holds "jpg", and one picture's extension is upper case.
            string folder = Path.Combine(Path.GetTempPath(), "jpg" + Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            foreach (string name in new[] { "a.jpg", "b.png", "c.txt", "d.PNG" })
            {
                File.WriteAllText(Path.Combine(folder, name), "");
            }

            var list = new ListForImagePath(folder).GetFileList();

            // Keys and file names are sorted before comparing, so the order in which the directory
            // lists its files does not matter.
            Assert.Equal(new[] { 0, 1, 2 }, list.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "a.jpg", "b.png", "d.PNG" }, list.Values.Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void MissingFolderGivesAnEmptyList()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Assert.Empty(new ListForImagePath(folder).GetFileList());
        }
    }
}
