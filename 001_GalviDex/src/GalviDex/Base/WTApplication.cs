namespace GalviDex.Base
{
    /// <summary>
    /// Base of the GalviDex programs: the database and language they work with.
    /// </summary>
    public class WTApplication
    {
        public static WTDataProvider WTDP;
        public static WTLanguage WTLang;
        public static string AppID;

        /// <summary>
        /// Connects to the database of the program's .config file and loads the language.
        /// </summary>
        public static void InitializeSynchronous(string appID, string langAppID, bool loadLanguage)
        {
            AppID = appID;
            WTDP = WTDataProvider.GetDefaultInstance();
            if (loadLanguage)
                WTLang = WTLanguage.GetDefaultInstance();
        }
    }
}
