/*
 * Checks Program.UnZip against small archives built in a fresh temporary folder for each test:
 * folder entries, files whose folder has no entry, an entry whose name climbs out of the target, a
 * missing or truncated archive, a password-protected archive and a file that is already there.
 * xUnit makes a new instance per test, so the constructor gives each test its own folder and
 * Dispose deletes it with everything under it. Bad archives are expected to make UnZip return
 * false.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace UnZiper.Tests
{
    public class ProgramTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "UnZiperTests", Guid.NewGuid().ToString("N"));

        public ProgramTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Writes update.zip from alternating name and text arguments, so each test holds one
        /// archive. A null text writes an entry with no data, which is a folder entry when the name
        /// ends in a slash, and a null password leaves the entries unencrypted.
        /// </summary>
        private string Zip(string password, params string[] namesAndTexts)
        {
            string zip = Path.Combine(_dir, "update.zip");
            using (var output = new ZipOutputStream(File.Create(zip)))
            {
                output.Password = password;
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                {
                    output.PutNextEntry(new ZipEntry(namesAndTexts[i]));
                    if (namesAndTexts[i + 1] != null)
                    {
                        byte[] data = Encoding.UTF8.GetBytes(namesAndTexts[i + 1]);
                        output.Write(data, 0, data.Length);
                    }
                }
            }
            return zip;
        }

        /// <summary>
        /// The extraction folder is not created beforehand, except in the replacement test, so
        /// UnZip has to create it itself.
        /// </summary>
        private string Target
        {
            get { return Path.Combine(_dir, "tempExe"); }
        }

        [Fact]
        public void UnZip_ExtractsFolderEntryAndTheFileInside()
        {
            string zip = Zip(null, "sub/", null, "sub/a.txt", "inside", "top.txt", "top");

            Assert.True(Program.UnZip(zip, Target));

            Assert.True(Directory.Exists(Path.Combine(Target, "sub")));
            Assert.Equal("inside", File.ReadAllText(Path.Combine(Target, "sub", "a.txt")));
            Assert.Equal("top", File.ReadAllText(Path.Combine(Target, "top.txt")));
        }

        [Fact]
        public void UnZip_ExtractsAFileWhoseFolderHasNoEntry()
        {
            string zip = Zip(null, "sub/deeper/a.txt", "inside");

            Assert.True(Program.UnZip(zip, Target));

            Assert.Equal("inside", File.ReadAllText(Path.Combine(Target, "sub", "deeper", "a.txt")));
        }

        [Fact]
        public void UnZip_SkipsAnEntryThatLeavesTheFolder()
        {
            // Since Target is _dir/tempExe, the entry "../x" would land at _dir/x, which is the
            // file checked below.
            string zip = Zip(null, "../x", "outside", "a.txt", "inside");

            Assert.True(Program.UnZip(zip, Target));

            Assert.False(File.Exists(Path.Combine(_dir, "x")));
            Assert.Equal("inside", File.ReadAllText(Path.Combine(Target, "a.txt")));
        }

        [Fact]
        public void UnZip_MissingArchive_ReturnsFalse()
        {
            Assert.False(Program.UnZip(Path.Combine(_dir, "none.zip"), Target));
        }

        [Fact]
        public void UnZip_DamagedArchive_ReturnsFalse()
        {
            // Halving the file cuts off the zip's central directory at its end, along with part of
            // the entry's data.
            string zip = Zip(null, "a.txt", new string('a', 4000) + Guid.NewGuid());
            byte[] bytes = File.ReadAllBytes(zip);
            Array.Resize(ref bytes, bytes.Length / 2);
            File.WriteAllBytes(zip, bytes);

            Assert.False(Program.UnZip(zip, Target));
        }

        [Fact]
        public void UnZip_EncryptedArchive_NeedsItsPassword()
        {
            string zip = Zip("secret", "a.txt", "inside");

            // The failed attempt uses its own folder, so nothing it leaves behind can affect the
            // later check under Target.
            Assert.False(Program.UnZip(zip, Path.Combine(_dir, "nopassword")));
            Assert.True(Program.UnZip(zip, Target, "secret"));
            Assert.Equal("inside", File.ReadAllText(Path.Combine(Target, "a.txt")));
        }

        [Fact]
        public void UnZip_ReplacesAFileAlreadyThere()
        {
            Directory.CreateDirectory(Target);
            // The old text is longer than the new one, so a write that did not truncate the file
            // would leave "new" followed by old characters, and the equality check would fail.
            File.WriteAllText(Path.Combine(Target, "a.txt"), "an older and longer text");
            string zip = Zip(null, "a.txt", "new");

            Assert.True(Program.UnZip(zip, Target));

            Assert.Equal("new", File.ReadAllText(Path.Combine(Target, "a.txt")));
        }
    }
}
