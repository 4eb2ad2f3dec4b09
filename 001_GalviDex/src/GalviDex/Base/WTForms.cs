/*
 * Two WinForms helpers: a test for whether a control has any data binding, and a modal OK-only
 * error box over the owner, titled with the product name.
 */
using System.Windows.Forms;

namespace GalviDex.Base
{
    public static class WTForms
    {
        public static bool IsBound(Control ctrl)
        {
            return ctrl.DataBindings.Count > 0;
        }

        public static void ShowErrorMessageBox(string message, IWin32Window owner)
        {
            MessageBox.Show(owner, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
