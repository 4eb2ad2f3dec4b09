/*
 * Checks the data layer against a test database rebuilt by TestDb.Reset with each test's own seed
 * rows, so no test depends on another's data. It covers saving, reloading, updating and deleting
 * entities, parameterized datasets and column metadata, user rights, language lookups with control
 * translation, and comparing names without diacritics.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalviDex.Base;
using GalviDex.ZendaVia.WTEntities;
using Xunit;

public class CoreTests
{
    [Fact]
    public void EntitiesAreWrittenReadUpdatedAndDeleted()
    {
        var wtdp = TestDb.Reset();
        // Created with Nr 0 and then saved, the list is expected to get a positive Nr, which the
        // entry uses as its ToolListNr.
        var list = new ToolList(wtdp, 0L) { Ident = "P100", Order = "A-1", MaterialNr = 7 };
        list.DBUpdateOrInsert();
        Assert.True(list.Nr > 0);

        // The second DBUpdateOrInsert must update the existing row: the reload shows Rem "changed"
        // and ToolList still holds a single row.
        var entry = new ToolListToolExt(wtdp) { ToolListNr = (int)list.Nr, ToolNr = 12, T = 3, OperatingTime = 1.5f };
        entry.DBUpdateOrInsert();
        entry.Rem = "changed";
        entry.DBUpdateOrInsert();

        var read = new ToolListToolExt(wtdp) { Nr = entry.Nr };
        read.FillData(false);
        Assert.True(read.Loaded);
        // D was never set, so it has to come back as null.
        Assert.Equal(new object[] { 12, 3, 1.5f, "changed", null }, new object[] { read.ToolNr, read.T, read.OperatingTime, read.Rem, read.D });
        Assert.Equal(1, wtdp.OpenDataTable("SELECT * FROM ToolList").Rows.Count);

        var header = new ToolList(wtdp, list.Nr);
        header.FillData(false);
        // MatClassNr was never set and reads back null; a newly saved list is expected in
        // RevisionStates.Edit.
        Assert.Equal(new object[] { "A-1", 7, null, RevisionStates.Edit }, new object[] { header.Order, header.MaterialNr, header.MatClassNr, header.RCState });

        header.DBDelete();
        // After DBDelete the reload finds no row, which FillData reports by leaving Loaded false.
        header.FillData(false);
        Assert.False(header.Loaded);
    }

    [Fact]
    public void DataProviderReadsParametersColumnsAndVersion()
    {
        var wtdp = TestDb.Reset("INSERT INTO machines (Nr, Name, TRelation) VALUES (4, 'Lathe', 1), (5, 'Mill', 0);");
        // @n is bound to "Mill", so the row with Nr 5 is read and not the one with Nr 4.
        using (WTDataSet ds = wtdp.OpenDataset("SELECT Nr FROM machines WHERE Name=@n;",
                   new[] { new QueryParametersDefinition("@n", DbType.String, 0, "Name", "Mill") }, null, null))
            Assert.Equal(5, ds.GetFieldValueAsInt("Nr"));
        // MAX over no matching rows yields NULL, which GetFieldValueAsInt is expected to return as
        // 0.
        using (WTDataSet ds = wtdp.OpenDataset("SELECT MAX(Nr) AS m FROM machines WHERE Nr > 9;", null, null))
            Assert.Equal(0, ds.GetFieldValueAsInt("m"));
        Assert.Equal(50, new FieldProperties(wtdp, "ToolLists", "Ident").ColumnSize);
        Assert.Equal(30, new FieldProperties(wtdp, "ToolLists", "Order").ColumnSize);
        Assert.Contains("Norm", wtdp.GetColumns("Materials"));
        Assert.Equal(10, wtdp.Version.Major);
    }

    [Fact]
    public void UserIsFoundWithItsRights()
    {
        var wtdp = TestDb.Reset("INSERT INTO Users (Nr, Name) VALUES (1, 'anna');",
                                "INSERT INTO UserRights (UserNr, RightName) VALUES (1, 'Lists_W');");
        // GetRight is true only for a right stored for the user, and an unknown name gives null,
        // not a user without rights.
        AppUser user = AppUser.GetUserByName(wtdp, "anna");
        Assert.True(user.GetRight("Lists_W"));
        Assert.False(user.GetRight("Lists_ND"));
        Assert.Null(AppUser.GetUserByName(wtdp, "bob"));
    }

    [Fact]
    public void LanguageGivesMessagesAndCaptionsOrTheDefault()
    {
        TestDb.Reset("INSERT INTO LangMessages (Nr, Text) VALUES (4, 'No licence');",
                     "INSERT INTO LangCaptions (App, Form, Control, Text) VALUES ('WTML', 'F', 'btnOK', 'Take');");
        WTLanguage lang = WTLanguage.GetDefaultInstance();
        // GetDefaultInstance is expected to register the instance it returns as
        // WTApplication.WTLang.
        Assert.Same(lang, WTApplication.WTLang);
        Assert.Equal("No licence", lang.GetMsgSafe(4, "x"));
        // Message 5 has no row, so the fallback text passed in comes back.
        Assert.Equal("given", lang.GetMsgSafe(5, "given"));

        var form = new Form { Name = "F" };
        var ok = new Button { Name = "btnOK", Text = "OK", Tag = "/T" };
        var untagged = new Button { Name = "btnOK", Text = "OK" };
        form.Controls.AddRange(new Control[] { ok, untagged });
        // Both buttons share the name btnOK, yet only the one tagged "/T" gets the caption "Take";
        // the untagged one keeps "OK".
        lang.Translate("WTML", "F", form);
        Assert.Equal(new[] { "Take", "OK" }, new[] { ok.Text, untagged.Text });
    }

    [Fact]
    public void NamesCompareWithoutDiacriticsAndCase()
    {
        // "ü" matches "U" once diacritics and case are ignored, but a different letter still makes
        // the names differ.
        Assert.True("Drehmaschine Müller".EqualsIgnoringDiacriticsAndCase("DREHMASCHINE MULLER"));
        Assert.False("Müller".EqualsIgnoringDiacriticsAndCase("Miller"));
    }
}
