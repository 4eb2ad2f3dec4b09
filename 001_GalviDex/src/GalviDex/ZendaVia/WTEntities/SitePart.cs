using System.Data;
using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The stock of a part at one site (a row of SiteParts).
    /// </summary>
    [DBTable("SiteParts", "Nr")]
    public class SitePart : WTDataBound
    {
        /// <summary>
        /// isNew: the row is not stored yet, so DBUpdateOrInsert inserts it.
        /// </summary>
        public SitePart(WTDataProvider wtdp, int siteNr, int partId, bool isNew) : base(wtdp, 0)
        {
            SiteNr = siteNr;
            PartID = partId;
            Loaded = !isNew;
        }

        internal SitePart(WTDataProvider wtdp, DataRow row) : this(wtdp, 0, 0, false)
        {
            FillDataFromWTDataSet(row);
        }

        [DBFieldInt]
        public int SiteNr { get; set; }

        [DBFieldInt]
        public int PartID { get; set; }

        [DBFieldShort]
        public short Stock { get; set; }

        [DBFieldShort]
        public short Available { get; set; }

        [DBFieldBool]
        public bool Preferred { get; set; }

        [DBFieldBool]
        public bool PSUsed { get; set; }

        /// <summary>
        /// Makes this a new row for a copied part: no key, no stock.
        /// </summary>
        public void PrepareThisForCopy()
        {
            Nr = 0;
            Loaded = false;
            Stock = 0;
            Available = 0;
        }
    }
}
