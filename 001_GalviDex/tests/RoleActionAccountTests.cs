/*
 * Tests WTRoleActionAccount against a freshly reset database that holds action types 5 and 6 and
 * one account record, 1, which points at type 5. Each test loads record 1, changes or reloads it,
 * and then reads ActionTypeNr straight from the table to see what was written.
 */
using System.Linq;
using GalviDex.Base;
using Xunit;

public class RoleActionAccountTests
{
    static WTDataProvider Db()
    {
        // Reset recreates the schema and then runs these inserts. Type 6 gives the tests a second
        // existing action type to switch the account to.
        return TestDb.Reset("INSERT INTO ActionTypes (Nr) VALUES (5), (6);",
            "INSERT INTO RoleActionAccounts (Nr, ActionTypeNr) VALUES (1, 5);");
    }

    static int StoredActionTypeNr(WTDataProvider wtdp)
    {
        // Reads the table directly rather than through the account object, so the assertions see
        // what was stored, not what the object holds.
        using (WTDataSet ds = wtdp.OpenDataset("SELECT ActionTypeNr FROM RoleActionAccounts WHERE Nr = 1;"))
            return ds.GetFieldValueAsInt("ActionTypeNr");
    }

    [Fact]
    public void LoadsAccountGivesItsActionTypeAndUpdates()
    {
        var wtdp = Db();
        var account = new WTRoleActionAccount();
        // Before any load, the account has no action type object.
        Assert.Null(account.WTActionType);

        Assert.True(account.Load(1));
        Assert.True(account.Loaded());
        Assert.True(account.WTActionType.Loaded);
        Assert.Equal(5, account.WTActionType.Nr);

        account.CurrentRoleActionAccount.ActionTypeNr = 6;
        account.Update();
        Assert.Equal(6, StoredActionTypeNr(wtdp));
    }

    [Fact]
    public void ReloadSavesPendingChangesFirst()
    {
        var wtdp = Db();
        var account = new WTRoleActionAccount();
        account.Load(1);
        account.CurrentRoleActionAccount.ActionTypeNr = 6;

        // The parameterless Load reloads the remembered record 1. Both the object and the table
        // show 6 afterwards, so the pending change was written before the reread.
        account.Load();
        Assert.Equal(6, account.CurrentRoleActionAccount.ActionTypeNr);
        Assert.Equal(6, StoredActionTypeNr(wtdp));
    }

    [Fact]
    public void ReloadWithNothingRememberedShowsMessage186()
    {
        Db();
        var account = new WTRoleActionAccount();
        // While d exists, d.Messages collects the messages shown. Single requires exactly one.
        using (var d = new Dialogs())
        {
            account.Load();
            Assert.Equal("There is no record to reload.", d.Messages.Single());
        }
        Assert.False(account.Loaded());
    }
}
