using System;
using System.IO;

namespace GalviDex.Base
{
    public static class WTIO
    {
        /// <summary>
        /// The folder of the running program.
        /// </summary>
        public static string ApplicationRootDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// GalviDex under the user's application data folder.
        /// </summary>
        public static string ApplicationDataRootDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalviDex"); }
        }
    }
}
