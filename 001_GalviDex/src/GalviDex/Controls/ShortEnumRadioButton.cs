using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GalviDex.Controls {
    /// <summary>
    /// One of a group of radio buttons bound to the same short (enum) field: the button is checked
    /// while the field holds its Value.
    /// </summary>
    public class ShortEnumRadioButton : RadioButton {
        public short Value { get; set; }

        public event EventHandler CheckedValueChanged;

        [Bindable(true)]
        public short CheckedValue {
            get { return Checked ? Value : checkedValue; }
            set { checkedValue = value; Checked = value == Value; }
        }
        private short checkedValue;

        protected override void OnCheckedChanged(EventArgs e) {
            base.OnCheckedChanged(e);
            if (Checked) CheckedValueChanged?.Invoke(this, e);
        }
    }
}
