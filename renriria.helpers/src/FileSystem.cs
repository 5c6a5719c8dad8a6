/*
 * Resolves and creates the application's folders under the user's Music folder and the common
 * application data folder, and offers file helpers over them: error and update logs, download
 * cleanup, directory copy and clear, Base64 text and random numbers. Most path properties create
 * their folder on every read, so callers can use the returned path directly. Error text goes
 * through Debug to Error.txt under Logs, and ReadErrorInfo drains it. Update version and arguments
 * are written to and read from Version.txt under Updates.
 */
using renriria.helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace renriria.helpers
{
    public class FileSystem
    {
        public string ProgramFilesPathMaster
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\Digi Blue";
            }
        }

        /// <summary>
        /// Every read checks for the folder and creates it if it is missing. InProgressPath and
        /// ReadyPath build on this path, so reading either of them also creates this parent first.
        /// </summary>
        public string MusicFolderPath
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) + "\\Youtube CD Creator";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public string InProgressPath
        {
            get
            {
                string path = MusicFolderPath + "\\Temp";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public string ReadyPath
        {
            get
            {
                string path = MusicFolderPath + "\\Ready";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// Shared across users of the machine, unlike MusicFolderPath. LogPath and UpdatePath nest
        /// under it, so reading either creates both levels.
        /// </summary>
        public string ProgramDataPath
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Youtube CD Creator";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public string LogPath
        {
            get
            {
                string path = ProgramDataPath + "\\Logs";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public string UpdatePath
        {
            get
            {
                string path = ProgramDataPath + "\\Updates";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public struct ErrorInfo
        {
            public string Error;
            public bool Found;
        }

        /// <summary>
        /// Unlike the folder properties above, this and ProgramFilesPathMaster only build a path
        /// and create nothing.
        /// </summary>
        public string ProgramFilesPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\Digi Blue\\Youtube CD Creator";
            }
        }


        /// <summary>
        /// Points at ffmpeg.exe in the same folder as the running assembly. CodeBase is a file URI,
        /// so it goes through Uri.LocalPath to get a plain Windows path before its directory is
        /// taken.
        /// </summary>
        public string FFMPEGPath
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), "ffmpeg.exe");
            }
        }

        /// <summary>
        /// Deletes the folder with all its contents. Returns false for a null, empty or missing
        /// path and when the delete throws, and true only when the delete completes.
        /// </summary>
        public bool DeleteFolder(string directoryPath)
        {
            if (string.IsNullOrEmpty(directoryPath) || !Directory.Exists(directoryPath)) return false;
            try
            {
                Directory.Delete(directoryPath, true);
                return true;
            }
            catch
            {
                // Do Nothing.
            }
            return false;
        }

        /// <summary>
        /// Writes line1 then line2 to Version.txt, in the order ReadVersionInfo reads them back:
        /// version first, then arguments.
        /// </summary>
        public void AppendToUpdateLog(string line1, string line2)
        {
            var path = this.UpdatePath + "\\Version.txt";
            if (!File.Exists(this.UpdatePath))
            {
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.WriteLine(line1);
                    sw.WriteLine(line2);
                }
            }
            else
            {
                using (StreamWriter sw = File.AppendText(path))
                {
                    sw.WriteLine(line1);
                    sw.WriteLine(line2);
                }
            }
        }



        public struct VersionInfo
        {
            public string Version;
            public string Arguments;
            public bool Found;
        }

        /// <summary>
        /// Builds the update-check address by appending the value from Version.Get() as the
        /// currentVersion query value.
        /// </summary>
        public string WebServiceUpdateUrl()
        {
            string url = "http://updates.example/ghost/api/v0.1/checkforupdate/?currentVersion=" + Version.Get();
            this.Debug("Url: " + url, false);
            return url;
        }

        /// <summary>
        /// Empties the Temp and Ready folders, deleting files first and then subfolders
        /// recursively. Each folder has its own try, so a failure in Temp still lets Ready be
        /// cleared, and errors are swallowed.
        /// </summary>
        public void ClearDownloads()
        {
            try { 
            DirectoryInfo directory = new DirectoryInfo(InProgressPath);
            foreach (FileInfo file in directory.GetFiles()) file.Delete();
            
            foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
            }
            catch (Exception ex) { }
            try { 
            DirectoryInfo directory = new DirectoryInfo(ReadyPath);
            foreach (FileInfo file in directory.GetFiles()) file.Delete();
            
            foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Only isError true reaches the log; calls passing false, such as those in
        /// WebServiceUpdateUrl, ReadVersionInfo and ClearDirectory, write nothing.
        /// </summary>
        public void Debug(string text, bool isError)
        {
            if (isError)
            {
                AppendToLog(text);
            }
        }

        /// <summary>
        /// Creates Error.txt on first use and appends afterwards, one line per call. LogPath
        /// creates the Logs folder first if needed.
        /// </summary>
        public void AppendToLog(string text)
        {
            var path = this.LogPath + "\\Error.txt";
            if (!File.Exists(path))
            {
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.WriteLine(text);
                }
            }
            else
            {
                using (StreamWriter sw = File.AppendText(path))
                {
                    sw.WriteLine(text);
                }
            }
        }
        /// <summary>
        /// Joins every line of Error.txt into one string, each prefixed with a space, so lines a
        /// and b give " a b". It then empties the file so the same errors are not reported twice. A
        /// missing or unreadable file yields Found false and an empty Error.
        /// </summary>
        public ErrorInfo ReadErrorInfo()
        {
            // Create an instance of StreamReader to read from a file.

            var info = new ErrorInfo();
            info.Found = false;
            info.Error = String.Empty;


            int counter = 0;
            string line;
            try
            {
                System.IO.StreamReader file = new System.IO.StreamReader(this.LogPath + "\\Error.txt");
                while ((line = file.ReadLine()) != null)
                {
                    info.Found = true;
                    info.Error += " " + line;
                    counter++;
                }
                file.Close();
                System.IO.File.WriteAllText(this.LogPath + "\\Error.txt", string.Empty);
            }
            catch (Exception ex)
            {
                info.Found = false;
                info.Error = String.Empty;
            }
            return info;
        }

        public VersionInfo ReadVersionInfo()
        {
            // Create an instance of StreamReader to read from a file.

            var info = new VersionInfo();
            info.Found = false;
            info.Version = String.Empty;
            info.Arguments = String.Empty;


            int counter = 0;
            string line;
            try
            {
                System.IO.StreamReader file = new System.IO.StreamReader(this.UpdatePath + "\\Version.txt");
                while ((line = file.ReadLine()) != null && counter <= 2)
                {
                    if (counter == 0)
                    {
                        info.Found = true;
                        info.Version = line;
                    }
                    else if (counter == 1)
                    {
                        info.Arguments = line;
                    }

                    counter++;
                }
                file.Close();
            }
            catch (Exception ex)
            {
                // A missing file or a read error resets all fields, so callers see Found false.
                // The message goes to Debug with isError false and is not logged.
                info.Found = false;
                info.Version = String.Empty;
                info.Arguments = String.Empty;
                this.Debug("Error: " + ex.Message, false);
            }
            return info;
        }

        /// <summary>
        /// max is exclusive, so RandomNumber(1, 4) returns 1, 2 or 3. A new Random is created on
        /// each call.
        /// </summary>
        public int RandomNumber(int min, int max)
        {
            Random random = new Random();
            return random.Next(min, max);
        }
        /// <summary>
        /// Encodes the UTF-8 bytes of the text, so "hi" becomes aGk=; DecodeStringFromBase64
        /// reverses this.
        /// </summary>
        public string EncodeStringToBase64(string stringToEncode)
        {
            return System.Convert.ToBase64String(ASCIIEncoding.UTF8.GetBytes(stringToEncode));
        }

        public string DecodeStringFromBase64(string stringToDecode)
        {
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(stringToDecode));
        }

        /// <summary>
        /// Empties the folder but keeps any file named setup.msi and any subfolder named updates,
        /// compared case-insensitively through ToLower. Other subfolders are deleted recursively.
        /// Nothing here catches errors, so a missing folder or a failed delete throws to the
        /// caller.
        /// </summary>
        public void ClearDirectory(string path)
        {
            this.Debug("Clear Directory: " + path, false);
            DirectoryInfo directory = new DirectoryInfo(path);
            foreach (FileInfo file in directory.GetFiles())
            {
                if (file.Name.ToLower() != "setup.msi")
                {
                    file.Delete();
                }
            }
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                if (subDirectory.Name.ToLower() != "updates")
                {
                    subDirectory.Delete(true);
                }
            }
        }
        public void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            this.Debug("Copy Directory. From: " + sourceDirName + " To: " + destDirName, false);
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            // A missing source throws DirectoryNotFoundException before anything is created at the
            // destination.
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // Overwrite is false, so an existing file of the same name in the destination
                // makes CopyTo throw and stops the copy partway.
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // Each recursive call creates its own destination subfolder and passes
                    // copySubDirs on, so the whole tree is copied.
                    this.DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
    }
}
