using GalviDex.Base;

namespace GalviDex.ZendaVia
{
    public static class ZendaViaApplication
    {
        /// <summary>
        /// The user the program runs for.
        /// </summary>
        public static AppUser appUser;
    }
}
