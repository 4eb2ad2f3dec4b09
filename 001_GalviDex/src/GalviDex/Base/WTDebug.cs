using System;

namespace GalviDex.Base
{
    public static class WTDebug
    {
        /// <summary>
        /// Writes the exception to the error output, with its stack trace when asked.
        /// </summary>
        public static void Exception2Console(Exception ex, bool withStackTrace)
        {
            Console.Error.WriteLine(withStackTrace ? ex.ToString() : ex.GetType().Name + ": " + ex.Message);
        }
    }
}
