/*
 * Tests the static Utils jobs against real files and the real registry value. Each test object
 * creates a fresh install folder, points the registry value at it, and on Dispose restores the old
 * value and deletes the folder. Utils reports through forms, so Answer runs each call while a
 * WinForms timer handles the topmost visible form. The timer records message box captions and
 * texts, and either applies the next scripted step or closes the form. Parallel runs are off
 * because every test rewrites the same value.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.CSharp;
using Microsoft.Win32;
using Xunit;

// All tests share the interface's registry value.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WTMastercamInterface.Tests
{
    /// <summary>
    /// Each test gets a fresh install folder (with a space in its name) that the interface's registry
    /// value points to; the folder is removed and the value restored after.
    /// </summary>
    public class UtilsTests : IDisposable
    {
        /// <summary>
        /// The key lives under HKEY_LOCAL_MACHINE. Registry.SetValue creates it when missing.
        /// </summary>
        const string AppKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OBRETIX-Mastercam-Interface-X9.exe";
        readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string dir, install;
        /// <summary>
        /// Read once, before the constructor overwrites the value. It is null when the key or the
        /// value is absent.
        /// </summary>
        readonly string oldPath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + AppKey, "Path", null) as string;

        public UtilsTests()
        {
            // The space in the folder name makes every path below contain a space.
            dir = Directory.CreateDirectory(Path.Combine(root, "Inter face")).FullName;
            SetInstallPath(dir);
            // as GetInstallPath gives it
            install = dir + Path.DirectorySeparatorChar;
        }

        public void Dispose()
        {
            SetInstallPath(oldPath);
            Directory.Delete(root, true);
        }

        static void SetInstallPath(string path)
        {
            // Null means there was no value before, so the whole key is removed. Passing false
            // keeps DeleteSubKey quiet when the key is already gone.
            if (path != null) { Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + AppKey, "Path", path); }
            else { Registry.LocalMachine.DeleteSubKey(AppKey, false); }
        }

        /// <summary>
        /// Runs code that shows forms: each step gets the form on top in turn, later forms are closed.
        /// Returns the "caption: text" of each message box seen.
        /// </summary>
        static List<string> Answer(Action run, params Action<Form>[] steps)
        {
            var seen = new List<string>();
            var todo = new Queue<Action<Form>>(steps);
            // Tick runs on the UI thread only while a message loop runs, here the modal loops of
            // the forms that run() opens. A call that shows no form gets no ticks.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The last visible entry in OpenForms is taken as the form on top.
                    Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible);
                    if (f == null) { return; }
                    // Only forms with a private msgbox_text field are recorded. Other dialogs get
                    // steps but add nothing to seen.
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null) { seen.Add(f.Text + ": " + text.GetValue(f)); }
                    // Each tick handles one form. A step that leaves its dialog open meets the
                    // next step on a later tick.
                    if (todo.Count > 0) { todo.Dequeue()(f); } else { f.Close(); }
                };
                timer.Start();
                run();
            }
            // Every step must have been used, so a form that never appeared fails the test.
            Assert.Empty(todo);
            return seen;
        }

        [Fact]
        public void InstallPath_IsReadFromRegistryAndMustExist()
        {
            string path = null;
            // No message box, and the path comes back with a trailing separator.
            Assert.Empty(Answer(() => Assert.True(Utils.GetInstallPath(out path))));
            Assert.Equal(install, path);

            // The registry still names the folder, but the folder is gone.
            Directory.Delete(dir);
            Assert.Contains("install directory doesn't exist: '" + install + "'",
                Assert.Single(Answer(() => Assert.False(Utils.InstallPathOK()))));

            // With the key removed, the call fails with a message and sets path to the empty
            // string.
            SetInstallPath(null);
            Assert.Equal(new[] { "OBRETIX-Mastercam-Interface: Reading OBRETIX-Mastercam-Interface install path value in registry failed." },
                Answer(() => Assert.False(Utils.GetInstallPath(out path))));
            Assert.Equal("", path);
        }

        [Fact]
        public void ExchangePath_IsCfgOutputPathElseExchangeFolder()
        {
            string path = null;
            // cfg without the key: the Exchange folder, which must exist
            File.WriteAllText(Path.Combine(dir, "OBRETIX-Mastercam-Interface.cfg"), "[Other]\nOutputPath=/tmp\n");
            // The expected path uses backslashes and ends with one.
            Assert.Contains("OutputPath directory doesn't exist: '" + install + @"Exchange\'",
                Assert.Single(Answer(() => Assert.False(Utils.ExchangePathOK()))));
            Directory.CreateDirectory(Path.Combine(dir, "Exchange"));
            Assert.Empty(Answer(() => Assert.True(Utils.GetExchangePath(out path))));
            Assert.Equal(install + @"Exchange\", path);

            // the AppData file names the folder of the cfg file, on a line of its own
            string appData = Directory.CreateDirectory(Path.Combine(dir, "data")).FullName;
            string output = Directory.CreateDirectory(Path.Combine(dir, "out put")).FullName;
            // The AppData file holds the folder of the cfg file, followed by CRLF.
            File.WriteAllText(Path.Combine(dir, "AppData"), appData + "\r\n");
            // Section and key differ in case and are padded with spaces. The expected result shows
            // case-insensitive matching and a trimmed value.
            File.WriteAllText(Path.Combine(appData, "OBRETIX-Mastercam-Interface.cfg"),
                "[Other]\nOutputPath=/tmp\n[obretix-mastercam-interface]\n outputpath = " + output + " \n");
            Assert.Empty(Answer(() => Assert.True(Utils.GetExchangePath(out path))));
            // The cfg value wins over the Exchange folder and comes back with a trailing
            // backslash.
            Assert.Equal(output + @"\", path);
        }

        [Fact]
        public void MCToolDB_IsInExchangeFolder()
        {
            Directory.CreateDirectory(Path.Combine(dir, "Exchange"));
            string db = install + @"Exchange\OBRETIX-Mastercam.tooldb";
            string path = null;
            IntPtr cstr = IntPtr.Zero;
            // GetMCToolDBPathCStr returns an unmanaged ANSI string, which the test frees itself
            // with FreeHGlobal.
            Assert.Empty(Answer(() => { path = Utils.GetMCToolDBPath(); cstr = Utils.GetMCToolDBPathCStr(); }));
            Assert.Equal(db, path);
            Assert.Equal(db, Marshal.PtrToStringAnsi(cstr));
            Marshal.FreeHGlobal(cstr);

            Assert.Contains("'" + db + "' doesn't exist", Assert.Single(Answer(() => Assert.False(Utils.MCToolDBExists()))));
            // An empty file is enough for MCToolDBExists to pass.
            File.WriteAllText(db, "");
            Assert.Empty(Answer(() => Assert.True(Utils.MCToolDBExists())));
        }

        [Fact]
        public void GetToolAssemblyIdent_IsLeadingDigits()
        {
            // Only the leading digits are kept: "12123G55_1" gives "12123", and null gives "".
            Assert.Equal("12123", Utils.GetToolAssemblyIdent("12123G55_1"));
            Assert.Equal("", Utils.GetToolAssemblyIdent(null));
        }

        [Fact]
        public void CreateWTToolList_WritesTlsAndStartsWTMakeList()
        {
            Directory.CreateDirectory(Path.Combine(dir, "Exchange"));
            // the tests' WTMakeList.exe: writes its first argument to arg.txt in its working folder
            CompilerResults made = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(dir, "WTMakeList.exe") },
                "class P { static void Main(string[] a) { System.IO.File.WriteAllText(\"arg.txt\", a[0]); } }");
            Assert.Empty(made.Errors);

            // "P100.nc" becomes the ident P100, so the extension is dropped.
            Assert.Empty(Answer(() => Assert.True(Utils.CreateWTToolList(new List<string> { "12123; 1; 5; 10; 5; 0; 30" }, "P100.nc", "Tools P100", "P100.NCP"))));
            string tls = install + @"Exchange\makelist.tls";
            Assert.Equal(new[] {
                "*------- LanriNor MakeList File --------", "FileVersion:\"2.0\"", "*\tLanriNor tool list",
                "ToolListsIdent:\"P100\"", "ToolListsDescript:\"Tools P100\"", "ToolListsNCP:\"P100.NCP\"",
                "*------- LanriNor tool assemblies -------", "* Ident; Ver; T; D; H; R; Operating Time", "Tools:",
                "12123; 1; 5; 10; 5; 0; 30" }, File.ReadAllLines(tls));
            // arg.txt in the install folder shows that the program ran there with the full .tls
            // path as its first argument.
            Assert.Equal(tls, File.ReadAllText(Path.Combine(dir, "arg.txt")));
        }

        [Fact]
        public void StartWTToolExport_GivesExitCode()
        {
            // Starting from -1 shows that exitCode gets overwritten.
            int exitCode = -1;
            Assert.Contains("Error while starting 'OBRETIX-ToolExport.exe'",
                Assert.Single(Answer(() => Assert.False(Utils.StartWTToolExport(out exitCode)))));
            // Without the program in the install folder, the call fails with a message and gives
            // exit code 2.
            Assert.Equal(2, exitCode);

            // Copies the export program from the test output folder. The same call then succeeds
            // with exit code 0.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OBRETIX-ToolExport.exe"), Path.Combine(dir, "OBRETIX-ToolExport.exe"));
            Assert.Empty(Answer(() => Assert.True(Utils.StartWTToolExport(out exitCode))));
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void AskUserForToolNumber_TakesOnlyANumber()
        {
            string label = null, box = null, error = null;
            int nr = 0;
            // The dialog opens with 7 prefilled. "abc" gets an error and keeps the dialog open;
            // "42" closes it and is returned.
            Answer(() => nr = Utils.AskUserForToolNumber(7),
                f =>
                {
                    Control txt = f.Controls["txtToolNr"];
                    label = f.Controls["lblNextOpenToolNr"].Text;
                    box = txt.Text;
                    txt.Text = "abc";
                    f.AcceptButton.PerformClick();
                    // errorProvider is a private field, so reflection reads the error set on the
                    // text box.
                    var errors = (ErrorProvider)f.GetType().GetField("errorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    error = errors.GetError(txt);
                },
                // the dialog stayed open
                f => { f.Controls["txtToolNr"].Text = "42"; f.AcceptButton.PerformClick(); });
            Assert.Equal("The next open tool number in the tool manager is 7", label);
            Assert.Equal("7", box);
            Assert.Equal("Only numerical value allowed", error);
            Assert.Equal(42, nr);
        }

        [Fact]
        public void MsgBoxes_ShowTextAndGiveAnswer()
        {
            // The message box caption is the interface name.
            Assert.Equal(new[] { "OBRETIX-Mastercam-Interface: Done." }, Answer(() => Utils.OkMsgBox("Done.")));
            bool yes = false, no = true;
            // Setting DialogResult closes the modal box, and YesNoMsgBox maps Yes to true.
            Assert.Equal(new[] { "OBRETIX-Mastercam-Interface: Go on?" },
                Answer(() => yes = Utils.YesNoMsgBox("Go on?"), f => f.DialogResult = DialogResult.Yes));
            // No gives false.
            Answer(() => no = Utils.YesNoMsgBox("Go on?"), f => f.DialogResult = DialogResult.No);
            Assert.True(yes);
            Assert.False(no);
        }
    }
}
