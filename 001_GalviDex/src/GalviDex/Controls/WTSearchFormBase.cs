/*
 * Base for search dialogs: it holds the HideOnQuit choice and raises DataChanged,
 * NextOrPrevClicked and SelectClicked with the current selected value. Quit ends a dialog by
 * hiding or closing it. SelectedValue returns null here, so derived forms must override it to
 * report a selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalviDex.Base;

namespace GalviDex.Controls {
    public class WTSearchFormBase : WTForm {
        /// <summary>
        /// Static, so every search form shares the same instances.
        /// </summary>
        protected static TempSettings gTS = TempSettings.GetInstance();
        protected static AppUserSelections AppUserSel = AppUserSelections.GetInstance();
        
        #region Properties
        public bool HideOnQuit { get; set;  }

        #endregion
        #region Events
        public event EventHandler<GalviDex.Base.SearchValueEventArgs<object>> DataChanged;
        protected void OnDataChanged(GalviDex.Base.SearchValueEventArgs<object> e) {
            if (DataChanged != null) DataChanged(this, e);
        }
        public event EventHandler<GalviDex.Base.SearchValueEventArgs<object>> NextOrPrevClicked;
        protected void OnNextOrPrevClicked(GalviDex.Base.SearchValueEventArgs<object> e) {
            if (NextOrPrevClicked != null) NextOrPrevClicked(this, e);
        }
        public event EventHandler<GalviDex.Base.SearchValueEventArgs<object>> SelectClicked;
        protected void OnSelectClicked(GalviDex.Base.SearchValueEventArgs<object> e) {
            if (SelectClicked != null) SelectClicked(this, e);
        }
        #endregion
        #region Selections
        protected virtual object SelectedValue {
            get { return null; }
        }

        /// <summary>
        /// Sets OK before raising DataChanged so handlers already see the result.
        /// </summary>
        protected virtual void ChangeData() {
            DialogResult = DialogResult.OK;
            OnDataChanged(new SearchValueEventArgs<object>(SelectedValue));
        }
        /// <summary>
        /// Hide keeps the instance for reuse; Close ends it.
        /// </summary>
        protected void Quit() {
            if (HideOnQuit) Hide();
            else Close();
        }
        #endregion

        #region Constructors
        public WTSearchFormBase() {
            InitializeComponent();
        }
        public WTSearchFormBase(WTDataProvider wtdp, WTLanguage wtl) : base(wtdp, wtl) {
            InitializeComponent();
        }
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
        /// Fixed-size window without maximize or minimize boxes.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            this.ClientSize = new System.Drawing.Size(355, 248);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WTSearchFormBase";
            this.Tag = "/T";
            this.ResumeLayout(false);
        }
        #endregion
    }

}
