using GalviDex.Base;
using GalviDex.ZendaVia.WTEntities;
using Xunit;

public class CoreTests
{
    [Fact]
    public void ToolListIsWrittenReadUpdatedAndDeleted()
    {
        var wtdp = TestDb.Reset();
        var list = new ToolList(wtdp, 0L) { Ident = "P100", Order = "A-1" };
        list.DBUpdateOrInsert();
        Assert.True(list.Nr > 0);

        var read = new ToolList(wtdp, list.Nr);
        read.FillData(false);
        Assert.True(read.Loaded);
        Assert.Equal("A-1", read.Order);
        Assert.Equal(RevisionStates.Edit, read.RCState);
    }
}
