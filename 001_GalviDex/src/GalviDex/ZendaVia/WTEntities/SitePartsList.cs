using System.Collections.Generic;
using System.Data;
using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The SiteParts of one part.
    /// </summary>
    public class SitePartsList : List<SitePart>
    {
        private readonly WTDataProvider WTDP;

        public SitePartsList(WTDataProvider wtdp, int partId)
        {
            WTDP = wtdp;
            PartID = partId;
        }

        public int PartID { get; private set; }

        /// <summary>
        /// Replaces the list by the stored SiteParts of the part.
        /// </summary>
        public void Load(int partId)
        {
            PartID = partId;
            Clear();
            foreach (DataRow row in WTDP.OpenDataTable("SELECT * FROM SiteParts WHERE PartID=@PartID;",
                         new[] { "@PartID" }, new object[] { partId }).Rows)
                Add(new SitePart(WTDP, row));
        }

        /// <summary>
        /// Stores the SitePart (a new one is inserted, a stored one updated) and lists it.
        /// </summary>
        public void DBAdd(SitePart sp)
        {
            sp.DBUpdateOrInsert();
            if (!Contains(sp))
                Add(sp);
        }
    }
}
