/*
 * Exercises the helpers library against the real file system and an ffmpeg on PATH: browser
 * navigation and history, mp4-to-wav conversion, the folders, logs and update URL of FileSystem,
 * recursive folder copying and clearing, and the Base64 and random helpers. Each test works on one
 * FileSystem instance and, where it needs scratch files, a temp folder unique to the instance that
 * Dispose deletes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using renriria.helpers;
using Xunit;

namespace renriria.tests
{
    public class HelpersTests : IDisposable
    {
        readonly FileSystem fileSystem = new FileSystem();
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own GUID-named folder and
        /// cannot see another test's files.
        /// </summary>
        readonly string temp = Path.Combine(Path.GetTempPath(), "renriria " + Guid.NewGuid());

        public void Dispose()
        {
            if (Directory.Exists(temp))
            {
                Directory.Delete(temp, true);
            }
        }

        [Fact]
        public void ChromiumShowsStartAddressAndNavigates()
        {
            var parent = new Panel();
            var address = new ToolStripTextBox();
            var chromium = new Chromium();
            chromium.Initialise(parent.Controls, address, "https://www.youtube.com");
            Assert.Equal("https://www.youtube.com", address.Text);
            Assert.Same(chromium.Browser, parent.Controls[0]);
            Assert.Equal(DockStyle.Fill, chromium.Browser.Dock);

            chromium.Navigate("example.com");
            Assert.Equal("http://example.com", chromium.Address());
            chromium.Navigate("HTTPS://example.org/a");
            Assert.Equal("HTTPS://example.org/a", chromium.Address());
            chromium.Navigate("funny cats");
            Assert.Equal("https://www.youtube.com/results?search_query=funny%20cats", chromium.Address());
            chromium.Navigate("the end.");
            Assert.Equal("https://www.youtube.com/results?search_query=the%20end.", chromium.Address());

            // History is start page, example.com, example.org, funny cats, the end.: two Backs
            // land on the third entry, Forward on the fourth, and Reload leaves the address
            // unchanged.
            chromium.Back();
            chromium.Back();
            Assert.Equal("HTTPS://example.org/a", chromium.Address());
            chromium.Forward();
            chromium.Reload();
            Assert.Equal("https://www.youtube.com/results?search_query=funny%20cats", chromium.Address());
        }

        [Fact]
        public void ConvertsMp4ToWav()
        {
            Directory.CreateDirectory(temp);
            string mp4 = Path.Combine(temp, "in.mp4"), wav = Path.Combine(temp, "out.wav");
            // Builds a half-second input with a sine audio track and a 32 by 32 video track;
            // -shortest stops at the shorter of the two.
            Process.Start("ffmpeg", "-v error -f lavfi -i sine=d=0.5 -f lavfi -i color=s=32x32:d=0.5 -shortest \"" + mp4 + "\"").WaitForExit();
            new Converter().ToWavFormat(mp4, wav);
            // A wav file starts with the RIFF header, so its first four characters prove the
            // output format.
            Assert.Equal("RIFF", File.ReadAllText(wav).Substring(0, 4));

            // Moving ffmpeg aside makes the converter's process start fail with Win32Exception;
            // the finally moves it back so later tests still find it.
            string ffmpeg = fileSystem.FFMPEGPath;
            File.Move(ffmpeg, ffmpeg + ".away");
            try { Assert.Throws<System.ComponentModel.Win32Exception>(() => new Converter().ToWavFormat(mp4, wav)); }
            finally { File.Move(ffmpeg + ".away", ffmpeg); }
        }

        [Fact]
        public void PathGettersCreateTheirFolders()
        {
            string music = fileSystem.MusicFolderPath;
            // Paths are joined with backslashes, and merely reading each getter below must create
            // its folder.
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) + "\\Youtube CD Creator", music);
            Assert.Equal(music + "\\Temp", fileSystem.InProgressPath);
            Assert.Equal(fileSystem.ProgramDataPath + "\\Logs", fileSystem.LogPath);
            foreach (string path in new[] { fileSystem.InProgressPath, fileSystem.ReadyPath, fileSystem.LogPath, fileSystem.UpdatePath })
            {
                Assert.True(Directory.Exists(path), path);
            }
        }

        [Fact]
        public void ErrorLogKeepsErrorsUntilRead()
        {
            // Reading first empties any error left by earlier runs, since a read consumes the log;
            // a Debug call with false adds nothing that counts as an error.
            fileSystem.ReadErrorInfo();
            fileSystem.Debug("not an error", false);
            Assert.False(fileSystem.ReadErrorInfo().Found);
            fileSystem.Debug("a", true);
            fileSystem.AppendToLog("b");
            FileSystem.ErrorInfo info = fileSystem.ReadErrorInfo();
            Assert.True(info.Found);
            // Each entry is appended with a leading space, so a then b reads " a b", and the
            // following read finds nothing.
            Assert.Equal(" a b", info.Error);
            Assert.False(fileSystem.ReadErrorInfo().Found);

            // With Error.txt gone the read returns an ErrorInfo with an empty Error and Found
            // false, compared by value.
            File.Delete(fileSystem.LogPath + "\\Error.txt");
            Assert.Equal(new FileSystem.ErrorInfo { Error = "" }, fileSystem.ReadErrorInfo());
        }

        [Fact]
        public void UpdateLogAndUrl()
        {
            // Of two update entries, the last one written is the one returned.
            fileSystem.AppendToUpdateLog("1.2.3", "/quiet");
            fileSystem.AppendToUpdateLog("1.2.4", "/silent");
            FileSystem.VersionInfo info = fileSystem.ReadVersionInfo();
            Assert.True(info.Found);
            Assert.Equal("1.2.4", info.Version);
            Assert.Equal("/silent", info.Arguments);
            Assert.Equal("1.0.0.0", renriria.helpers.Version.Get());
            Assert.EndsWith("checkforupdate/?currentVersion=1.0.0.0", fileSystem.WebServiceUpdateUrl());
        }

        string MakeTree(string name)
        {
            // Builds a tree with setup.msi and a.txt at the top, u.txt in updates and d.txt two
            // levels down, each file holding its own relative path as text.
            string root = Path.Combine(temp, name);
            Directory.CreateDirectory(Path.Combine(root, "updates"));
            Directory.CreateDirectory(Path.Combine(root, "sub", "deep"));
            foreach (string file in new[] { "setup.msi", "a.txt", "updates/u.txt", "sub/deep/d.txt" })
            {
                File.WriteAllText(Path.Combine(root, file), file);
            }
            return root;
        }

        [Fact]
        public void FolderWork()
        {
            string source = MakeTree("source"), copy = Path.Combine(temp, "copy");
            fileSystem.DirectoryCopy(source, copy, true);
            Assert.Equal("sub/deep/d.txt", File.ReadAllText(Path.Combine(copy, "sub", "deep", "d.txt")));
            // A missing source throws DirectoryNotFoundException rather than copying nothing.
            Assert.Throws<DirectoryNotFoundException>(() => fileSystem.DirectoryCopy(Path.Combine(temp, "none"), copy, true));

            // ClearDirectory removes a.txt and the sub tree but keeps setup.msi and the updates
            // folder with its contents.
            fileSystem.ClearDirectory(copy);
            Assert.Equal(new[] { Path.Combine(copy, "setup.msi") }, Directory.GetFiles(copy));
            Assert.Equal(new[] { Path.Combine(copy, "updates") }, Directory.GetDirectories(copy));
            Assert.True(File.Exists(Path.Combine(copy, "updates", "u.txt")));

            // DeleteFolder returns true when it removed the folder and false when the folder was
            // already gone.
            Assert.True(fileSystem.DeleteFolder(source));
            Assert.False(Directory.Exists(source));
            Assert.False(fileSystem.DeleteFolder(source));

            File.WriteAllText(Path.Combine(fileSystem.ReadyPath, "r.wav"), "");
            Directory.CreateDirectory(Path.Combine(fileSystem.InProgressPath, "part"));
            // ClearDownloads empties both the ready and in-progress folders, files and subfolders
            // alike, but leaves the in-progress folder itself in place.
            fileSystem.ClearDownloads();
            Assert.Empty(Directory.GetFileSystemEntries(fileSystem.ReadyPath));
            Assert.Empty(Directory.GetFileSystemEntries(fileSystem.InProgressPath));
            Assert.True(Directory.Exists(fileSystem.InProgressPath));
        }

        [Fact]
        public void Base64AndRandomNumber()
        {
            Assert.Equal("aGk=", fileSystem.EncodeStringToBase64("hi"));
            Assert.Equal("hi", fileSystem.DecodeStringFromBase64("aGk="));
            // Decoding text that is not valid Base64 throws FormatException.
            Assert.Throws<FormatException>(() => fileSystem.DecodeStringFromBase64("not base64!"));
            for (int i = 0; i < 50; i++)
            {
                // The upper bound is exclusive: (1, 3) yields only 1 or 2, checked over fifty
                // draws, and (5, 6) always yields 5.
                Assert.InRange(fileSystem.RandomNumber(1, 3), 1, 2);
            }
            Assert.Equal(5, fileSystem.RandomNumber(5, 6));
        }
    }
}
