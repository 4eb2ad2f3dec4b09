using System.Reflection;
using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The SitePart that WTPlus works on: a copy, so its changes reach the site's SitePart only
    /// through the database.
    /// </summary>
    public class SitePartAD : SitePart
    {
        public SitePartAD(WTDataProvider wtdp, int siteNr, int partId, bool isNew) : base(wtdp, siteNr, partId, isNew)
        {
        }

        /// <summary>
        /// Copies the stored fields; withKey also copies the key, so this writes the source's row.
        /// </summary>
        public void CopyFrom(SitePart source, bool withKey)
        {
            foreach (PropertyInfo p in DBFields)
                p.SetValue(this, p.GetValue(source, null), null);
            if (withKey)
            {
                Nr = source.Nr;
                Loaded = source.Loaded;
            }
        }
    }
}
