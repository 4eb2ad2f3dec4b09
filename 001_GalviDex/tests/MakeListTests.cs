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
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;

    const string Tls = "*------- LanriNor MakeList File --------\nFileVersion:\"2.0\"\nToolListsIdent:\"P100\"\n"
        + "ToolListsDescript:\"Shaft\"\nToolListsNCP:\"P100.nc\"\nMachineNr:\"1\"\nMaterialNorm:\"Norm\"\nMaterialNormValue:\"1.0038\"\n"
        + "Tools:\n100;1;5;11;12;0;1.5;3;1;first\n200;1;;21;22\n999;1;7\nabc\n";

    static string Db(string rights = "'Lists_W'), (1, 'Lists_ND'", params string[] sql)
    {
        TestDb.Reset(new[] {
            "INSERT INTO Users (Nr, Name) VALUES (1, '" + Environment.UserName + "');",
            "INSERT INTO UserRights (UserNr, RightName) VALUES (1, " + rights + ");",
            "INSERT INTO machines (Nr, Name, TRelation, DisableToolLists) VALUES (1, 'Lathe', 0, 0), (2, 'Mill', 1, 0), (3, 'Old', 0, 1);",
            "INSERT INTO Tools (Nr) VALUES (100), (200), (300);",
            "INSERT INTO MatClasses (Nr, DMC) VALUES (20, 'ST');",
            "INSERT INTO Materials (Nr, MatClassNr, Description, Quality, Norm) VALUES (2, 20, 'Steel', 'S235', '1.0038'), (3, 20, 'Cast', 'GG25', '0.6025');" }.Concat(sql).ToArray());
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TestDb.Folder);
        return TestDb.Folder;
    }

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
        foreach (FieldInfo f in typeof(modmain).GetFields(Private).Where(f => f.Name.StartsWith("CFG_")))
            f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : "");
        modmain.Prefix = null;
        Directory.CreateDirectory(Path.Combine(WTIO.ApplicationDataRootDirectory));
        File.WriteAllText(Path.Combine(WTIO.ApplicationDataRootDirectory, "WT-MakeList.cfg"), cfg);
        Assert.True((bool)Call("WTUserExists") && (bool)Call("WTUserHasBasicRights"));
        modmain.ToolListsColumnSizes = (Dictionary<string, int>)Call("GetToolListsDBInfo");
        var form = new MainForm(WTApplication.WTLang);
        typeof(modmain).GetField("MainForm", Private).SetValue(null, form);
        return form;
    }

    static void Init()
    {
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
        Assert.False(File.Exists(file));
        return file;
    }

    static string[] Rows(string sql)
    {
        return WTApplication.WTDP.OpenDataTable(sql).AsEnumerable().Select(r => string.Join("|", r.ItemArray)).ToArray();
    }

    static void Click(Form f, string button)
    {
        f.Controls.Find(button, true)[0].Focus();
        ((Button)f.Controls.Find(button, true)[0]).PerformClick();
    }

    [Fact]
    public void StartStopsWithoutResourceFileOrLicence()
    {
        Db();
        File.WriteAllText(Path.Combine(WTIO.ApplicationRootDirectory, "WT-MakeList.hwk"), "1234-5678");
        modmain.ResFilePath = Path.Combine(TestDb.Folder, "missing.res");
        using (var d = new Dialogs())
        {
            Assert.False((bool)Call("ResourceFileExists"));
            Assert.Contains("missing.res' is missing", d.Messages.Single());
        }
        Assert.False((bool)Call("IsLicenseValid"));
    }

    [Fact]
    public void UnknownUserOrUserWithoutListRightsIsStopped()
    {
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
}
