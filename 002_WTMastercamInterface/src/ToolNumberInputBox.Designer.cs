namespace WTMastercamInterface
{
    partial class ToolNumberInputBox
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolNumberInputBox));
            this.btnOK = new System.Windows.Forms.Button();
            this.txtToolNr = new System.Windows.Forms.TextBox();
            this.lblEnterToolNr = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.lblNextOpenToolNr = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(96, 90);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtToolNr
            // 
            this.txtToolNr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtToolNr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtToolNr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.errorProvider.SetIconPadding(this.txtToolNr, 2);
            this.txtToolNr.Location = new System.Drawing.Point(19, 61);
            this.txtToolNr.Name = "txtToolNr";
            this.txtToolNr.Size = new System.Drawing.Size(177, 22);
            this.txtToolNr.TabIndex = 0;
            this.txtToolNr.TextChanged += new System.EventHandler(this.txtToolNr_TextChanged);
            // 
            // lblEnterToolNr
            // 
            this.lblEnterToolNr.AutoSize = true;
            this.lblEnterToolNr.Location = new System.Drawing.Point(17, 43);
            this.lblEnterToolNr.Name = "lblEnterToolNr";
            this.lblEnterToolNr.Size = new System.Drawing.Size(90, 13);
            this.lblEnterToolNr.TabIndex = 2;
            this.lblEnterToolNr.Text = "New tool number:";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // lblNextOpenToolNr
            // 
            this.lblNextOpenToolNr.Location = new System.Drawing.Point(17, 9);
            this.lblNextOpenToolNr.Name = "lblNextOpenToolNr";
            this.lblNextOpenToolNr.Size = new System.Drawing.Size(170, 30);
            this.lblNextOpenToolNr.TabIndex = 2;
            this.lblNextOpenToolNr.Text = "The next open tool number in the tool manager is {0}";
            // 
            // ToolNumberInputBox
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(217, 125);
            this.ControlBox = false;
            this.Controls.Add(this.txtToolNr);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblEnterToolNr);
            this.Controls.Add(this.lblNextOpenToolNr);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToolNumberInputBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "OBRETIX-Mastercam-Interface";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtToolNr;
        private System.Windows.Forms.Label lblEnterToolNr;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label lblNextOpenToolNr;

    }
}
