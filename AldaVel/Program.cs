/*
 * Entry point: runs CommandLine.Read and discards its result.
 */
using System;

namespace AldaVel
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            CommandLine.Read();
        }
    }
}
