/*
 * A console program that takes a folder as its first argument and writes it into the machine
 * registry as the interface's install path. It then runs each Utils job once in a set order and
 * prints each result. It needs write access to HKEY_LOCAL_MACHINE, and args[0] throws when no
 * argument is given.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace WTMastercamInterface.Example
{
    /// <summary>
    /// Calls the jobs of Utils as the Mastercam interface does, with the given folder as install folder.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // GetFullPath makes the path absolute. TrimEnd('/') removes trailing forward slashes
            // only.
            string folder = System.IO.Path.GetFullPath(args[0]).TrimEnd('/');
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OBRETIX-Mastercam-Interface-X9.exe", "Path", folder);

            string installPath;
            // GetInstallPath returns success and hands the path back through installPath.
            Console.WriteLine("GetInstallPath: " + Utils.GetInstallPath(out installPath) + " '" + installPath + "'");
            Console.WriteLine("ExchangePathOK: " + Utils.ExchangePathOK());
            Console.WriteLine("GetMCToolDBPath: " + Utils.GetMCToolDBPath());
            Console.WriteLine("MCToolDBExists: " + Utils.MCToolDBExists());
            Console.WriteLine("GetToolAssemblyIdent(12123G55_1): " + Utils.GetToolAssemblyIdent("12123G55_1"));
            // One tool line, with fields in the order of the list header: Ident; Ver; T; D; H; R;
            // Operating Time.
            Console.WriteLine("CreateWTToolList: " + Utils.CreateWTToolList(new List<string> { "12123; 1; 5; 10; 5; 0; 30" }, "P100.nc", "Tools P100", "P100.NCP"));
            int exitCode;
            // exitCode receives the export program's exit code.
            Console.WriteLine("StartWTToolExport: " + Utils.StartWTToolExport(out exitCode) + ", exit code " + exitCode);
        }
    }
}
