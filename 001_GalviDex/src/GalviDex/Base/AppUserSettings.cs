using System.Configuration;

namespace GalviDex.Base
{
    /// <summary>
    /// The user's settings, read from the appSettings of the program's .config file.
    /// </summary>
    public class AppUserSettings
    {
        private static AppUserSettings instance;

        public static AppUserSettings GetInstance()
        {
            if (instance == null)
                instance = new AppUserSettings();
            return instance;
        }

        /// <summary>
        /// The Materials column that holds the material norm.
        /// </summary>
        public string MaterialField1
        {
            get { return ConfigurationManager.AppSettings["MaterialField1"]; }
        }

        public short MasterOwnerNr
        {
            get { return short.Parse(ConfigurationManager.AppSettings["MasterOwnerNr"] ?? "0"); }
        }
    }
}
