using System;
using System.IO;
using GalviDex.Base;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh database from schema.sql in a temporary folder, the one the tests' .config points at.
/// </summary>
public static class TestDb
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "galvidex-tests-" + Guid.NewGuid().ToString("N"));

    public static WTDataProvider Reset(params string[] statements)
    {
        Directory.CreateDirectory(Folder);
        AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
        File.Delete(Path.Combine(Folder, "wt.db"));
        WTApplication.InitializeSynchronous("TEST", "TEST", true);
        WTApplication.WTDP.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
        foreach (string sql in statements)
            WTApplication.WTDP.ExecuteNonQuery(sql);
        return WTApplication.WTDP;
    }
}
