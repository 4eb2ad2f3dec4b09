/*
 * A search dialog that lists the rows of Materials in a grid and reports a choice or a cancel
 * through DataCommitted. GetInstance hands out one shared dialog and builds a new one only after
 * the last was disposed, so handlers added to DataCommitted stay attached across calls. On OK, the
 * base step runs first, then Nr and MatClassNr are read from the selected row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using GalviDex.Base;
using GalviDex.Controls;

namespace GalviDex.ZendaVia
{
    /// <summary>
    /// The dialog in which the user chooses a material of the Materials table.
    /// </summary>
    public class MaterialForm : WTSearchForm
    {
        private static MaterialForm instance;
        public Button btnPrintMaterials;
        public Button btnPrintMCMaterials;

        public event EventHandler<MaterialFormResult> DataCommitted;

        /// <summary>
        /// The open dialog, or a new one once the last was closed. It only selects, whatever the mode.
        /// </summary>
        public static MaterialForm GetInstance(WTDataProvider wtdp, MaterialFormPreviewMode mode)
        {
            if (instance == null || instance.IsDisposed)
                instance = new MaterialForm(wtdp);
            return instance;
        }

        private MaterialForm(WTDataProvider wtdp)
            : base(wtdp, WTApplication.WTLang)
        {
            InitializeComponent();
            // A cancel in the base form becomes a result with IsCancelled set and both numbers
            // null.
            Cancelled += (sender, e) => OnDataCommitted(new MaterialFormResult { IsCancelled = true });
        }

        private void OnDataCommitted(MaterialFormResult result)
        {
            if (DataCommitted != null)
                DataCommitted(this, result);
        }

        /// <summary>
        /// OK commits the selected material with its class.
        /// </summary>
        protected override void ChangeData()
        {
            base.ChangeData();
            var row = (DataRowView)dgv_Entities.SelectedRows[0].DataBoundItem;
            // Casting with as int? turns a DBNull cell into null, so a material without a class
            // gives ClassNr null.
            OnDataCommitted(new MaterialFormResult { MatNr = row["Nr"] as int?, ClassNr = row["MatClassNr"] as int? });
        }

        private void InitializeComponent()
        {
            dgv_Entities = new WTDataBoundDataGridViewBase();
            btnPrintMaterials = new Button();
            btnPrintMCMaterials = new Button();
            SuspendLayout();
            dgv_Entities.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgv_Entities.Location = new System.Drawing.Point(12, 52);
            dgv_Entities.Name = "dgv_Entities";
            dgv_Entities.Size = new System.Drawing.Size(460, 305);
            dgv_Entities.SQL = "SELECT Nr, MatClassNr, Description, Quality, " + AppUserSettings.GetInstance().MaterialField1 + " FROM Materials";
            dgv_Entities.ValueMember = "Nr";
            btnPrintMaterials.Anchor = AnchorStyles.Bottom;
            btnPrintMaterials.Image = img24x24.btnPrint;
            btnPrintMaterials.Location = new System.Drawing.Point(266, 365);
            btnPrintMaterials.Name = "btnPrintMaterials";
            btnPrintMaterials.Size = new System.Drawing.Size(30, 30);
            btnPrintMaterials.Click += (sender, e) => Print();
            btnPrintMCMaterials.Anchor = AnchorStyles.Bottom;
            btnPrintMCMaterials.Image = img24x24.btnPrint;
            btnPrintMCMaterials.Location = new System.Drawing.Point(302, 365);
            btnPrintMCMaterials.Name = "btnPrintMCMaterials";
            btnPrintMCMaterials.Size = new System.Drawing.Size(30, 30);
            btnPrintMCMaterials.Click += (sender, e) => Print();
            Controls.Add(dgv_Entities);
            Controls.Add(btnPrintMaterials);
            Controls.Add(btnPrintMCMaterials);
            Name = "MaterialForm";
            Text = "Materials";
            ResumeLayout(false);
        }
    }
}
