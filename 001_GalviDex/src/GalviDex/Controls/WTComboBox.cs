/*
 * A ComboBox carrying a ReadOnly flag for its users to set.
 */
using System.Windows.Forms;

namespace GalviDex.Controls {
    public class WTComboBox : ComboBox {
        public bool ReadOnly { get; set; }
    }
}
