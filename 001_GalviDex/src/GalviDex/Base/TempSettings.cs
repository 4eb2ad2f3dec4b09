using System;

namespace GalviDex.Base
{
    public class TempSettings
    {
        private static TempSettings instance;

        public static TempSettings GetInstance()
        {
            if (instance == null)
                instance = new TempSettings();
            return instance;
        }

        /// <summary>
        /// The login name of the operating system's user.
        /// </summary>
        public string UserName
        {
            get { return Environment.UserName; }
        }
    }
}
