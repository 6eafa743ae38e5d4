using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Enterprise.Tests
{
    // Tests that open windows or start the built programs run one at a time.
    [CollectionDefinition("Programs", DisableParallelization = true)]
    public class ProgramsCollection { }

    static class Programs
    {
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Enterprise.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        public static string Data(string name) => Path.Combine(Root, "tests", "data", name);

        // Runs a built program under Mono as a user does; a program still running after the
        // timeout (a window waiting for a click) is killed and gives -1.
        public static int Run(string part, string exe, string args, int timeoutMs = 60000)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Root, part, "bin", "Debug", "net48", exe) + "\" " + args)
            {
                UseShellExecute = false,
                WorkingDirectory = Root,
            };
            using (var p = Process.Start(psi))
            {
                if (p.WaitForExit(timeoutMs))
                    return p.ExitCode;
                p.Kill();
                return -1;
            }
        }
    }
}
