using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace WTMastercamInterface
{
    using System.Windows.Forms;
    using System.Diagnostics;

    using Process = System.Diagnostics.Process;

    public static class Utils
    {
        /// <summary>
        /// Serves as both the message box caption and the section name read from the config file.
        /// </summary>
        const string myPrivProfile = "OBRETIX-Mastercam-Interface";
        const string mcToolDBAppName = "OBRETIX-Mastercam.tooldb";

        /// <summary>
        /// imports the API for the ini file
        /// </summary>
        /// <param name="section">section in ini file</param>
        /// <param name="key">key for value to read</param>
        /// <param name="def">default value</param>
        /// <param name="retVal">variable to write the read value to</param>
        /// <param name="size">length of retVal</param>
        /// <param name="filePath">path to ini file</param>
        /// <returns>lenght of retVal</returns>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);


        public static void OkMsgBox(string msg)
        {
            MessageBox.Show(msg, myPrivProfile);
        }

        public static bool YesNoMsgBox(string msg)
        {
            if (MessageBox.Show(msg, myPrivProfile, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// shows a dialog in which the user can enter a new tool number
        /// </summary>
        /// <param name="defaultToolNr">tool number that will be in the UserInput field when the dialog is shown</param>
        /// <returns>the new user input</returns>
        public static int AskUserForToolNumber(int defaultToolNr)
        {
            ToolNumberInputBox dlg = new ToolNumberInputBox(defaultToolNr);
            // The dialog result is not checked. The caller gets whatever the box holds after
            // closing, or 0 if it is not an integer.
            dlg.ShowDialog();
            return dlg.ToolNumber;
        }

        public static bool InstallPathOK()
        {
            string installPath;
            return Utils.GetInstallPath(out installPath);
        }

        public static bool ExchangePathOK()
        {
            string exchangePath;
            return Utils.GetExchangePath(out exchangePath);
        }

        public static bool StartWTToolExport(out int exitCode)
        {
            return StartProcess("OBRETIX-ToolExport.exe", out exitCode);
        }

        static bool StartWTMakeList(string arg)
        {
            int exitCode;

            return StartProcess("WTMakeList.exe", out exitCode, arg);
        }

        public static IntPtr GetMCToolDBPathCStr()
        {
            // The caller owns the returned unmanaged ANSI buffer and must release it with
            // Marshal.FreeHGlobal.
            return Marshal.StringToHGlobalAnsi(Utils.GetMCToolDBPath());
        }

        public static string GetMCToolDBPath()
        {
            string pathStr;
            // The result is not checked. On failure pathStr is empty, and Path.Combine then
            // returns just the file name.
            Utils.GetExchangePath(out pathStr);
            return Path.Combine(pathStr, mcToolDBAppName);
        }

        public static bool MCToolDBExists()
        {
            string db = GetMCToolDBPath();
            bool exists = File.Exists(db);
            if (!exists)
            {
                OkMsgBox("Mastercam tool database '" + db + "' doesn't exist.");

            }

            return exists;
        }

        static bool StartProcess(string exeToStart, out int exitCode, string arg = null)
        {
            try
            {
                string installPath;
                // GetInstallPath has already shown its own message on failure; nothing is started.
                if (!GetInstallPath(out installPath))
                {
                    exitCode = 2;
                    return false;
                }
                // without using the Process.Start because we want to wait for the turning tools
                // to be passed to MC
                using Process p = new Process();
                p.StartInfo = new ProcessStartInfo();
                p.StartInfo.FileName = Path.Combine(installPath, exeToStart);
                if (!string.IsNullOrEmpty(arg)) { p.StartInfo.Arguments = arg; }
                p.StartInfo.WorkingDirectory = installPath;
                p.Start();
                // This blocks the calling thread until the child exits. A true return means the
                // program started and ended, whatever its exit code.
                p.WaitForExit();
                exitCode = p.ExitCode;
            }
            catch (Exception ex)
            {
                OkMsgBox("Error while starting '"
                    + exeToStart
                    + "' "
                    + (string.IsNullOrEmpty(arg) ? "" : " with argument '" + arg + "'")
                    + ": " + ex.Message);
                // 2 stands for "could not start", with false returned.
                exitCode = 2;
                return false;
            }
            return true;

        }
        /// <summary>
        /// gets the path in which the OBRETIX-M.M.I is installed
        /// </summary>
        /// <param name="installPath">out - install path with trailing separator</param>
        /// <returns>true, if path was read and valid</returns>
        public static bool GetInstallPath(out string installPath)
        {
            // Registry.GetValue gives null when the key is missing, and String.Empty (the default
            // passed) when the value is missing. Both end in the failure message below.
            object regVal = Registry.GetValue(@"HKEY_LOCAL_MACHINE\"
                                              + @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\"
                                              + @"OBRETIX-Mastercam-Interface-X9.exe",
                                        "Path", String.Empty);
            if (regVal != null)
            {
                installPath = regVal.ToString();
                if (!string.IsNullOrEmpty(installPath))
                {
                    //Make sure ends with the platform's separator ("\" on Windows)
                    if (!installPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        // Callers append file names directly, so the path must end with a
                        // separator.
                        installPath = installPath + Path.DirectorySeparatorChar;
                    }
                    //Make sure that directory exists
                    if (!Directory.Exists(installPath))
                    {
                        OkMsgBox("OBRETIX-Mastercam-Interface install directory doesn't exist: '"
                                    + installPath
                                    + "'. Reinstall the interface.");
                        return false;
                    }

                    return true;
                }
            }
            OkMsgBox("Reading OBRETIX-Mastercam-Interface install path value in registry failed.");
            installPath = String.Empty;
            return false;

        }

        /// <summary>
        /// gets the path into which the txd and tls files will be placed and that is monitored by Mastercam
        /// </summary>
        /// <param name="exchangePath">out - exchange path with trailing separator</param>
        /// <returns>true, if path exists</returns>
        public static bool GetExchangePath(out string exchangePath)
        {
            // Stays empty on every false return.
            exchangePath = String.Empty;

            string installDir;
            if (GetInstallPath(out installDir))
            {
                string cfgPath = Path.Combine(Utils.AppDataPath(installDir), "OBRETIX-Mastercam-Interface.cfg");
                // Holds at most 255 characters; a longer configured path is cut off.
                StringBuilder outPath = new StringBuilder(255);
                // read the configured output path from the config file
                if (File.Exists(cfgPath))
                {
                    // If the key or section is missing, the empty default is copied, which leads
                    // to the fallback below.
                    GetPrivateProfileString(myPrivProfile, "OutputPath", String.Empty, outPath, 255, cfgPath);
                }
                // fall back to the default exchange folder if nothing is configured
                if (string.IsNullOrEmpty(outPath.ToString()))
                {
                    // The default is the "Exchange\" folder under the appdata path, which already
                    // ends with a separator.
                    exchangePath = Path.Combine(Utils.AppDataPath(installDir), "Exchange\\");
                }
                else
                {
                    exchangePath = outPath.ToString();
                    if (!exchangePath.EndsWith(@"\"))
                    {
                        exchangePath = exchangePath + @"\";
                    }
                }

                // The folder is never created here; it must already exist.
                if (!Directory.Exists(exchangePath))
                {
                    OkMsgBox("OBRETIX-Mastercam-Interface OutputPath directory doesn't exist: '"
                        + exchangePath
                        + "'. Check the interface configuration.");
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines where the Mastercam Interface appdata is
        /// 
        /// If a file named "AppData" resides in the install directory, its content is the appdata path,
        /// else the install directory is used
        /// </summary>
        /// <param name="installDir">install directory of the interface</param>
        /// <returns>path of the appdata directory</returns>
        public static string AppDataPath(string installDir)
        {
            string path = Path.Combine(installDir, "AppData");

            if (File.Exists(path))
            {
                // The whole file content is used as the path, without surrounding line breaks
                // or spaces.
                return File.ReadAllText(path).Trim();
            }
            else
            {
                return installDir;
            }
        }

        /// <summary>
        /// Tries to extract the tool assembly ident from a tool number.
        /// The ident is everything in the tool number before the first non-numeric character.
        /// Example: tool name "12123G55_1" ; ident would be "12123"
        /// </summary>
        /// <param name="toolName">tool name to extract ident from</param>
        /// <returns>ident if it could be extracted, empty string otherwise</returns>
        public static string GetToolAssemblyIdent(string toolName)
        {
            if (toolName == null) { return String.Empty; }
            // The result holds the leading digits only. "12123G55_1" gives "12123", while "G55" or
            // an empty name gives an empty string.
            return new string(toolName.TakeWhile(char.IsDigit).ToArray());
        }

        /// <summary>
        /// creates a makelist file in the exchange path and starts WTMakelist.exe
        /// </summary>
        /// <param name="tools">list of tools for the makelist file</param>
        /// <param name="ncFileName">nc file whose name without extension is the ident of the tool list</param>
        /// <param name="listDescription">description of the makelist file</param>
        /// <param name="listNCP">nc-file name of the tool list</param>
        /// <returns>true, if everything succeeded</returns>
        public static bool CreateWTToolList(List<string> tools, string ncFileName, string listDescription, string listNCP)
        {
            // No message is shown on false here; GetExchangePath reports its own failures.
            if (Utils.GetExchangePath(out string outputDir))
            {
                string tlsFilePath = String.Empty;
                // export parameters to tls file
                try
                {
                    tlsFilePath = Path.Combine(outputDir, "makelist.tls");
                    // Overwrites any existing makelist.tls in the exchange folder. File.CreateText
                    // writes UTF-8 without a byte order mark.
                    using var tlsFile = File.CreateText(tlsFilePath);
                    //write header

                    tlsFile.WriteLine(@"*------- LanriNor MakeList File --------");
                    tlsFile.WriteLine(@"FileVersion:""2.0""");
                    tlsFile.WriteLine("*\tLanriNor tool list");
                    // For example "P100.nc" gives ident "P100". The description and NCP values are
                    // written verbatim between quotes.
                    tlsFile.WriteLine(@"ToolListsIdent:""" + Path.GetFileNameWithoutExtension(ncFileName) + @"""");
                    tlsFile.WriteLine(@"ToolListsDescript:""" + listDescription + @"""");
                    tlsFile.WriteLine(@"ToolListsNCP:""" + listNCP + @"""");
                    tlsFile.WriteLine(@"*------- LanriNor tool assemblies -------");
                    tlsFile.WriteLine(@"* Ident; Ver; T; D; H; R; Operating Time");
                    tlsFile.WriteLine(@"Tools:");
                    // Each entry is written as an already formatted line, expected to follow the
                    // column order in the header comment above.
                    tools.ForEach(t => tlsFile.WriteLine(t));
                    // The file must be closed, and so flushed, before WTMakeList is started to
                    // read it.
                    tlsFile.Close();
                }
                catch (Exception ex)
                {

                    OkMsgBox("Makelist tls file creation failed.\n\nPath: '" + tlsFilePath + "'\n" + "Error: " + ex.Message);
                    return false;
                }


                // The path is quoted so that spaces keep it a single argument. The result says
                // only whether WTMakeList ran, not its exit code.
                return StartWTMakeList("\"" + tlsFilePath + "\"");
            }
            return false;
        }


    }
}
