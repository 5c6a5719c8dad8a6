/*
 * Wraps the service control command line so that a service executable can be installed,
 * reconfigured, started and removed. Install and uninstall resolve the executable path, load it by
 * reflection to find the service names its installer classes declare, and issue one sc command per
 * name. Every command goes through RunSc, which turns a non-zero exit into an exception carrying
 * sc's output, and StartService then polls sc query until the service reports RUNNING.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;

namespace renriria.helpers
{
    /// <summary>
    /// Installs, configures, starts and uninstalls Windows services through the Service Control
    /// Manager's command-line client, sc.exe, found on PATH.
    /// </summary>
    public class Services
    {
        public enum StartupTypeOptions { Automatic, Manual, Disabled }

        /// <summary>
        /// Creates each service that the installers of the .exe declare, under serviceName when
        /// given. A null location is the default service, beside this program.
        /// </summary>
        public static void InstallService(string location, string serviceName)
        {
            location = ServiceLocation(location);
            foreach (string name in ServiceNames(location, serviceName))
            {
                // The binPath value wraps the path in escaped quotes, so sc stores it quoted and a
                // path with spaces, such as the default one, stays a single argument.
                RunSc(String.Format("create \"{0}\" binPath= \"\\\"{1}\\\"\"", name, location));
            }
        }

        public static void UninstallService(string location, string serviceName)
        {
            foreach (string name in ServiceNames(ServiceLocation(location), serviceName))
            {
                RunSc(String.Format("delete \"{0}\"", name));
            }
        }

        public static void ChangeServiceStartType(string name, StartupTypeOptions startupType)
        {
            // Indexed by the enum's ordinal: Automatic 0 gives auto, Manual 1 demand, Disabled 2
            // disabled; a cast value outside 0 to 2 throws IndexOutOfRangeException.
            string[] values = { "auto", "demand", "disabled" };
            RunSc(String.Format("config \"{0}\" start= {1}", name, values[(int)startupType]));
        }

        /// <summary>
        /// Starts the service and waits until it runs; throws TimeoutException when it does not
        /// within timeoutMilliseconds.
        /// </summary>
        public static void StartService(string name, int timeoutMilliseconds)
        {
            RunSc(String.Format("start \"{0}\"", name));
            // The clock starts after sc start returns, and the limit is checked only after a query
            // without RUNNING, so the wait can overrun it by one sleep plus one query; a failing
            // query throws from RunSc instead.
            Stopwatch watch = Stopwatch.StartNew();
            while (!RunSc(String.Format("query \"{0}\"", name)).Contains("RUNNING"))
            {
                if (watch.ElapsedMilliseconds > timeoutMilliseconds)
                {
                    throw new System.ServiceProcess.TimeoutException("Service " + name + " did not start within " + timeoutMilliseconds + " ms.");
                }
                Thread.Sleep(100);
            }
        }

        private static string ServiceLocation(string location)
        {
            // A null location becomes the default executable in the program's base directory;
            // GetFullPath also makes a relative path absolute against the current directory.
            return Path.GetFullPath(location ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB Library Service.exe"));
        }

        private static List<string> ServiceNames(string location, string serviceName)
        {
            var names = new List<string>();
            // LoadFrom loads the executable into this process; only types marked
            // RunInstaller(true) are instantiated, which needs a public parameterless constructor,
            // and only their ServiceInstaller children yield names.
            foreach (Type type in Assembly.LoadFrom(location).GetTypes())
            {
                var attribute = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (attribute == null || !attribute.RunInstaller)
                {
                    continue;
                }
                foreach (Installer installer in ((Installer)Activator.CreateInstance(type)).Installers)
                {
                    if (installer is ServiceInstaller serviceInstaller)
                    {
                        // A given serviceName replaces every declared name; with no installers the
                        // list is empty and install or uninstall runs no sc command.
                        names.Add(serviceName ?? serviceInstaller.ServiceName);
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Runs sc.exe and returns its output; a non-zero exit code throws with that output.
        /// </summary>
        private static string RunSc(string arguments)
        {
            Process process = new Process();
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.FileName = "sc.exe";
            process.StartInfo.Arguments = arguments;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.CreateNoWindow = true;
            process.Start();
            // Standard output is read to the end before waiting so the child cannot block on a
            // full pipe; standard error is not captured, so the exception text holds only stdout.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new Exception(output.Trim());
            }
            return output;
        }
    }
}
