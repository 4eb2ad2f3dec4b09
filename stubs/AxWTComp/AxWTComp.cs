// Stand-in for the AxWTComp ActiveX control wrapper, which can't be had: a plain Control
// holding the Value that bindings read and write.
using System.Windows.Forms;

namespace GalviDex.Controls {
    public class AxWTComp : Control {
        public object Value { get; set; }
    }
}
