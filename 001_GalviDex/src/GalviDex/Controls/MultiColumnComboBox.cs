/*
 * A ComboBox subclass that adds no members of its own.
 */
using System.Windows.Forms;

namespace GalviDex.Controls {
    public class MultiColumnComboBox : ComboBox {
    }
}
