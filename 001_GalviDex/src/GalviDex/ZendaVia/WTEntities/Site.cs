using System.Configuration;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// A site that keeps stock (table Sites).
    /// </summary>
    public static class Site
    {
        /// <summary>
        /// The home site, from appSettings "SiteNr" of the program's .config file.
        /// </summary>
        public static int CurrentNr
        {
            get { return int.Parse(ConfigurationManager.AppSettings["SiteNr"] ?? "0"); }
        }
    }
}
