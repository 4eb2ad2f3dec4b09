/*
 * Text box that defaults to a single-line border and, unless turned off, clears its text whenever
 * its last data binding is removed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace GalviDex.Controls {
    public class WTTextBox : TextBox {
        public WTTextBox() {
            BorderStyle = BorderStyle.FixedSingle;
            ClearTextIfDataBindingsEmpty = true;
            DataBindings.CollectionChanged += DataBindingsOnCollectionChanged;
        }

        [DefaultValue(typeof(BorderStyle), "FixedSingle")]
        public new BorderStyle BorderStyle {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        [DefaultValue(true)]
        public bool ClearTextIfDataBindingsEmpty { get; set; }

        /// <summary>
        /// Runs on every binding change; a Count below 1 means no bindings remain, so text from a
        /// removed binding does not linger.
        /// </summary>
        private void DataBindingsOnCollectionChanged(object sender, CollectionChangeEventArgs collectionChangeEventArgs) {
            if (ClearTextIfDataBindingsEmpty && DataBindings.Count < 1) Text = "";
        }
    }
}
