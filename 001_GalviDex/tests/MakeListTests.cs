/*
 * Drives the WTMakeList program through modmain's static members and its MainForm against a seeded
 * test database. Db seeds users, rights, machines, tools and materials, and Start resets modmain's
 * configuration fields, writes the config file and builds the form the way startup does. Import
 * writes a tls file into the test folder and hands it to modmain.import. A Dialogs instance
 * answers each form that opens, so every test scripts the user's clicks, then checks the rows
 * written, the message texts and the exit code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GalviDex.Base;
using WTMakeList;
using Xunit;

public class MakeListTests
{
    /// <summary>
    /// Flags for the private static members of modmain, which the tests reach by reflection.
    /// </summary>
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;

    // As WTMastercamInterface's CreateWTToolList writes it, with machine and material added.
    const string Tls = "*------- LanriNor MakeList File --------\nFileVersion:\"2.0\"\n*\tLanriNor tool list\nToolListsIdent:\"P100\"\n"
        + "ToolListsDescript:\"Shaft\"\nToolListsNCP:\"P100.nc\"\nMachineNr:\"1\"\nMaterialNorm:\"Norm\"\nMaterialNormValue:\"1.0038\"\n"
        + "*------- LanriNor tool assemblies -------\n* Ident; Ver; T; D; H; R; Operating Time\n"
        + "Tools:\n100; 1; 5; 11; 12; 0; 1.5; 3; 1;first\n200;1;;21;22\n999;1;7\nabc\n";

    /// <summary>
    /// The default rights text closes the first value tuple and opens a second, so the user gets
    /// both Lists_W and Lists_ND, while a caller passing "'Other'" grants one right only. Machine 2
    /// has TRelation 1 and machine 3 has tool lists disabled.
    /// </summary>
    static string Db(string rights = "'Lists_W'), (1, 'Lists_ND'", params string[] sql)
    {
        TestDb.Reset(new[] {
            "INSERT INTO Users (Nr, Name) VALUES (1, '" + Environment.UserName + "');",
            "INSERT INTO UserRights (UserNr, RightName) VALUES (1, " + rights + ");",
            "INSERT INTO machines (Nr, Name, TRelation, DisableToolLists) VALUES (1, 'Lathe', 0, 0), (2, 'Mill', 1, 0), (3, 'Old', 0, 1);",
            "INSERT INTO Tools (Nr) VALUES (100), (200), (300);",
            "INSERT INTO MatClasses (Nr, DMC) VALUES (20, 'ST');",
            "INSERT INTO Materials (Nr, MatClassNr, Description, Quality, Norm) VALUES (2, 20, 'Steel', 'S235', '1.0038'), (3, 20, 'Cast', 'GG25', '0.6025');" }.Concat(sql).ToArray());
        // XDG_CONFIG_HOME is the base of the per-user configuration folder on Linux, so this keeps
        // the program's user files inside the test folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TestDb.Folder);
        return TestDb.Folder;
    }

    /// <summary>
    /// Invokes a parameterless private static method of modmain by name and returns its boxed
    /// result.
    /// </summary>
    static object Call(string name)
    {
        return typeof(modmain).GetMethod(name, Private).Invoke(null, null);
    }

    /// <summary>
    /// What Main does behind the licence check, up to the form that Form1Init runs on.
    /// </summary>
    static MainForm Start(string cfg = "")
    {
        Init();
        // Every CFG_ field is reset, bool fields to false and the others to an empty string, so
        // settings read in an earlier test do not carry over.
        foreach (FieldInfo f in typeof(modmain).GetFields(Private).Where(f => f.Name.StartsWith("CFG_")))
            f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : "");
        modmain.Prefix = null;
        Directory.CreateDirectory(Path.Combine(WTIO.ApplicationDataRootDirectory));
        File.WriteAllText(Path.Combine(WTIO.ApplicationDataRootDirectory, "WT-MakeList.cfg"), cfg);
        // Start fails the test here when the seeded user is unknown or lacks the basic list
        // rights.
        Assert.True((bool)Call("WTUserExists") && (bool)Call("WTUserHasBasicRights"));
        modmain.ToolListsColumnSizes = (Dictionary<string, int>)Call("GetToolListsDBInfo");
        var form = new MainForm(WTApplication.WTLang);
        // Stored in modmain's private MainForm field as well, so modmain's methods that use that
        // field work on this form.
        typeof(modmain).GetField("MainForm", Private).SetValue(null, form);
        return form;
    }

    static void Init()
    {
        // The highest supported tls version is 2.2.1; a later test shows that a file of 2.2.9 is
        // still accepted.
        modmain.SuppTLSVersion = new Version(2, 2, 1);
        modmain.Messages = new List<string>();
        modmain.VariableData = new Dictionary<string, string>();
        modmain.MsgTitle = "WT-MakeList";
        modmain.ResFilePath = Path.Combine(WTIO.ApplicationRootDirectory, "WT-MakeList.res");
        modmain.GetLanguage();
    }

    static string Import(string tls, string cfg = "")
    {
        Start(cfg);
        string file = Path.Combine(TestDb.Folder, "makelist.tls");
        File.WriteAllText(file, tls);
        modmain.GetCfgSettings();
        modmain.import(file);
        // The program is expected to delete a tls file once it has imported it.
        Assert.False(File.Exists(file));
        return file;
    }

    static string[] Rows(string sql)
    {
        // Each row becomes its values joined by "|"; a NULL column prints as an empty field, which
        // is how the expected strings show missing values.
        return WTApplication.WTDP.OpenDataTable(sql).AsEnumerable().Select(r => string.Join("|", r.ItemArray)).ToArray();
    }

    static void Click(Form f, string button)
    {
        ((Button)f.Controls.Find(button, true)[0]).PerformClick();
    }

    [Fact]
    public void StartStopsWithoutResourceFileOrLicence()
    {
        Db();
        // A licence key file is written so that IsLicenseValid has a key to read, and this key is
        // expected to be rejected.
        File.WriteAllText(Path.Combine(WTIO.ApplicationRootDirectory, "WT-MakeList.hwk"), "1234-5678");
        modmain.ResFilePath = Path.Combine(TestDb.Folder, "missing.res");
        using (var d = new Dialogs())
        {
            Assert.False((bool)Call("ResourceFileExists"));
            // The missing resource file is reported in exactly one message box that names the
            // file.
            Assert.Contains("missing.res' is missing", d.Messages.Single());
        }
        Assert.False((bool)Call("IsLicenseValid"));
    }

    [Fact]
    public void UnknownUserOrUserWithoutListRightsIsStopped()
    {
        // Only the right "Other" is stored, so the user exists but lacks the basic list rights;
        // after all users are deleted, the user is unknown. The messages arrive in that order.
        Db("'Other'");
        Init();
        using (var d = new Dialogs())
        {
            Assert.True((bool)Call("WTUserExists"));
            Assert.False((bool)Call("WTUserHasBasicRights"));
            WTApplication.WTDP.ExecuteNonQuery("DELETE FROM Users;");
            Assert.False((bool)Call("WTUserExists"));
            Assert.Contains("has no rights", d.Messages[0]);
            Assert.Contains("is not known", d.Messages[1]);
        }
    }

    [Fact]
    public void TlsFileIsImportedThroughTheDialog()
    {
        // The ExecCmd hook is a shell script that writes its first argument to hookOut; it is
        // expected to receive 1, the Nr of the imported list.
        string hook = Path.Combine(Db(), "hook.sh"), hookOut = hook + ".out";
        File.WriteAllText(hook, "#!/bin/sh\necho $1 > " + hookOut + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + hook).WaitForExit();
        string[] shown = null;
        using (var d = new Dialogs(f =>
        {
            var m = (MainForm)f;
            // Read before OK is pressed, to show what the import put into the form: machine 1
            // appears as Lathe, and the norm value 1.0038 brings in material 2, Steel S235.
            shown = new[] { m.txtident.Text, m.txtdesc.Text, m.cbMachine.Text, m.txtNorm.Text, m.txtNormValue.Text, m.txtMatDescr.Text, m.txtMatQuality.Text };
            Click(m, "btnOK");
        }))
        {
            Import(Tls, "ExecCmd=\"" + hook + "\"");
            // Tool 999 and the line "abc" are expected to be named together in a single message as
            // not imported.
            Assert.Matches("The tools.*999.*abc.*not imported", d.Messages.Single().Replace("\r", " "));
        }
        Assert.Equal(new[] { "P100", "Shaft", "Lathe", "Norm", "1.0038", "Steel", "S235" }, shown);
        Assert.Equal(new[] { "1|P100|Shaft|P100.nc|1|20|2|" + Environment.UserName },
            Rows("SELECT Nr, Ident, Descript, NCP, MachineNr, MatClassNr, MaterialNr, Who FROM ToolLists"));
        // The line "200;1;;21;22" has an empty T, so machine 1 (TRelation 0) falls back to ident
        // 200; positions follow the file order, and fields missing from that line stay NULL.
        Assert.Equal(new[] { "100|5|0|1|11|12|1.5|3|1|first", "200|200|0|2|21|22||||" },
            Rows("SELECT ToolNr, T, Revolver, Pos, D, H, OperatingTime, Station, Orientation, Rem FROM ToolList ORDER BY Pos"));
        // The hook may still be running when import returns, so its output file is polled for up
        // to five seconds.
        for (int i = 0; i < 50 && !File.Exists(hookOut); i++)
            Thread.Sleep(100);
        Assert.Equal("1", File.ReadAllText(hookOut).Trim());
    }

    [Fact]
    public void WithoutFileTheTlsChosenInTheFileDialogIsImported()
    {
        string folder = Db(), file = Path.Combine(folder, "chosen.tls");
        File.WriteAllText(file, "FileVersion:\"2.0\"\nToolListsIdent:\"P200\"\nTools:\n100;1;5\n");
        // WTMakeListPath sets the folder the program uses for import; it is cleared afterwards so
        // that later tests do not inherit it.
        Environment.SetEnvironmentVariable("WTMakeListPath", folder);
        MainForm form = Start();
        using (new Dialogs(f =>
        {
            if (f is MainForm)
                Click(f, "btnOK");
            else
            {
                // The file dialog is answered by typing the full path into its editable combo box
                // and pressing Open.
                f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                f.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
            }
        }))
            form.Form1Init();
        Environment.SetEnvironmentVariable("WTMakeListPath", null);
        Assert.Equal(folder, modmain.ImpPfad);
        Assert.Equal(new[] { "P200|100|5|1" }, Rows("SELECT Ident, ToolNr, T, Pos FROM ToolLists, ToolList"));
        // A file chosen in the dialog is deleted after import, just like a file passed in
        // directly.
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void ExistingListIsAddedToOrOverwrittenAsAnswered()
    {
        // List 7 "P100" already holds tool 300 at position 1. Add appends tool 100 at position 2;
        // Overwrite then removes the old entries but keeps list 7 and its description "Old".
        Db(sql: new[] { "INSERT INTO ToolLists (Nr, RCState, Ident, Descript) VALUES (7, 0, 'P100', 'Old');",
                        "INSERT INTO ToolList (ToolListNr, ToolNr, T, Revolver, Pos) VALUES (7, 300, 300, 0, 1);" });
        // The build number is not compared: 2.2.9 passes against 2.2.1.
        string tls = "FileVersion:\"2.2.9\"\nToolListsIdent:\"P100\"\nToolListsDescript:\"New\"\nTools:\n100;1;5\n";
        // MainForm is confirmed with OK; any other form that opens is the question about the
        // existing list, answered with Add.
        using (new Dialogs(f => Click(f, f is MainForm ? "btnOK" : "btnAdd")))
            Import(tls);
        Assert.Equal(new[] { "300|1", "100|2" }, Rows("SELECT ToolNr, Pos FROM ToolList ORDER BY Pos"));
        using (new Dialogs(f => Click(f, f is MainForm ? "btnOK" : "btnOverwrite")))
            Import(tls);
        Assert.Equal(new[] { "100|1" }, Rows("SELECT ToolNr, Pos FROM ToolList"));
        Assert.Equal(new[] { "7|Old" }, Rows("SELECT Nr, Descript FROM ToolLists"));
    }

    [Fact]
    public void QuietAppendUpdatesEntriesInPlace()
    {
        // In Append mode tool 100 with T 5, already at position 4, is updated in place so that D
        // becomes 99, and the new tool 300 takes the next position, 5.
        Db(sql: new[] { "INSERT INTO ToolLists (Nr, RCState, Ident) VALUES (7, 0, 'P100');",
                        "INSERT INTO ToolList (ToolListNr, ToolNr, T, Revolver, Pos, D) VALUES (7, 100, 5, 0, 4, 11);" });
        Import("FileVersion:\"2.0\"\nToolListsIdent:\"P100\"\nMachineNr:\"1\"\nTools:\n100;1;5;99\n300;1;6\n", "QuietMode=Append");
        Assert.Equal(new[] { "1|100|5|4|99", "2|300|6|5|" }, Rows("SELECT Nr, ToolNr, T, Pos, D FROM ToolList ORDER BY Pos"));
    }

    [Fact]
    public void LockedListOrNewListWithoutCreateRightIsRefused()
    {
        // Only Lists_W is granted, without Lists_ND, and the list LOCKED has RCState 1.
        Db("'Lists_W'", "INSERT INTO ToolLists (Nr, RCState, Ident) VALUES (7, 1, 'LOCKED');");
        using (var d = new Dialogs())
        {
            foreach (string ident in new[] { "LOCKED", "NEW" })
            {
                MainForm form = Start();
                form.txtident.Text = ident;
                // Pressing OK for LOCKED is refused because the list is locked, and for NEW
                // because the user may not create lists. Both end the dialog with Cancel and exit
                // code 2, and the locked row keeps a NULL MDate.
                form.btnOK_Click(form.btnOK, EventArgs.Empty);
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.Equal(2, Environment.ExitCode);
            }
            Assert.Contains("is locked", d.Messages[0]);
            Assert.Contains("may not create", d.Messages[1]);
        }
        // ExitCode is process-wide, so it is set back to 0 for the tests that follow.
        Environment.ExitCode = 0;
        Assert.Equal(new[] { "7|LOCKED|" }, Rows("SELECT Nr, Ident, MDate FROM ToolLists"));
    }

    [Fact]
    public void CancelEndsWithCodeOneAndSavesNothing()
    {
        Db();
        MainForm form = Start();
        // L_ID fills the form for P100 before it opens; Cancel must then end with exit code 1 and
        // leave ToolLists empty.
        modmain.L_ID = "P100";
        form.PopulateControls();
        using (new Dialogs(f => Click(f, "btnCancel")))
            Assert.Equal(DialogResult.Cancel, form.ShowDialog());
        Assert.Equal(1, Environment.ExitCode);
        Environment.ExitCode = 0;
        Assert.Empty(Rows("SELECT Nr FROM ToolLists"));
    }

    [Fact]
    public void MaterialChosenInMaterialFormFillsTheDialog()
    {
        Db();
        MainForm form = Start();
        form.PopulateControls();
        string[] shown = null;
        // Tracks the scripted sequence: at 0 the material form is opened and the step becomes 1 so
        // nothing is done while it is open; at 2 the MainForm values are read and the dialog is
        // cancelled.
        int step = 0;
        using (new Dialogs(f =>
        {
            if (f is GalviDex.ZendaVia.MaterialForm)
            {
                ((GalviDex.Controls.WTSearchForm)f).SetActiveEntityRowInDGV(3);
                Click(f, "btnOK");
                step = 2;
            }
            else if (step == 0)
            {
                Click(f, "btnShowMatForm");
                step = 1;
            }
            else if (step == 2)
            {
                shown = new[] { form.txtNorm.Text, form.txtNormValue.Text, form.txtMatQuality.Text, form.txtMatDescr.Text };
                Click(f, "btnCancel");
            }
        }))
            form.ShowDialog();
        Environment.ExitCode = 0;
        Assert.Equal(new[] { "Norm", "0.6025", "GG25", "Cast" }, shown);
        Assert.Equal(new int?[] { 3, 20 }, new[] { modmain.MaterialNr, modmain.MaterialClassNr });
    }

    [Fact]
    public void CfgExpressionsBuildTheListFromTheDataBlock()
    {
        Db();
        // Trace of the expected row: with RemoveProgNumber, PROGNAME reads "AB-CD" (the NCP),
        // [DESC] is answered by DESC_21 as "Shaft", and PPOSITION stays 3. SUB(...,2,'-') gives
        // "CD", so Ident is "CD_3"; SUB(...,4,3) gives "CD", so Descript is "ShaftCD";
        // SUB(...,1,2) gives "AB" for Order. The T prefix turns "T100" into tool 100, and the
        // unknown [NOPE] adds only a single warning.
        string tls = "FileVersion:\"2.1\"\n[Data]\nPROGNAME=AB-CD_21\nPPOSITION=3\nPPOSITION_21=7\nDESC_21=Shaft\n[DataEnd]\nTools:\nT100;1;5\n";
        string cfg = "T-Prefix=T\nQuietMode=True\nRemoveProgNumber=True\nToolListsIdent=SUB([PROGNAME],2,'-') & \"_\" & [PPOSITION]\n"
            + "ToolListsDescript=[DESC] & SUB([PROGNAME],4,3)\nToolListsNCP=[PROGNAME]\nToolListsOrder=SUB([PROGNAME],1,2) & [NOPE]\n";
        using (var d = new Dialogs())
        {
            Import(tls, cfg);
            Assert.Contains("'NOPE' was not found", d.Messages.Single());
        }
        Assert.Equal(new[] { "CD_3|ShaftCD|AB-CD|AB|100|5" }, Rows("SELECT Ident, Descript, NCP, [Order], ToolNr, T FROM ToolLists, ToolList"));
    }

    [Fact]
    public void TNumberOrIdentFollowsTheMachinesTRelation()
    {
        Db();
        // Machine 1 has TRelation 0 and keeps T 5, falling back to ident 100 when T is empty.
        // Machine 2 has TRelation 1 and takes the ident. Machine 3 and an empty machine number
        // keep T.
        Assert.Equal("5", modmain.TNrORidentNr("1", "5", "100"));
        Assert.Equal("100", modmain.TNrORidentNr("1", "", "100"));
        Assert.Equal("100", modmain.TNrORidentNr("2", "5", "100"));
        Assert.Equal("5", modmain.TNrORidentNr("3", "5", "100"));
        Assert.Equal("5", modmain.TNrORidentNr("", "5", "100"));
    }
}
