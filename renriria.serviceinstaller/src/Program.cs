/*
 * Parses command-line switches and installs or uninstalls a Windows service through the Services
 * helper. A lone /i or /u acts at once with a fixed name and a null location. Otherwise /i, /u and
 * /n each take the next argument as their value, and the combination is checked before any service
 * call. Any exception, including bad syntax, prints its message and the usage text.
 */
using System;
using renriria.helpers;
namespace renriria.serviceinstaller
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                if (args.Length == 1 && args[0].ToLower() == "/i")
                {
                    installService("DB Library Service", null);
                    return;
                }
                if (args.Length == 1 && args[0].ToLower() == "/u")
                {
                    uninstallService(null);
                    return;
                }
                int count = 0;
                String location = string.Empty;
                String service_name = string.Empty;
                bool uninstall = false;
                // All arguments are read, so /n counts before or after /i or /u.
                foreach (string arg in args)
                {
                    if (arg.ToLower() == "/i")
                    {
                        // If a switch is the last argument, args[count + 1] throws, and the catch
                        // below prints usage.
                        location = args[count + 1];
                    }
                    else if (arg.ToLower() == "/u")
                    {
                        uninstall = true;
                        location = args[count + 1];
                    }
                    else if (arg.ToLower() == "/n")
                    {
                        service_name = args[count + 1];
                    }
                    count += 1;
                }
                // Install needs a location ending in .exe in any case and a name of at least three
                // characters; for example, "/i C:\app.EXE /n abc" installs "abc". Uninstall
                // ignores the name.
                if (!uninstall && location.ToLower().EndsWith(".exe") && service_name.Length > 2)
                {
                    installService(service_name, location);
                }
                else if (uninstall && location.ToLower().EndsWith(".exe"))
                {
                    uninstallService(location);
                }
                else
                {
                    throw new Exception("Invalid Syntax");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                Console.WriteLine();
                Console.WriteLine("Utility for installing and uninstalling windows service");
                Console.WriteLine("To install a service.");
                Console.WriteLine("Syntax: /i [EXE location] /n [Service Name]");
                Console.WriteLine("To uninstall a service.");
                Console.WriteLine("Syntax: /u [EXE location] /n [Service Name]");
            }
        }

        static private void installService(string name, string location)
        {
            // Only the location reaches InstallService; the name is used by the next two calls,
            // which run after it.
            Services.InstallService(location, null);
            Services.ChangeServiceStartType(name, Services.StartupTypeOptions.Automatic);
            Services.StartService(name, 5000);
        }
        static private void uninstallService(string location)
        {
            // Uninstall gets only the location, so a parsed /n value is not passed here.
            Services.UninstallService(location, null);
        }

    }
}
