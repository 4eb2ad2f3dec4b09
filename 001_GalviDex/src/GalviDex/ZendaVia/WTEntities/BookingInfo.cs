namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// One line of a part's stock overview: a site, or all sites with SiteNr 0.
    /// </summary>
    public class BookingInfo
    {
        public string SiteName { get; set; }
        public int SiteNr { get; set; }
        public short Stock { get; set; }
        public short Available { get; set; }
        public int Ordered { get; set; }
        public int SortOrder { get; set; }
    }
}
