// Stand-in for "DB Library Service", another program of the product and the default service of
// renririaserviceinstaller: it declares its service and installer, and does no work.
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace DBLibraryService
{
    public class Service : ServiceBase
    {
        public Service()
        {
            ServiceName = "DB Library Service";
        }

        static void Main()
        {
            Run(new Service());
        }
    }

    [RunInstaller(true)]
    public class ServiceSetup : Installer
    {
        public ServiceSetup()
        {
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller { ServiceName = "DB Library Service" });
        }
    }
}
