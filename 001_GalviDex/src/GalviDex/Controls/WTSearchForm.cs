/*
 * Shows entities in a data-bound grid and returns the value of the selected row. On load it wires
 * grid events, loads data sources and restores saved user selections while grid data operations
 * are suspended, then loads and filters the grid. OK and Print stay enabled only while an item is
 * selected. OK or a double click raises DataChanged and SelectClicked with the selected value,
 * then hides or closes the form. Cancelling raises Cancelled, and hiding or closing raises Hidden.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GalviDex.Base;

namespace GalviDex.Controls {
    public class WTSearchForm : WTSearchFormBase  {
        /// <summary>
        /// Set by derived forms through dgv_Entities; Load and most actions use it directly, so it
        /// must be assigned before the form loads.
        /// </summary>
        private WTDataBoundDataGridViewBase _dgv_Entities;
        private ToolTip _ToolTip;
        protected Button btnEsc;
        protected Button btnOK;
        protected Label lbl_Counter;
        protected Button btnPrint;

        #region Properties
        /// <summary>
        /// Has no usable default: reading it throws unless a derived form overrides it.
        /// </summary>
        protected virtual string ReportTreeLocation {
            get { throw new NotImplementedException("Relevant ReportTreeLocation must be defined explicitly"); }
        }
        public virtual WTDataBoundDataGridViewBase dgv_Entities {
            get {
                return _dgv_Entities;
            }
            // Subscribes OnLowPerformanceDetected on every non-null assignment; assigning null
            // just stores null and leaves any earlier subscription in place.
            set {
                _dgv_Entities = value;
                if (value != null) {
                    _dgv_Entities.LowPerformanceDetected += OnLowPerformanceDetected;
                }
            }
        }
        #endregion

        #region Constructors
        public WTSearchForm() {
            Initialize();
        }

        public WTSearchForm(WTDataProvider wtdp, WTLanguage wtl)
            : base(wtdp, wtl) {
            Initialize();
        }

        /// <summary>
        /// Shared by both constructors and runs after the base constructor has built its layout.
        /// The form therefore starts with HideOnQuit false, so Quit and the close button really
        /// close it, and with btnPrint wired to btnPrint_Click.
        /// </summary>
        private void Initialize() {
            HideOnQuit = false;
            InitializeComponent();
            VisibleChanged += WTSearchForm_VisibleChanged;
            btnPrint.Click += btnPrint_Click;
        }
        #endregion

        #region ToolTip
        public ToolTip SearchToolTip {
            get {
                return _ToolTip;
            }
            set {
                _ToolTip = value;
            }
        }

        /// <summary>
        /// Hands the tooltip to Translator before the base translation runs; with no tooltip set,
        /// Translator keeps whatever tooltip it already had.
        /// </summary>
        protected override void Translate() {
            if (SearchToolTip != null) {
                Translator._tooltip = SearchToolTip;
            }
            base.Translate();
        }
        #endregion

        #region Events
        public event EventHandler<SearchValueEventArgs<object>> DataApplied;
        protected void OnDataApplied(SearchValueEventArgs<object> e) {
            if (DataApplied != null) DataApplied(this, e);
        }
        public event EventHandler<EventArgs> Cancelled;
        protected void OnCancelled(EventArgs e) {
            if (Cancelled != null) Cancelled(this, e);
        }
        public event EventHandler Hidden;
        protected void OnHidden(EventArgs e) {
            if (Hidden != null) Hidden(this, e);
        }

        /// <summary>
        /// Raises Hidden with null event args whenever the form becomes invisible, including after
        /// Quit hides it.
        /// </summary>
        private void WTSearchForm_VisibleChanged(object sender, EventArgs e) {
            if (!Visible) OnHidden(null);
        }
        #endregion

        #region Actions
        /// <summary>
        /// Reads the column named by ValueMember from the first selected row. For example, with
        /// ValueMember "Id" and a selected row whose Id is 7, it returns 7. With no selected rows
        /// it returns null.
        /// </summary>
        protected override object SelectedValue {
            get {
                if (dgv_Entities.SelectedRows.Count != 0)
                    return (dgv_Entities.SelectedRows[0].DataBoundItem as DataRowView)[dgv_Entities.ValueMember];
                else
                    return null;
            }
        }

        protected virtual void ApplyData() {
            DialogResult = DialogResult.OK;
            OnDataApplied(new SearchValueEventArgs<object>(SelectedValue));
        }

        /// <summary>
        /// Order matters: DialogResult is set, ChangeData raises DataChanged, and SelectClicked
        /// follows with the same selected value. Only then does Quit hide or close the form, so
        /// handlers run while the form is still open.
        /// </summary>
        protected void btn_OK_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
            ChangeData();
            OnSelectClicked(new SearchValueEventArgs<object>(SelectedValue));
            Quit();
        }
        private void Cancel() {
            OnCancelled(EventArgs.Empty);
        }
        /// <summary>
        /// Sets Cancel before raising Cancelled so handlers can read it, then hides or closes the
        /// form like OK.
        /// </summary>
        private void btn_Cancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            Cancel();
            Quit();
        }
        protected virtual void EnableActions(bool enabled) {
            btnOK.Enabled = btnPrint.Enabled = enabled;
        }
        /// <summary>
        /// OK and Print become available only while the grid reports a selected item.
        /// </summary>
        protected void EnableActions() {
            EnableActions(dgv_Entities.IsItemSelected());
        }
        /// <summary>
        /// In design mode nothing is wired or loaded. Data sources and saved selections are
        /// restored while grid data operations are suspended. A failure there is only logged, and
        /// the finally block resumes the grid, so LoadData, Filter and the button state still run.
        /// </summary>
        private void WTSearchForm_Load(object sender, EventArgs e) {
            if (IsDesignMode) return;
            dgv_Entities.SelectionChanged += dgv_Entities_SelectionChanged;
            dgv_Entities.DoubleClick += dgv_Entities_DoubleClick;
            dgv_Entities.CounterChanged += dgv_Entities_CounterChanged;
            dgv_Entities.CurrentCellChanged += dgv_Entities_CurrentCellChanged;
            dgv_Entities.SuspendDataOperations();
            try {
                LoadDataSources();
                RestoreUserSelectableControls();
            }
            catch (Exception ex) {
                WTDebug.Exception2Console(ex, false);
            }
            finally { dgv_Entities.ResumeDataOperations(); }
            dgv_Entities.LoadData(WTDP);
            Filter(null);
            EnableTDRCControls(TDRCControls, RCTrackingEnabled);
            EnableActions();
        }
        protected virtual void LoadDataSources() { }
        /// <summary>
        /// The sender argument is not used here; the default just reapplies the grid's filter.
        /// </summary>
        protected virtual void Filter(object sender = null) {
            dgv_Entities.Filter();
        }

        private void dgv_Entities_SelectionChanged(object sender, EventArgs e) {
            DGV_Selection_Changed(sender as DataGridView);
        }

        private void dgv_Entities_CurrentCellChanged(object sender, EventArgs e) {
            DGV_Selection_Changed(sender as DataGridView);
        }

        protected virtual void DGV_Selection_Changed(DataGridView dgv) {
            EnableActions();
        }
        public void SetActiveEntityRowInDGV(Int32? activeId) {
            dgv_Entities.SelectedValue = activeId;
            dgv_Entities.DisplayCurrentCell();
        }
        #endregion

        #region User selection saving and restoring
        protected virtual void RestoreUserSelectableControls() {
            RecurseControls(RestoreUserSelectableControl);
        }

        /// <summary>
        /// Controls that do not implement IAppUserSelectable are skipped; a failure is logged and
        /// rethrown to the caller.
        /// </summary>
        protected void RestoreUserSelectableControl(Control ctrl) {
            try {
                if ((ctrl as IAppUserSelectable) != null)
                    (ctrl as IAppUserSelectable).RestoreAppUserSelection();
            }
            catch (Exception ex) {
                WTDebug.Exception2Console(ex, false);
                throw ex;
            }
        }
        #endregion

        #region Role based access control tracking
        /// <summary>
        /// Load passes these to EnableTDRCControls together with RCTrackingEnabled; by default the
        /// list is empty and tracking is off.
        /// </summary>
        protected virtual Control[] TDRCControls {
            get { return new Control[0]; }
        }
        protected virtual bool RCTrackingEnabled {
            get { return false; }
        }
        #endregion

        #region The models of services provided on derived classes
        protected virtual void OnLowPerformanceDetected(object sender, EventArgs e) { }
        #endregion

        #region Business/Data Layer -> UI override of View Model like tracking and handling
        private void dgv_Entities_CounterChanged(object sender, EventArgs e) {
            CounterChanged();
        }
        /// <summary>
        /// Shows the grid's Counter in the label, which the designer starts at "0".
        /// </summary>
        protected virtual void CounterChanged() {
            lbl_Counter.Text = dgv_Entities.Counter.ToString();
        }
        #endregion

        #region Navigation
        /// <summary>
        /// A double click acts like OK only when OK is enabled and an item is selected, and it
        /// passes null event args.
        /// </summary>
        private void dgv_Entities_DoubleClick(object sender, EventArgs e) {
            if (btnOK.Enabled && dgv_Entities.IsItemSelected()) btn_OK_Click(sender, null);
        }

        /// <summary>
        /// Moves the grid's selection, then raises DataChanged and NextOrPrevClicked, each with the
        /// newly selected value; the form stays open.
        /// </summary>
        public virtual void goNext() {
            dgv_Entities.goNext();
            OnDataChanged(new SearchValueEventArgs<object>(SelectedValue));
            OnNextOrPrevClicked(new SearchValueEventArgs<object>(SelectedValue));
        }
        public virtual void goPrev() {
            dgv_Entities.goPrev();
            OnDataChanged(new SearchValueEventArgs<object>(SelectedValue));
            OnNextOrPrevClicked(new SearchValueEventArgs<object>(SelectedValue));
        }
        #endregion

        #region close, hide form
        private void WTSearchForm_FormClosed(object sender, FormClosedEventArgs e) {
            OnHidden(null);
        }

        /// <summary>
        /// With HideOnQuit set, a close by the user hides the form and cancels the close so the
        /// instance can be shown again. Other close reasons, or HideOnQuit false, close it
        /// normally.
        /// </summary>
        private void WTSearchForm_FormClosing(object sender, FormClosingEventArgs e) {
            if (e.CloseReason == CloseReason.UserClosing && HideOnQuit) {
                Hide();
                e.Cancel = true;
            }
        }
        #endregion

        #region Print
        private void btnPrint_Click(object sender, EventArgs e) {
            Print();
        }
        /// <summary>
        /// Empty by default; derived forms supply the printing.
        /// </summary>
        public virtual void Print() { }
        #endregion

        #region Level of .NET WinForm definitions for the control/component container
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter triggers btnOK and Esc triggers btnEsc through AcceptButton and CancelButton. Load
        /// and the closing handlers are attached here, while btnPrint's Click is attached in
        /// Initialize.
        /// </summary>
        private void InitializeComponent() {
            this.btnEsc = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lbl_Counter = new System.Windows.Forms.Label();
            this.btnPrint = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnEsc
            // 
            this.btnEsc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnEsc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEsc.Location = new System.Drawing.Point(366, 369);
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Size = new System.Drawing.Size(75, 23);
            this.btnEsc.TabIndex = 27;
            this.btnEsc.Tag = "/T";
            this.btnEsc.Text = "btnEsc";
            this.btnEsc.UseVisualStyleBackColor = true;
            this.btnEsc.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(43, 369);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 26;
            this.btnOK.Tag = "/T";
            this.btnOK.Text = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // lbl_Counter
            // 
            this.lbl_Counter.AutoSize = true;
            this.lbl_Counter.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lbl_Counter.Location = new System.Drawing.Point(12, 33);
            this.lbl_Counter.Name = "lbl_Counter";
            this.lbl_Counter.Size = new System.Drawing.Size(13, 13);
            this.lbl_Counter.TabIndex = 25;
            this.lbl_Counter.Text = "0";
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnPrint.Image = GalviDex.ZendaVia.img24x24.btnPrint;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnPrint.Location = new System.Drawing.Point(230, 365);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(30, 30);
            this.btnPrint.TabIndex = 28;
            this.btnPrint.Tag = "/T";
            this.btnPrint.UseVisualStyleBackColor = true;
            // 
            // WTSearchForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnEsc;
            this.ClientSize = new System.Drawing.Size(484, 404);
            this.Controls.Add(this.btnEsc);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lbl_Counter);
            this.Controls.Add(this.btnPrint);
            this.Name = "WTSearchForm";
            this.Text = "WTSearchForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WTSearchForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.WTSearchForm_FormClosed);
            this.Load += new System.EventHandler(this.WTSearchForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
