using System;
using System.IO;
using System.Linq;
using ELMEVEX.IO;
using ELMEVEX.Runtime.Caching;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class StorageTests
    {
        [Fact]
        public void SmartFileManagerWritesListsReadsAndDeletesLocalFiles()
        {
            string directory = Path.Combine(Path.GetTempPath(), "elmevex-smart-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                string file = Path.Combine(directory, "note.txt");
                // The cache is disposed right after the write; the written file stays.
                using (var data = DataCache.CreateFromText("hello"))
                {
                    SmartFileManager.WriteFile(file, data);
                }

                SmartFileInfo info = SmartFileManager.GetFiles(directory).Single();
                Assert.Equal("note.txt", info.Name);
                // "hello" gives a length of 5 bytes, so the file holds the bare text with no
                // byte-order mark or other prefix.
                Assert.Equal(5, info.Length);
                using (DataCache read = SmartFileManager.ReadFile(file, false))
                {
                    Assert.Equal("hello", read.GetText());
                    // The extension in the metadata comes from the file name.
                    Assert.Equal(".txt", read.Metadata.FileExtension);
                }

                SmartFileManager.DeleteFile(file);
                Assert.Empty(SmartFileManager.GetFilesUri(directory));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void DataCacheKeepsSmallDataInMemoryAndLargeDataInAnOwnedFile()
        {
            using (DataCache small = DataCache.CreateFromByteArray(new byte[] { 1, 2, 3 }))
            {
                // Three bytes stay in memory.
                Assert.False(small.IsStoreInFile);
                Assert.Equal("AQID", small.GetBase64());
            }

            // 2000 characters are past the in-memory limit, so the cache stores them in a file it
            // owns.
            string text = new string('x', 2000);
            string path;
            using (DataCache large = DataCache.CreateFromText(text))
            {
                Assert.True(large.IsStoreInFile);
                // The path is kept so the test can check after Dispose that the owned file was
                // deleted.
                path = large.DataFilePath;
                Assert.Equal(text, large.GetText());
                Assert.Equal(2000, large.Length);

                // A compressed copy forced into memory has the same Hash, so the hash depends on
                // the content and not on where it is stored.
                using (DataCache copy = DataCache.CreateFromCompressedBase64String(large.GetCompressedBase64(), DataCacheStoreMode.ForceToStoreInMemory))
                {
                    Assert.Equal(text, copy.GetText());
                    Assert.Equal(large.Hash, copy.Hash);
                }
            }

            Assert.False(File.Exists(path));
        }

        [Fact]
        public void DataCacheFromCallerFileDeletesItOnlyWhenAsked()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "kept");
                // With false the caller's file is left in place; with true (285) disposing the
                // cache deletes it.
                DataCache.CreateFromFile(path, false).Dispose();
                Assert.True(File.Exists(path));

                DataCache.CreateFromFile(path, true).Dispose();
                Assert.False(File.Exists(path));
                // The shared Empty cache cannot be moved to a file.
                Assert.Throws<InvalidOperationException>(() => DataCache.Empty.ForceToStoreAsFile());
            }
            finally
            {
                // File.Delete does not throw when the file is already gone, as it is after 285.
                File.Delete(path);
            }
        }
    }
}
