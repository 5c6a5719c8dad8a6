/*
 * Converts a media file to WAV by running ffmpeg, located through FileSystem.FFMPEGPath, as a
 * hidden child process with the arguments -i "input" "output"; both paths are quoted so that paths
 * with spaces stay whole.
 */
using System;
using System.IO;
using System.Linq;
using NAudio;
using NAudio.Wave;
using System.Diagnostics;

namespace renriria.helpers
{
    public class Converter
    {


        public FileSystem FileSystem = new FileSystem();
        public void ToWavFormat(string pathToMp4, string pathToWav)
        {
            Process process = new Process();
            
            // Stop the process from opening a new window
            process.StartInfo.UseShellExecute = false;   
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.FileName = FileSystem.FFMPEGPath;
            String commands = String.Format("-i \"{0}\" \"{1}\"", pathToMp4, pathToWav);
            process.StartInfo.Arguments = commands;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.CreateNoWindow = true;

            try
            {
                if (!process.Start())
                {
                    return;
                }
                StreamReader reader = process.StandardError;
                // Standard error is redirected, so it is read line by line until ffmpeg closes it.
                // This keeps the pipe from filling up and blocking ffmpeg, and the method returns
                // only after that output ends.
                while (reader.ReadLine() != null)
                {
                }
            }
            catch (Exception)
            {
                throw;
            }

            // Release the resources held by the process.
            try { process.Close(); }
            catch (Exception) { }
        }
    }
}
