using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GalviDex.Controls {
    /// <summary>
    /// One of a group of radio buttons bound to the same int (enum) field: the button is checked
    /// while the field holds its Value.
    /// </summary>
    public class IntEnumRadioButton : RadioButton {
        public int Value { get; set; }

        public event EventHandler CheckedValueChanged;

        [Bindable(true)]
        public int CheckedValue {
            get { return Checked ? Value : checkedValue; }
            set { checkedValue = value; Checked = value == Value; }
        }
        private int checkedValue;

        protected override void OnCheckedChanged(EventArgs e) {
            base.OnCheckedChanged(e);
            if (Checked) CheckedValueChanged?.Invoke(this, e);
        }
    }
}
