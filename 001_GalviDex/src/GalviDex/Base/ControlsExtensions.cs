/*
 * Binds WinForms controls to data-source fields and locks or unlocks them for editing.
 * BindingFormatsList holds one BindingFormat per control. Bind chooses which control property to
 * bind from the control's type, and UnBind removes those bindings so the list can be bound to a
 * new source afterwards. Lock and Unlock both go through SetLocked, which turns locking into
 * ReadOnly or Enabled depending on the control type. AnyControlChanged has an event-handler
 * signature and sets the Changed flag when hooked to a control's change event.
 */
using System.Windows.Forms;

using System.Collections.Generic;
using System.Runtime.InteropServices;

using GalviDex.Controls;


namespace GalviDex.Base
{
    public static class ControlsExtensions
    {
        /// <summary>
        /// Walks up the Parent chain until it finds a Form. If the chain ends without one, the
        /// recursive call receives a null Parent and the result is null.
        /// </summary>
        public static Form GetParentForm(this Control ctrl)
        {
            if (ctrl is Form)
                return ctrl as Form;
            else
                return (ctrl == null ? null : ctrl.Parent.GetParentForm());
        }

        public static void RefreshBoundValue(this Control ctrl)
        {
            // Reloads the value of the control's first binding from its data source, so the
            // control shows the source's current value.
            if (WTForms.IsBound(ctrl))
                ctrl.DataBindings[0].ReadValue();
        }

        /// <summary>
        /// Yields the controls lazily, in array order.
        /// </summary>
        public static IEnumerable<Control> GetControls(this BindingFormat[] bfs)
        {
            foreach (BindingFormat bf in bfs)
            {
                yield return bf.Ctrl;
            }

        }

        public static void Lock(this Control ctrl, bool locked = true)
        {
            SetLocked(ref ctrl, locked);
        }

        public static void Unlock(this Control ctrl)
        {
            SetLocked(ref ctrl, false);
        }

        /// <summary>
        /// Text boxes become read-only but stay enabled. WTComboBox gets both ReadOnly and Enabled.
        /// Link labels are left unchanged. Every other control is disabled when locked.
        /// </summary>
        private static void SetLocked(ref Control ctrl, bool locked)
        {
            if (ctrl is TextBox)
            {
                ((TextBox)ctrl).ReadOnly = locked;
            }
            else if (ctrl is WTComboBox)
            {
                ((WTComboBox)ctrl).ReadOnly = locked;
                ((WTComboBox)ctrl).Enabled = !locked;
            }
            else if (ctrl is LinkLabel)
            { /* leave links untouched */ }
            else if (ctrl is AxWTComp)
            { ((AxWTComp)ctrl).Enabled = !locked; }
            else
                ctrl.Enabled = !locked;
        }

        public static void ShowAndBringToFront(this Control ctrl)
        {
            ctrl.Show();
            ctrl.BringToFront();
        }
    }

    [ComVisible(false)]
    public class BindingFormatsList : List<BindingFormat>
    {
        /// <summary>
        /// Only AnyControlChanged sets this, and nothing in this class resets it to false.
        /// </summary>
        public bool Changed = false;

        public BindingFormatsList()
        {
        }

        public BindingFormatsList(IEnumerable<BindingFormat> collection) : base(collection)
        {
        }

        public BindingFormatsList(int capacity) : base(capacity)
        {
        }

        public void AnyControlChanged(object sender, System.EventArgs e)
        {
            Changed = true;
        }

        /// <summary>
        /// Each BindingFormat is bound on its own. An ArgumentException, such as one for an unknown
        /// field name, is logged and skipped, so the remaining controls are still bound.
        /// </summary>
        public void Bind(object bindingSource)
        {
            foreach (BindingFormat bf in this)
            {
                try {
                    if (bf.Ctrl is CheckBox)
                    {
                        bf.Ctrl.DataBindings.Add("Checked", bindingSource, bf.FieldName, true);
                    }
                    else if ((bf.Ctrl is IntEnumRadioButton || bf.Ctrl is ShortEnumRadioButton))
                    {
                        // Enum radio buttons bind CheckedValue with formatting off, so the source
                        // value is passed through unformatted.
                        bf.Ctrl.DataBindings.Add("CheckedValue", bindingSource, bf.FieldName, false);
                    }
                    else if (bf.Ctrl is ComboBox || bf.Ctrl is WTComboBox || bf.Ctrl is MultiColumnComboBox)
                    {
                        Binding b = bf.Ctrl.DataBindings.Add("SelectedValue", bindingSource, bf.FieldName, true);
                        // Nach dem Einlesen von DataSource und SelectedValue den (andernfalls leeren) ComboBox-Control wie erwünscht füllen.
                        // Besonders wichtig, wenn umgebendes BindingSource wiederholt geladen wird.
                        if (b.DataSource != null && bindingSource != null)
                            b.ReadValue();
                    }
                    else if (bf.Ctrl is PictureBox)
                    {
                        bf.Ctrl.DataBindings.Add("WTCPicture", bindingSource, bf.FieldName, false);
                    }
                    else if (bf.Ctrl is AxWTComp)
                    {
                        bf.Ctrl.DataBindings.Add("Value", bindingSource, bf.FieldName, false);
                    }
                    else if (bf.Ctrl is TextBox)
                    {
                        Binding binding = new Binding(
                            "Text", // control property
                            bindingSource,
                            bf.FieldName,   // datasource property
                            true,   // formattingEnabled
                            DataSourceUpdateMode.OnPropertyChanged, // data source updating
                            bf.Default,   // nullValue (DataSourceNullValue muß auch beim Schreiben gesetzt werden)
                            bf.Format
                            );
                        binding.FormattingEnabled = true; // Mono's constructor drops formattingEnabled
                        bf.Ctrl.DataBindings.Add(binding);
                        // 32767 is the default TextBox.MaxLength, so only a non-default length
                        // from the BindingFormat is applied.
                        if (32767 != bf.MaxLength)
                            ((TextBox)bf.Ctrl).MaxLength = bf.MaxLength;
                    }
                    else
                    {
                        Binding binding = new Binding(
                            "Text", // control property
                            bindingSource,
                            bf.FieldName,   // datasource property
                            true,   // formattingEnabled
                            DataSourceUpdateMode.OnPropertyChanged, // data source updating
                            bf.Default,   // nullValue (DataSourceNullValue muß auch beim Schreiben gesetzt werden)
                            bf.Format
                            );
                        binding.FormattingEnabled = true; // Mono's constructor drops formattingEnabled
                        bf.Ctrl.DataBindings.Add(binding);
                    }
                    // Controls that implement IBoundControl are also told which field they
                    // display.
                    if (bf.Ctrl is IBoundControl)
                    {
                        ((IBoundControl)bf.Ctrl).DataMember = bf.FieldName;
                    }

                    // Set on the control's first binding so that a null written back to the source
                    // becomes bf.Default, matching the nullValue already given to text bindings.
                    if (bf.Default != null)
                        bf.Ctrl.DataBindings[0].DataSourceNullValue = bf.Default;
                }
                catch(System.ArgumentException ae)
                {
                    // An error occured
                    WTDebug.Exception2Console(ae, false);
                }
            }
        }

        /// <summary>
        /// Call this before binding the same controls to another source with Bind; afterwards the
        /// controls have no bindings.
        /// </summary>
        public void UnBind()
        {
            foreach (BindingFormat bf in this)
            {
                // Mono's Clear leaves the bindings attached; Never stops them writing to the old source.
                foreach (Binding b in bf.Ctrl.DataBindings)
                    b.DataSourceUpdateMode = DataSourceUpdateMode.Never;
                bf.Ctrl.DataBindings.Clear();
            }
        }
    }
}
