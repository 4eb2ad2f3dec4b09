using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using GalviDex.Base;
using GalviDex.ZendaVia.WTEntities;
using Xunit;

public class PartTests
{
    /// <summary>
    /// Four sites (1 is the home site); accounts 11 and 12 at site 1, 21 at site 2, and 90
    /// outside the sites. Part 1 has SiteParts at sites 1 to 3 and these bookings: site 1
    /// receives 10 (type 4) and 3 (type 2), gives 2 (type 6) and 1 (type 1), sends 4 to site 2
    /// and 5 to its own account 12 (type 9); site 2 receives 1 (type 5). Purchases: active 7 and
    /// 2 at site 1 and 4 at site 2, an inactive one and one of part 2.
    /// </summary>
    static WTDataProvider Stocked()
    {
        return TestDb.Reset(
            "INSERT INTO Sites VALUES (1,'Main'),(2,'Bravo'),(3,'Alpha'),(4,'Zulu');",
            "INSERT INTO Accounts VALUES (11,1),(12,1),(21,2),(90,NULL);",
            "INSERT INTO Commissions VALUES (1);",
            "INSERT INTO Parts (ID, MID) VALUES (1,'P1'),(2,'P2');",
            "INSERT INTO SiteParts (SiteNr, PartID, Stock, Available) VALUES (1,1,4,6),(2,1,5,5),(3,1,0,0);",
            "INSERT INTO Actions (ActionTypeNr, State, PartID, AccountNrFrom, AccountNrTo, Value, Debit, CommissionNr) VALUES "
            + "(4,0,1,90,11,10,0,NULL),(2,0,1,90,11,3,0,NULL),(6,0,1,11,90,2,0,NULL),(1,0,1,11,90,1,0,NULL),"
            + "(9,0,1,11,21,4,0,NULL),(9,0,1,11,12,5,0,NULL),(5,0,1,90,21,1,0,NULL),(4,0,2,90,11,50,0,NULL),"
            + "(3,1,1,11,90,0,7,1),(3,1,1,12,90,0,2,1),(3,0,1,11,90,0,100,1),(3,1,1,21,90,0,4,1),(3,1,2,11,90,0,50,1);");
    }

    static Part Load(WTDataProvider wtdp, int id)
    {
        var part = new Part(wtdp, id);
        part.FillData(false);
        return part;
    }

    /// <summary>
    /// Runs the action in an application domain whose .config sets WTPlus, on the same database,
    /// and returns the "Result" the action left there.
    /// </summary>
    static object WithWTPlus(CrossAppDomainDelegate action)
    {
        string config = Path.Combine(TestDb.Folder, "wtplus.config");
        File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
            .Replace("<appSettings>", "<appSettings><add key=\"WTPlus\" value=\"true\" />"));
        AppDomain domain = AppDomain.CreateDomain("WTPlus", null,
            new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
        domain.SetData("DataDirectory", TestDb.Folder);
        try
        {
            domain.DoCallBack(action);
            return domain.GetData("Result");
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    /// <summary>
    /// Changes the copy that WTPlus works on, then updates the part.
    /// </summary>
    static void UpdateWithWTPlus()
    {
        var part = Load(WTDataProvider.GetDefaultInstance(), 1);
        part.GetSitePart().Stock = 6;
        SitePart ad = part.CurrentSitePartAD;
        ad.Stock = 9;
        part.DBUpdate();
        AppDomain.CurrentDomain.SetData("Result", ad.GetType().Name + " " + part.CurrentSitePart.Stock);
    }

    static string Figures(IEnumerable<SitePart> siteParts)
    {
        return string.Join(" ", siteParts.OrderBy(sp => sp.SiteNr).Select(sp => sp.SiteNr + ":" + sp.Stock + "/" + sp.Available));
    }

    [Fact]
    public void PartIsInsertedLoadedUpdatedAndDeleted()
    {
        var wtdp = TestDb.Reset("INSERT INTO Sites VALUES (1,'Main');");
        new Part(wtdp, 77) { MID = "P1", Descript = "Insert" }.DBInsert();
        new Part(wtdp, 0) { MID = "P2", OwnerNr = 5 }.DBInsert();
        Assert.Equal(new[] { "1 1 1", "2 5 1" }, wtdp.OpenDataTable("SELECT ID, OwnerNr, SpinDir FROM Parts ORDER BY ID;")
            .AsEnumerable().Select(r => r[0] + " " + r[1] + " " + r[2]));

        var part = Load(wtdp, 1);
        Assert.True(part.Loaded);
        Assert.Equal("Insert", part.Descript);
        SitePart sp = part.CreateNewSitePart();
        part.MID = "P1b";
        sp.Stock = 4;
        part.Preferred = true;
        part.DBUpdate();
        part = Load(wtdp, 1);
        Assert.Equal("P1b", part.MID);
        Assert.Equal("1:4/0", Figures(part.SiteParts));
        Assert.True(part.Preferred);

        // WTPlus works on a SitePartAD copy; the update writes the copy of the cached SitePart.
        Assert.Equal("SitePartAD 6", WithWTPlus(UpdateWithWTPlus));
        Assert.Same(part.CurrentSitePart, part.CurrentSitePartAD);
        Assert.Equal("1:6/0", Figures(Load(wtdp, 1).SiteParts));

        part.DBDelete();
        Assert.Equal(0, wtdp.OpenDataTable("SELECT * FROM Parts WHERE ID=1;").Rows.Count);
        Assert.Null(part.GetSitePart());
        Assert.Single(wtdp.OpenDataTable("SELECT * FROM SiteParts;").Rows);
    }

    [Fact]
    public void SitePartsAreCreatedFoundAndReplaced()
    {
        var wtdp = TestDb.Reset("INSERT INTO Parts (ID, MID) VALUES (1,'P1'),(2,'P2');",
            "INSERT INTO SiteParts (SiteNr, PartID, Stock, Available, Preferred) VALUES (1,2,8,8,1);");
        var part = Load(wtdp, 1);
        Assert.Null(part.GetSitePart(2));
        Assert.False(part.Preferred);

        // Without an original the site's own SitePart is taken, made when missing.
        part.CreateNewSitePart(null, 2);
        Assert.Equal("2:0/0", Figures(part.SiteParts));

        // An original is copied: new row, this part, no stock, PSUsed.
        SitePart original = Load(wtdp, 2).GetSitePart();
        part.CreateNewSitePart(original);
        Assert.True(original.PSUsed && original.Preferred);
        Assert.True(part.Preferred);
        Assert.Equal("1:0/0 2:0/0", Figures(Load(wtdp, 1).SiteParts));
        Assert.Equal("1:8/8", Figures(Load(wtdp, 2).SiteParts));

        // GetSitePart makes a missing one in memory only; UpdateSiteParts replaces by site and part or appends.
        Assert.Equal(3, part.GetSitePart(3, true).SiteNr);
        var replacement = new SitePart(wtdp, 2, 1, true) { Stock = 1 };
        part.UpdateSiteParts(replacement);
        part.UpdateSiteParts(new SitePart(wtdp, 4, 1, true));
        Assert.Same(replacement, part.GetSitePart(2));
        Assert.Equal("1:0/0 2:1/0 3:0/0 4:0/0", Figures(part.SiteParts));
        Assert.Equal(2, wtdp.OpenDataTable("SELECT * FROM SiteParts WHERE PartID=1;").Rows.Count);

        // The home site's SitePart stays where it is when another site gets one.
        part.CreateNewSitePart(null, 5);
        Assert.Equal("1:0/0 2:1/0 3:0/0 4:0/0 5:0/0", Figures(part.SiteParts));
    }

    [Fact]
    public void OverviewListsAllSitesThenHomeThenTheOthersByName()
    {
        Stocked();
        var rows = new Part(WTApplication.WTDP, 1).GetSitePartsDataSource()
            .Select(b => string.Join("|", b.SiteName, b.SiteNr, b.Stock, b.Available, b.Ordered, b.SortOrder));
        Assert.Equal(new[] { "All sites|0|9|11|13|0", "Main|1|4|6|9|1", "Alpha|3|0|0|0|2", "Bravo|2|5|5|4|4", "Zulu|4|0|0|0|8" }, rows);
    }

    [Fact]
    public void HistoryGivesStockAndAvailablePerSite()
    {
        Stocked();
        // Type 2 adds to Available only, type 1 takes from Available only, type 9 within a site is left out.
        Assert.Equal("1:4/6 2:5/5", Figures(Part.GetStockValuesFromHistory(1)
            .Select(h => new SitePart(null, h.Key, 1, true) { Stock = h.Value.Stock, Available = h.Value.Available.Value })));
        Assert.Equal(new[] { 2 }, Part.GetStockValuesFromHistory(1, 2).Keys);

        // A site with outgoing bookings only starts from zero.
        WTApplication.WTDP.ExecuteNonQuery("INSERT INTO Accounts VALUES (31,3); INSERT INTO Actions (ActionTypeNr, State, PartID, AccountNrFrom, AccountNrTo, Value, Debit) VALUES (6,0,1,31,90,2,0);");
        ActionInfo site3 = Part.GetStockValuesFromHistory(1, 3)[3];
        Assert.Equal("-2/-2", site3.Stock + "/" + site3.Available);
    }

    [Fact]
    public void CorruptedStockIsFoundAndFixedFromHistory()
    {
        var wtdp = Stocked();
        var part = Load(wtdp, 1);
        List<SitePart> fromHistory;
        Assert.False(part.AreStockValuesCorrupted(out fromHistory));
        Assert.Null(fromHistory);

        // Site 3 has no history, so it is correct only at zero.
        part.GetSitePart(3).Stock = 2;
        Assert.True(part.AreStockValuesCorrupted(out fromHistory));
        Assert.Equal("1:4/6 2:5/5", Figures(fromHistory));

        // Sites missing from the source are left as they are.
        part.GetSitePart(1).Available = 0;
        part.FixStockValues(fromHistory);
        Assert.Equal("1:4/6 2:5/5 3:2/0", Figures(part.SiteParts));
        Assert.Equal("1:4/6 2:5/5 3:0/0", Figures(Load(wtdp, 1).SiteParts));
    }

    [Fact]
    public void CatalogueDataReplacesPartDataButNeverAnOlderDate()
    {
        var wtdp = TestDb.Reset("INSERT INTO Parts (ID, Nr, OwnerNr, MID, Descript, SpinDir, PackageSize, UMDate, USign) VALUES "
            + "(5,500,2,'CAT-1','Catalogue insert',2,10,'2024-05-01 00:00:00','cat'),"
            + "(6,600,2,'CAT-2','Older insert',NULL,1,'2020-01-01 00:00:00','old'),(7,700,3,'X',NULL,1,1,NULL,NULL);");
        DataTable cat = wtdp.OpenDataTable("SELECT * FROM Parts ORDER BY ID;");
        var part = new Part(wtdp, 0);
        part.FillDataFromCatalog(cat.Rows[0]);
        Assert.Equal("5 500 2 CAT-1 Catalogue insert 2 10 01.05.2024 cat", string.Join(" ", part.ID, part.Nr, part.OwnerNr,
            part.MID, part.Descript, part.SpinDir, part.PackageSize, part.UMDate.Value.ToString("dd.MM.yyyy"), part.USign));

        part.ReplaceDataFromCatalog(cat.Rows[1]);
        Assert.Equal("5 500 CAT-2 Older insert  2024 cat", string.Join(" ", part.ID, part.Nr, part.MID, part.Descript,
            part.SpinDir, part.UMDate.Value.Year, part.USign));

        Assert.Equal(2, Part.UpdateUMDateForOwnerParts(new DateTime(2025, 1, 1), 2));
        Assert.Equal(2025, Load(wtdp, 6).UMDate.Value.Year);
        Assert.Null(Load(wtdp, 7).UMDate);
    }

    [Fact]
    public void CutterDescriptionAndTextComeFromThePart()
    {
        var part = new Part(null, 8) { UNr = 12, Descript = "Insert", MID = "M1", OwnerNr = 1, GroupID = 3 };
        Cutter cutter = part.TPCutter;
        Assert.Equal("8 12 Insert", cutter.Nr + " " + cutter.Description);
        Assert.Same(cutter, part.TPCutter);

        // The UNr prefix is left out only for 0; null leaves a space.
        part.UNr = 0;
        Assert.Equal("Insert", part.CutDataEntityDescription);
        part.UNr = null;
        Assert.Equal(" Insert", part.CutDataEntityDescription);
        Assert.Equal("Part ID=8, ID=8, OwnerNr=1, UNr=, UClass=, UID=, MID='M1', GroupID=3", part.ToString());
    }
}
