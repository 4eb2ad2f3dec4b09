using System.Windows.Forms;

namespace GalviDex.Base
{
    /// <summary>
    /// One entry of a BindingFormatsList: the control and the source field it is bound to.
    /// </summary>
    public class BindingFormat
    {
        public Control Ctrl;
        public string FieldName;
        public object Default;
        public string Format;
        /// <summary>32767, the TextBox default, leaves the control's MaxLength as it is.</summary>
        public int MaxLength = 32767;
    }
}
