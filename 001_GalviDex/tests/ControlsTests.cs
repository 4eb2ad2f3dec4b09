/*
 * Exercises the GalviDex control helpers on real WinForms controls. A BindingFormatsList binds one
 * Src object to a form holding one control of each handled kind, and the checks read values in
 * both directions, the Changed flag, UnBind and rebinding. The other tests cover Lock and Unlock,
 * finding the parent form, refreshing a bound value, bringing a control to the front, the cipher
 * round trip and the waiting cursor. Add and Combo create controls already placed in a parent, so
 * each one takes part in its form's bindings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GalviDex.Base;
using GalviDex.Controls;
using Xunit;

public class ControlsTests
{
    /// <summary>
    /// Bind source with one property per control kind under test: Kind feeds the combo boxes and
    /// the int radio buttons, State the short radio button, and Comp both the AxWTComp and the
    /// PictureBox.
    /// </summary>
    public class Src
    {
        public string Name { get; set; }
        public float Number { get; set; }
        public bool Active { get; set; }
        public int Kind { get; set; }
        public short State { get; set; }
        public object Comp { get; set; }
    }

    /// <summary>
    /// Returns the control typed as it was passed, so a control can be created, parented and kept
    /// in one expression; the calls can be nested, as they are for the radio button held in a
    /// Panel.
    /// </summary>
    static T Add<T>(Control parent, T ctrl) where T : Control
    {
        parent.Controls.Add(ctrl);
        return ctrl;
    }

    /// <summary>
    /// ValueMember Key makes SelectedValue the int key of the chosen pair, so binding Kind = 2 is
    /// expected to select the entry shown as "two".
    /// </summary>
    static T Combo<T>(Form form) where T : ComboBox
    {
        T cb = Add(form, (T)Activator.CreateInstance(typeof(T)));
        cb.DisplayMember = "Value";
        cb.ValueMember = "Key";
        cb.DataSource = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(1, "one"), new KeyValuePair<int, string>(2, "two") };
        return cb;
    }

    [Fact]
    public void BindBindsEachControlByItsKindAndLogsABadFieldName()
    {
        // Name is left null so the format's Default "none" shows, and Number 1.5 with Format
        // "0.00" is expected to show as "1.50".
        var src = new Src { Number = 1.5f, Active = true, Kind = 2, State = 1, Comp = "c" };
        using (var form = new Form())
        {
            // The Name format sets no MaxLength, so the control's own 50 has to survive Bind,
            // while the Number format's MaxLength 10 replaces the TextBox default.
            var name = Add(form, new TextBox { MaxLength = 50 });
            var number = Add(form, new TextBox());
            var bad = Add(form, new TextBox());
            var check = Add(form, new CheckBox());
            var cb = Combo<ComboBox>(form);
            var wtcb = Combo<WTComboBox>(form);
            var mccb = Combo<MultiColumnComboBox>(form);
            var kind1 = Add(form, new IntEnumRadioButton { Value = 1 });
            var kind2 = Add(form, new IntEnumRadioButton { Value = 2 });
            // Placed inside a Panel, so Bind is checked on a control that is not a direct child of
            // the form.
            var state = Add(Add(form, new Panel()), new ShortEnumRadioButton { Value = 1 });
            var ax = Add(form, new AxWTComp());
            var pic = Add(form, new PictureBox());
            // "Nope" names no property of Src and a PictureBox is expected to get no binding; the
            // bad field name must not stop the controls listed after it from being bound.
            var list = new BindingFormatsList {
                new BindingFormat { Ctrl = name, FieldName = "Name", Default = "none" },
                new BindingFormat { Ctrl = bad, FieldName = "Nope" },
                new BindingFormat { Ctrl = pic, FieldName = "Comp" },
                new BindingFormat { Ctrl = number, FieldName = "Number", Format = "0.00", MaxLength = 10 },
                new BindingFormat { Ctrl = check, FieldName = "Active" },
                new BindingFormat { Ctrl = cb, FieldName = "Kind" },
                new BindingFormat { Ctrl = wtcb, FieldName = "Kind" },
                new BindingFormat { Ctrl = mccb, FieldName = "Kind" },
                new BindingFormat { Ctrl = kind1, FieldName = "Kind" },
                new BindingFormat { Ctrl = kind2, FieldName = "Kind" },
                new BindingFormat { Ctrl = state, FieldName = "State" },
                new BindingFormat { Ctrl = ax, FieldName = "Comp" },
            };
            form.Show();
            var log = new StringWriter();
            // Standard error is redirected only around Bind and restored in finally, so a throwing
            // Bind still leaves Console.Error as it was for later tests.
            TextWriter err = Console.Error;
            Console.SetError(log);
            try { list.Bind(src); }
            finally { Console.SetError(err); }

            Assert.Contains("ArgumentException", log.ToString());
            Assert.Empty(bad.DataBindings);
            Assert.Empty(pic.DataBindings);
            Assert.Equal("none", name.Text);
            Assert.Equal(50, name.MaxLength);
            Assert.Equal("1.50", number.Text);
            Assert.Equal(10, number.MaxLength);
            Assert.True(check.Checked);
            Assert.Equal(2, cb.SelectedValue);
            Assert.Equal(2, wtcb.SelectedValue);
            Assert.Equal(2, mccb.SelectedValue);
            // Kind is 2, so only the radio button whose Value is 2 is checked.
            Assert.False(kind1.Checked);
            Assert.True(kind2.Checked);
            Assert.True(state.Checked);
            Assert.Equal("c", ax.Value);

            // An edit to the TextBox reaches src.Name by itself, while the radio button needs an
            // explicit WriteValue before src.Kind becomes 1.
            name.Text = "N1";
            Assert.Equal("N1", src.Name);
            kind1.Checked = true;
            kind1.DataBindings[0].WriteValue();
            Assert.Equal(1, src.Kind);

            // The edit to "N1" left Changed false, so Bind does not set it on edits; it changes
            // only once AnyControlChanged is attached to an event by the caller.
            Assert.False(list.Changed);
            name.TextChanged += list.AnyControlChanged;
            name.Text = "N2";
            Assert.True(list.Changed);

            // After UnBind no control keeps a binding, so "N3" is not written to src, which keeps
            // "N2"; binding a second object then shows its values, Number 2 as "2.00".
            list.UnBind();
            Assert.All(list.ToArray().GetControls(), c => Assert.Empty(c.DataBindings));
            name.Text = "N3";
            var other = new Src { Name = "other", Number = 2f };
            list.Bind(other);
            Assert.Equal("N2", src.Name);
            Assert.Equal(1.5f, src.Number);
            Assert.Equal("2.00", number.Text);
        }
    }

    [Fact]
    public void LockMakesTextBoxesReadOnlyLeavesLinksAndDisablesTheRest()
    {
        var tb = new TextBox();
        var wtcb = new WTComboBox();
        var link = new LinkLabel();
        var button = new Button();
        var ax = new AxWTComp();
        Control[] all = { tb, wtcb, link, button, ax };
        foreach (Control c in all)
            c.Lock();
        Assert.True(tb.ReadOnly);
        Assert.True(tb.Enabled);
        Assert.True(wtcb.ReadOnly);
        Assert.False(wtcb.Enabled);
        Assert.True(link.Enabled);
        Assert.False(button.Enabled);
        Assert.False(ax.Enabled);

        foreach (Control c in all)
            c.Unlock();
        Assert.False(tb.ReadOnly);
        Assert.False(wtcb.ReadOnly);
        Assert.True(wtcb.Enabled);
        Assert.True(button.Enabled);
        Assert.True(ax.Enabled);
    }

    [Fact]
    public void HelpersFindTheFormRefreshTheValueAndShowTheControl()
    {
        var src = new Src { Name = "a" };
        using (var form = new Form())
        {
            var panel = Add(form, new Panel());
            var tb = new TextBox();
            panel.Controls.Add(tb);
            var other = new Button();
            panel.Controls.Add(other);
            // GetParentForm climbs through the Panel to the Form; a control with no parent gives
            // null.
            Assert.Same(form, tb.GetParentForm());
            Assert.Null(new TextBox().GetParentForm());

            // Src raises no change notification, so the new Name "b" is expected in the TextBox
            // only after RefreshBoundValue reads the source again.
            tb.DataBindings.Add("Text", src, "Name");
            src.Name = "b";
            tb.RefreshBoundValue();
            Assert.Equal("b", tb.Text);

            // The form is shown so Visible reflects the control's own state; ShowAndBringToFront
            // must make tb visible and move it to child index 0, ahead of the button added after
            // it.
            form.Show();
            tb.Hide();
            tb.ShowAndBringToFront();
            Assert.True(tb.Visible);
            Assert.Equal(0, panel.Controls.GetChildIndex(tb));
        }
    }

    [Fact]
    public void WTTextBoxHasASingleBorderAndIsClearedWhenUnbound()
    {
        using (var form = new Form())
        {
            var tb = Add(form, new WTTextBox());
            var list = new BindingFormatsList { new BindingFormat { Ctrl = tb, FieldName = "Name" } };
            form.Show();
            var src = new Src { Name = "bound" };
            list.Bind(src);
            Assert.Equal(BorderStyle.FixedSingle, tb.BorderStyle);
            Assert.Equal("bound", tb.Text);
            list.UnBind();
            // UnBind empties a WTTextBox but does not write the empty text back, so src.Name keeps
            // "bound".
            Assert.Equal("", tb.Text);
            Assert.Equal("bound", src.Name);
        }
    }

    [Fact]
    public void CipherGivesHexAndDecipherReturnsTheSecret()
    {
        // The cipher text has to consist of whole uppercase hex byte pairs, and deciphering it
        // gives back the input with its space.
        string ciphered = SymmetricCipher.Cipher("pass word");
        Assert.Matches("^([0-9A-F]{2})+$", ciphered);
        Assert.Equal("pass word", SymmetricCipher.Decipher(ciphered));
    }

    [Fact]
    public void WaitingCursorShowsTheWaitCursorAndPutsTheOldOneBack()
    {
        // Hand is set first so the restore can be told apart from a default cursor; disposing must
        // restore both Cursor and UseWaitCursor.
        var ctrl = new Button { Cursor = Cursors.Hand };
        using (new WaitingCursor(ctrl))
        {
            Assert.Same(Cursors.WaitCursor, ctrl.Cursor);
            Assert.True(ctrl.UseWaitCursor);
        }
        Assert.Same(Cursors.Hand, ctrl.Cursor);
        Assert.False(ctrl.UseWaitCursor);

        // The parameterless WaitingCursor works on Cursor.Current instead of a control and puts
        // Cross back on dispose.
        Cursor.Current = Cursors.Cross;
        using (new WaitingCursor())
            Assert.Same(Cursors.WaitCursor, Cursor.Current);
        Assert.Same(Cursors.Cross, Cursor.Current);
    }
}
