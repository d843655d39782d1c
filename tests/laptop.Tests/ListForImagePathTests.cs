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
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            foreach (string name in new[] { "a.jpg", "b.png", "c.txt" })
            {
                File.WriteAllText(Path.Combine(folder, name), "");
            }

            var list = new ListForImagePath(folder).GetFileList();

            Assert.Equal(new[] { 0, 1 }, list.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "a.jpg", "b.png" }, list.Values.Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void MissingFolderGivesAnEmptyList()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Assert.Empty(new ListForImagePath(folder).GetFileList());
        }
    }
}
