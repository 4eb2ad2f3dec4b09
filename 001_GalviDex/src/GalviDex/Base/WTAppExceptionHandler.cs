using System;
using System.Windows.Forms;

namespace GalviDex.Base
{
    /// <summary>
    /// Shows an exception that nothing else handled, under a heading, and logs it.
    /// </summary>
    public class WTAppExceptionHandler
    {
        private readonly string heading;

        public WTAppExceptionHandler(string heading)
        {
            this.heading = heading;
        }

        public void ProcessException(Exception ex)
        {
            WTDebug.Exception2Console(ex, true);
            MessageBox.Show(heading + Environment.NewLine + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
