/*
 * Drives MaterialForm, a WTSearchForm, the way a user would. Open resets the database, gets the
 * form in select-only mode, shows it and pumps messages with DoEvents before any check. Buttons
 * are found by control name and clicked with PerformClick, and double-clicks are raised through
 * reflection. The tests check the counter label, when OK is enabled, the events raised with each
 * key, and whether HideOnQuit leaves the form hidden or disposed. The OK and Cancel tests have no
 * finally block, because those tests expect the form to be disposed by then.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using GalviDex.Base;
using GalviDex.Controls;
using GalviDex.ZendaVia;
using Xunit;

/// <summary>
/// WTSearchForm as the user meets it in MaterialForm: shown, pumped with DoEvents, clicked from code.
/// </summary>
public class SearchFormTests
{
    /// <summary>
    /// Material 2 has class 20, which the OK test expects in the committed result.
    /// </summary>
    const string Materials = "INSERT INTO Materials (Nr, MatClassNr, Description, Quality, Norm) VALUES "
        + "(1, 10, 'Steel', 'S235', '1.0038'), (2, 20, 'Aluminium', 'AlMg3', '3.3535'), (3, 20, 'Brass', 'CuZn39', '2.0402');";

    static MaterialForm Open(params string[] sql)
    {
        TestDb.Reset(sql);
        // WTApplication.WTDP is the provider that TestDb.Reset has just initialised, so the form
        // reads the rows inserted here.
        MaterialForm mf = MaterialForm.GetInstance(WTApplication.WTDP, MaterialFormPreviewMode.SelectOnly);
        mf.Show();
        Application.DoEvents();
        return mf;
    }

    static Control Ctl(Form f, string name)
    {
        // The ControlCollection indexer matches Name among direct children only. It gives null for
        // a control nested inside a container.
        return f.Controls[name];
    }

    static void DoubleClick(Control c)
    {
        // OnDoubleClick is protected on Control. Invoking it raises DoubleClick on the grid
        // without any mouse input.
        typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
    }

    [Fact]
    public void OpensWithRowsCountedAndOkOnlyWithASelectedRow()
    {
        MaterialForm mf = Open(Materials);
        try
        {
            Assert.Equal(3, mf.dgv_Entities.Rows.Count);
            Assert.Equal("3", Ctl(mf, "lbl_Counter").Text);
            // With no row selected, OK must be disabled. Selecting entry 2 enables it.
            mf.dgv_Entities.ClearSelection();
            Assert.False(Ctl(mf, "btnOK").Enabled);
            mf.SetActiveEntityRowInDGV(2);
            Assert.True(Ctl(mf, "btnOK").Enabled);
        }
        finally { mf.Dispose(); }
    }

    [Fact]
    public void WithoutRowsOkStaysDisabledAndDoubleClickSelectsNothing()
    {
        // With no insert statements, the grid starts empty.
        MaterialForm mf = Open();
        try
        {
            bool selected = false;
            mf.SelectClicked += (s, e) => selected = true;
            // A double-click on an empty grid must raise no SelectClicked and must not close or
            // hide the form.
            DoubleClick(mf.dgv_Entities);
            Assert.Equal("0", Ctl(mf, "lbl_Counter").Text);
            Assert.False(Ctl(mf, "btnOK").Enabled);
            Assert.False(selected);
            Assert.True(mf.Visible);
        }
        finally { mf.Dispose(); }
    }

    [Fact]
    public void OkRaisesTheSelectedKeyAndCommitsTheMaterialThenCloses()
    {
        MaterialForm mf = Open(Materials);
        object changed = null, clicked = null;
        MaterialFormResult result = null;
        mf.DataChanged += (s, e) => changed = e.Value;
        mf.SelectClicked += (s, e) => clicked = e.Value;
        mf.DataCommitted += (s, r) => result = r;
        // With entry 2 selected and HideOnQuit not set by the test, OK raises DataChanged and
        // SelectClicked with key 2, commits material 2 of class 20, and disposes the form.
        mf.SetActiveEntityRowInDGV(2);
        ((Button)Ctl(mf, "btnOK")).PerformClick();
        Assert.Equal(2, changed);
        Assert.Equal(2, clicked);
        Assert.False(result.IsCancelled);
        Assert.Equal(2, result.MatNr);
        Assert.Equal(20, result.ClassNr);
        Assert.True(mf.IsDisposed);
    }

    [Fact]
    public void DoubleClickWithHideOnQuitSelectsAndHides()
    {
        MaterialForm mf = Open(Materials);
        try
        {
            object clicked = null;
            // With HideOnQuit set, the double-click selection hides the form instead of disposing
            // it, so the finally block still has to dispose it.
            mf.HideOnQuit = true;
            mf.SelectClicked += (s, e) => clicked = e.Value;
            mf.SetActiveEntityRowInDGV(3);
            DoubleClick(mf.dgv_Entities);
            Assert.Equal(3, clicked);
            Assert.False(mf.Visible);
            Assert.False(mf.IsDisposed);
        }
        finally { mf.Dispose(); }
    }

    [Fact]
    public void CancelRaisesCancelledAndCommitsACancel()
    {
        MaterialForm mf = Open(Materials);
        bool cancelled = false;
        MaterialFormResult result = null;
        mf.Cancelled += (s, e) => cancelled = true;
        // Cancel reports through both Cancelled and a DataCommitted result with IsCancelled set.
        mf.DataCommitted += (s, r) => result = r;
        ((Button)Ctl(mf, "btnEsc")).PerformClick();
        Assert.True(cancelled);
        Assert.True(result.IsCancelled);
        Assert.True(mf.IsDisposed);
    }

    [Fact]
    public void GoNextAndGoPrevMoveAndRaiseTheNewKey()
    {
        MaterialForm mf = Open(Materials);
        try
        {
            object changed = null, moved = null;
            mf.DataChanged += (s, e) => changed = e.Value;
            mf.NextOrPrevClicked += (s, e) => moved = e.Value;
            mf.SetActiveEntityRowInDGV(1);
            // From key 1, goNext moves to key 2 and goPrev moves back to 1. Each move raises
            // DataChanged and NextOrPrevClicked with the new key.
            mf.goNext();
            Assert.Equal(2, changed);
            Assert.Equal(2, moved);
            mf.goPrev();
            Assert.Equal(1, changed);
            Assert.Equal(1, moved);
        }
        finally { mf.Dispose(); }
    }

    [Fact]
    public void UserCloseWithHideOnQuitHidesTheForm()
    {
        MaterialForm mf = Open(Materials);
        try
        {
            mf.HideOnQuit = true;
            // DoEvents lets any queued messages from Close run before the test checks that the
            // form was only hidden.
            mf.Close();
            Application.DoEvents();
            Assert.False(mf.Visible);
            Assert.False(mf.IsDisposed);
        }
        finally { mf.Dispose(); }
    }

    /// <summary>
    /// A minimal WTSearchForm with its own grid over Materials and a counter in Print. It checks
    /// that btnPrint reaches the overridable Print.
    /// </summary>
    class PrintingForm : WTSearchForm
    {
        public int Prints;
        public PrintingForm()
        {
            // SQL gives the grid its query and ValueMember names the key column it reports.
            dgv_Entities = new WTDataBoundDataGridViewBase { SQL = "SELECT Nr FROM Materials", ValueMember = "Nr" };
            Controls.Add(dgv_Entities);
        }
        public override void Print() { Prints++; }
    }

    [Fact]
    public void PrintButtonCallsPrint()
    {
        TestDb.Reset(Materials);
        using (var f = new PrintingForm())
        {
            f.Show();
            Application.DoEvents();
            // A row is selected first; exactly one Print call is expected per click.
            f.SetActiveEntityRowInDGV(1);
            ((Button)Ctl(f, "btnPrint")).PerformClick();
            Assert.Equal(1, f.Prints);
        }
    }
}
