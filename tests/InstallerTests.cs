/*
 * Drives the service installer's Main through reflection and checks both what it prints and the
 * service state that sc.exe leaves behind. Each test instance points SC_ROOT at its own GUID-named
 * folder, where sc.exe keeps one file per service whose lines are the quoted binary path, the
 * start type and the state; State reads that file and gives null once the service is deleted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using renriria.helpers;
using Xunit;

namespace renriria.tests
{
    /// <summary>
    /// Runs the installer's own entry point against the stand-in SCM (stubs/sc.exe on PATH) in a
    /// fresh folder.
    /// </summary>
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// The default service executable beside the tests, used wherever a test passes an explicit
        /// path.
        /// </summary>
        static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB Library Service.exe");
        const string Service = "DB Library Service";
        readonly string root = Path.Combine(Path.GetTempPath(), "sc-" + Guid.NewGuid());

        public InstallerTests()
        {
            Environment.SetEnvironmentVariable("SC_ROOT", root);
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Console output is redirected only for the call and restored in finally, so an exception
        /// from Main still leaves the console intact; the args array goes inside an object array
        /// because Main takes one string[] parameter.
        /// </summary>
        static string Run(params string[] args)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assembly.Load("renririaserviceinstaller").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        string[] State()
        {
            string path = Path.Combine(root, Service);
            return File.Exists(path) ? File.ReadAllLines(path) : null;
        }

        [Theory]
        [InlineData("/n", Service, "/i", null)]
        [InlineData("/i", null, "/n", Service)]
        public void InstallsStartsAndUninstalls(string first, string firstValue, string second, string secondValue)
        {
            // Flag order does not matter: a null value is replaced by the executable path, and a
            // successful install prints nothing, sets automatic start and leaves the service
            // RUNNING.
            Assert.Equal("", Run(first, firstValue ?? Exe, second, secondValue ?? Exe));
            Assert.Equal(new[] { "\"" + Exe + "\"", "auto", "RUNNING" }, State());
            Assert.Equal("", Run("/u", Exe, "/n", Service));
            Assert.Null(State());
        }

        [Fact]
        public void SingleFlagsActOnTheDefaultService()
        {
            // Upper-case /I is accepted, and without a path both flags act on the default
            // executable.
            Assert.Equal("", Run("/I"));
            Assert.Equal("RUNNING", State()[2]);
            Assert.Equal("", Run("/u"));
            Assert.Null(State());
        }

        [Fact]
        public void InstallingTwicePrintsScErrorAndUsage()
        {
            Run("/n", Service, "/i", Exe);
            // The second create fails in sc, and its trimmed output is printed after "Error: "
            // together with the usage text.
            string output = Run("/n", Service, "/i", Exe);
            Assert.StartsWith("Error: [SC] CreateService FAILED 1073:", output);
            Assert.Contains("The specified service already exists.", output);
            Assert.Contains("Syntax: /i [EXE location] /n [Service Name]", output);
        }

        [Fact]
        public void StartServiceTimesOutWhenTheServiceNeverRuns()
        {
            Directory.CreateDirectory(root);
            // A script placed first on PATH and made executable answers every sc call with
            // START_PENDING, so StartService polls until the 300 ms limit passes; PATH is restored
            // in finally.
            File.WriteAllText(Path.Combine(root, "sc.exe"), "#!/bin/sh\necho 'STATE : 2  START_PENDING'\n");
            Process.Start("chmod", "+x \"" + Path.Combine(root, "sc.exe") + "\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", root + Path.PathSeparator + path);
            try
            {
                Assert.Throws<System.ServiceProcess.TimeoutException>(() => Services.StartService(Service, 300));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Theory]
        [InlineData("Invalid Syntax", "/i", "service.exe")]
        [InlineData("Invalid Syntax", "/n", "DB", "/i", "service.exe")]
        [InlineData("Invalid Syntax", "/i", "service.txt", "/n", "DB Library Service")]
        [InlineData("Index was outside the bounds of the array.", "/n")]
        public void WrongInputPrintsErrorAndUsage(string message, params string[] args)
        {
            string output = Run(args);
            Assert.StartsWith("Error: " + message + Environment.NewLine + Environment.NewLine, output);
            Assert.Contains("Syntax: /u [EXE location] /n [Service Name]", output);
            Assert.Null(State());
        }
    }
}
