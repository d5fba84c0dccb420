using System;
using System.IO;
using com.garravan.Client.Licensing.Network;
using com.garravan.Client.Utils;
using Xunit;

namespace Security.Tests
{
    public class NetworkTests
    {
        [Fact]
        public void FileLockLocksAndUnlocksAFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lck");
            FileLock fileLock = new FileLock(path, true, FileLock.FileLockDeleteMode.AlwaysRequired);
            Assert.True(fileLock.Lock());
            Assert.True(fileLock.IsLocked);
            Assert.True(File.Exists(path));
            Assert.True(fileLock.Unlock());
            Assert.False(fileLock.IsLocked);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void FileLockRefusesAMissingFileUnlessToldToCreateIt()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lck");
            FileLock fileLock = new FileLock(path, FileLock.FileLockDeleteMode.Never);
            Assert.False(fileLock.Lock());
            Assert.IsType<FileNotFoundException>(fileLock.LastException);
            Assert.True(fileLock.Unlock());
        }
    }
}
