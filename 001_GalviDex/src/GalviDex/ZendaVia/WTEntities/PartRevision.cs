/*
 * A row of PartRevisions, keyed by Nr, with no fields beyond RevisionBase.
 */
using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    [DBTable("PartRevisions", "Nr")]
    public class PartRevision : RevisionBase
    {
        public PartRevision()
        {
        }

        public PartRevision(WTDataProvider wtdp, int nr) : base(wtdp, nr)
        {
        }
    }
}
