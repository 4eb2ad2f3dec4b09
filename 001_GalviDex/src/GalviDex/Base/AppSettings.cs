using System.Configuration;

namespace GalviDex.Base
{
    /// <summary>
    /// The installation's settings, read from the appSettings of the program's .config file.
    /// </summary>
    public class AppSettings
    {
        private static AppSettings instance;

        public static AppSettings GetInstance()
        {
            if (instance == null)
                instance = new AppSettings();
            return instance;
        }

        public bool WTPlus
        {
            get { return ConfigurationManager.AppSettings["WTPlus"] == "true"; }
        }
    }
}
