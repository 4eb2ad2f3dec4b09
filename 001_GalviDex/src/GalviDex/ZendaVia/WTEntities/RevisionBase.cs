using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// A revision of an entity, a row of the entity's revisions table.
    /// </summary>
    public abstract class RevisionBase : WTDataBound
    {
        protected RevisionBase()
        {
        }

        protected RevisionBase(WTDataProvider wtdp, int nr) : base(wtdp, nr)
        {
        }
    }
}
