using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WTMakeList {

	partial class MainForm : System.Windows.Forms.Form
	{

		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				if ((components != null)) {
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.TextBox txtOrder;
		public System.Windows.Forms.ComboBox cbMachine;
		public System.Windows.Forms.Button btnCancel;
		public System.Windows.Forms.Button btnOK;
		public System.Windows.Forms.TextBox txtuser;
		public System.Windows.Forms.TextBox txtdesc;
		public System.Windows.Forms.TextBox txtncp;
		public System.Windows.Forms.TextBox txtident;
		public System.Windows.Forms.Label btnONumber;
		public System.Windows.Forms.Label lblVerInfo;
		public System.Windows.Forms.Label btnListName;
		public System.Windows.Forms.Label btnReference;
		public System.Windows.Forms.Label btnDescript;
		public System.Windows.Forms.Label btnMachine;
		public System.Windows.Forms.Label btnNCProgram;
		internal System.Windows.Forms.Label txtNorm;
		internal System.Windows.Forms.Button btnShowMatForm;
		internal System.Windows.Forms.TextBox txtNormValue;

		internal TextBox txtMatDescr;
 		internal TextBox txtMatQuality;
        internal PictureBox picLanriNor;

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.txtOrder = new System.Windows.Forms.TextBox();
			this.cbMachine = new System.Windows.Forms.ComboBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.txtuser = new System.Windows.Forms.TextBox();
			this.txtdesc = new System.Windows.Forms.TextBox();
			this.txtncp = new System.Windows.Forms.TextBox();
			this.txtident = new System.Windows.Forms.TextBox();
			this.btnONumber = new System.Windows.Forms.Label();
			this.lblVerInfo = new System.Windows.Forms.Label();
			this.btnListName = new System.Windows.Forms.Label();
			this.btnReference = new System.Windows.Forms.Label();
			this.btnDescript = new System.Windows.Forms.Label();
			this.btnMachine = new System.Windows.Forms.Label();
			this.btnNCProgram = new System.Windows.Forms.Label();
			this.btnShowMatForm = new System.Windows.Forms.Button();
			this.txtNormValue = new System.Windows.Forms.TextBox();
			this.txtNorm = new System.Windows.Forms.Label();
			this.txtMatDescr = new System.Windows.Forms.TextBox();
			this.txtMatQuality = new System.Windows.Forms.TextBox();
			this.picLanriNor = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.picLanriNor)).BeginInit();
			this.SuspendLayout();
			//
			//txtOrder
			//
			this.txtOrder.AcceptsReturn = true;
			this.txtOrder.BackColor = System.Drawing.SystemColors.Window;
			this.txtOrder.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtOrder.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtOrder.Location = new System.Drawing.Point(429, 145);
			this.txtOrder.MaxLength = 0;
			this.txtOrder.Name = "txtOrder";
			this.txtOrder.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtOrder.Size = new System.Drawing.Size(165, 20);
			this.txtOrder.TabIndex = 3;
			//
			//cbMachine
			//
			this.cbMachine.BackColor = System.Drawing.SystemColors.Window;
			this.cbMachine.Cursor = System.Windows.Forms.Cursors.Default;
			this.cbMachine.DropDownHeight = 410;
			this.cbMachine.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cbMachine.IntegralHeight = false;
			this.cbMachine.Location = new System.Drawing.Point(85, 145);
			this.cbMachine.Name = "cbMachine";
			this.cbMachine.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cbMachine.Size = new System.Drawing.Size(180, 21);
			this.cbMachine.TabIndex = 2;
			this.cbMachine.Text = "Combo1";
			//
			//btnCancel
			//
			this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
			this.btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnCancel.Location = new System.Drawing.Point(497, 263);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnCancel.Size = new System.Drawing.Size(97, 25);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Tag = "/T";
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btncancel_Click);
			//
			//btnOK
			//
			this.btnOK.BackColor = System.Drawing.SystemColors.Control;
			this.btnOK.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnOK.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnOK.Location = new System.Drawing.Point(393, 263);
			this.btnOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
			this.btnOK.Name = "btnOK";
			this.btnOK.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnOK.Size = new System.Drawing.Size(97, 25);
			this.btnOK.TabIndex = 7;
			this.btnOK.Tag = "/T";
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			//txtuser
			//
			this.txtuser.AcceptsReturn = true;
			this.txtuser.BackColor = System.Drawing.SystemColors.Window;
			this.txtuser.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtuser.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtuser.Location = new System.Drawing.Point(85, 197);
			this.txtuser.MaxLength = 0;
			this.txtuser.Name = "txtuser";
			this.txtuser.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtuser.Size = new System.Drawing.Size(161, 20);
			this.txtuser.TabIndex = 5;
			this.txtuser.Text = "Text1";
			//
			//txtdesc
			//
			this.txtdesc.AcceptsReturn = true;
			this.txtdesc.BackColor = System.Drawing.SystemColors.Window;
			this.txtdesc.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtdesc.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtdesc.Location = new System.Drawing.Point(85, 171);
			this.txtdesc.MaxLength = 0;
			this.txtdesc.Name = "txtdesc";
			this.txtdesc.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtdesc.Size = new System.Drawing.Size(161, 20);
			this.txtdesc.TabIndex = 4;
			//
			//txtncp
			//
			this.txtncp.AcceptsReturn = true;
			this.txtncp.BackColor = System.Drawing.SystemColors.Window;
			this.txtncp.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtncp.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtncp.Location = new System.Drawing.Point(429, 121);
			this.txtncp.MaxLength = 0;
			this.txtncp.Name = "txtncp";
			this.txtncp.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtncp.Size = new System.Drawing.Size(165, 20);
			this.txtncp.TabIndex = 1;
			//
			//txtident
			//
			this.txtident.AcceptsReturn = true;
			this.txtident.BackColor = System.Drawing.SystemColors.Window;
			this.txtident.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtident.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtident.Location = new System.Drawing.Point(85, 121);
			this.txtident.MaxLength = 0;
			this.txtident.Name = "txtident";
			this.txtident.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtident.Size = new System.Drawing.Size(261, 20);
			this.txtident.TabIndex = 0;
			//
			//btnONumber
			//
			this.btnONumber.BackColor = System.Drawing.Color.Transparent;
			this.btnONumber.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnONumber.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnONumber.Location = new System.Drawing.Point(354, 148);
			this.btnONumber.Name = "btnONumber";
			this.btnONumber.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnONumber.Size = new System.Drawing.Size(73, 17);
			this.btnONumber.TabIndex = 18;
			this.btnONumber.Tag = "/T";
			this.btnONumber.Text = "O-Nummer";
			this.btnONumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//lblVerInfo
			//
			this.lblVerInfo.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(117), Convert.ToInt32(117), Convert.ToInt32(117));
			this.lblVerInfo.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblVerInfo.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblVerInfo.ForeColor = System.Drawing.Color.White;
			this.lblVerInfo.Location = new System.Drawing.Point(426, 80);
			this.lblVerInfo.Name = "lblVerInfo";
			this.lblVerInfo.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.lblVerInfo.Size = new System.Drawing.Size(177, 19);
			this.lblVerInfo.TabIndex = 12;
			this.lblVerInfo.Text = "Version Info";
			this.lblVerInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			//btnListName
			//
			this.btnListName.BackColor = System.Drawing.Color.Transparent;
			this.btnListName.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnListName.ForeColor = System.Drawing.Color.FromArgb(Convert.ToInt32(0), Convert.ToInt32(0), Convert.ToInt32(192));
			this.btnListName.Location = new System.Drawing.Point(7, 124);
			this.btnListName.Name = "btnListName";
			this.btnListName.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnListName.Size = new System.Drawing.Size(77, 17);
			this.btnListName.TabIndex = 4;
			this.btnListName.Tag = "/T";
			this.btnListName.Text = "Listenname";
			this.btnListName.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//btnReference
			//
			this.btnReference.BackColor = System.Drawing.Color.Transparent;
			this.btnReference.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnReference.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnReference.Location = new System.Drawing.Point(18, 200);
			this.btnReference.Name = "btnReference";
			this.btnReference.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnReference.Size = new System.Drawing.Size(65, 17);
			this.btnReference.TabIndex = 7;
			this.btnReference.Tag = "/T";
			this.btnReference.Text = "Mitarbeiter";
			this.btnReference.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//btnDescript
			//
			this.btnDescript.BackColor = System.Drawing.Color.Transparent;
			this.btnDescript.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnDescript.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnDescript.Location = new System.Drawing.Point(7, 174);
			this.btnDescript.Name = "btnDescript";
			this.btnDescript.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnDescript.Size = new System.Drawing.Size(76, 17);
			this.btnDescript.TabIndex = 6;
			this.btnDescript.Tag = "/T";
			this.btnDescript.Text = "Bezeichnung";
			this.btnDescript.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//btnMachine
			//
			this.btnMachine.BackColor = System.Drawing.Color.Transparent;
			this.btnMachine.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnMachine.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnMachine.Location = new System.Drawing.Point(3, 148);
			this.btnMachine.Name = "btnMachine";
			this.btnMachine.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnMachine.Size = new System.Drawing.Size(80, 17);
			this.btnMachine.TabIndex = 5;
			this.btnMachine.Tag = "/T";
			this.btnMachine.Text = "Maschinentyp";
			this.btnMachine.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//btnNCProgram
			//
			this.btnNCProgram.BackColor = System.Drawing.Color.Transparent;
			this.btnNCProgram.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnNCProgram.ForeColor = System.Drawing.Color.FromArgb(Convert.ToInt32(0), Convert.ToInt32(0), Convert.ToInt32(192));
			this.btnNCProgram.Location = new System.Drawing.Point(346, 124);
			this.btnNCProgram.Name = "btnNCProgram";
			this.btnNCProgram.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnNCProgram.Size = new System.Drawing.Size(81, 17);
			this.btnNCProgram.TabIndex = 8;
			this.btnNCProgram.Tag = "/T";
			this.btnNCProgram.Text = "NC-Programm";
			this.btnNCProgram.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//btnShowMatForm
			//
			this.btnShowMatForm.AutoSize = true;
			this.btnShowMatForm.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnShowMatForm.Location = new System.Drawing.Point(340, 200);
			this.btnShowMatForm.Name = "btnShowMatForm";
			this.btnShowMatForm.Size = new System.Drawing.Size(90, 26);
			this.btnShowMatForm.TabIndex = 6;
			this.btnShowMatForm.Tag = "/T";
			this.btnShowMatForm.Text = "Werkstoff";
			this.btnShowMatForm.UseVisualStyleBackColor = true;
			this.btnShowMatForm.Click += new System.EventHandler(this.showMatForm_Click);
			//
			//txtNormValue
			//
			this.txtNormValue.Location = new System.Drawing.Point(480, 177);
			this.txtNormValue.Name = "txtNormValue";
			this.txtNormValue.ReadOnly = true;
			this.txtNormValue.Size = new System.Drawing.Size(114, 20);
			this.txtNormValue.TabIndex = 20;
			//
			//txtNorm
			//
			this.txtNorm.AutoSize = true;
			this.txtNorm.BackColor = System.Drawing.Color.Transparent;
			this.txtNorm.Location = new System.Drawing.Point(435, 179);
			this.txtNorm.Name = "txtNorm";
			this.txtNorm.Size = new System.Drawing.Size(32, 13);
			this.txtNorm.TabIndex = 21;
			this.txtNorm.Text = "Norm";
			this.txtNorm.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//txtMatDescr
			//
			this.txtMatDescr.Location = new System.Drawing.Point(434, 203);
			this.txtMatDescr.Name = "txtMatDescr";
			this.txtMatDescr.ReadOnly = true;
			this.txtMatDescr.Size = new System.Drawing.Size(160, 20);
			this.txtMatDescr.TabIndex = 22;
			//
			//txtMatQuality
			//
			this.txtMatQuality.Location = new System.Drawing.Point(434, 226);
			this.txtMatQuality.Name = "txtMatQuality";
			this.txtMatQuality.ReadOnly = true;
			this.txtMatQuality.Size = new System.Drawing.Size(160, 20);
			this.txtMatQuality.TabIndex = 23;
			//
			//picLanriNor
			//
			this.picLanriNor.Dock = System.Windows.Forms.DockStyle.Top;
			this.picLanriNor.Image = (System.Drawing.Image)resources.GetObject("picLanriNor.Image");
			this.picLanriNor.Location = new System.Drawing.Point(0, 0);
			this.picLanriNor.Name = "picLanriNor";
			this.picLanriNor.Size = new System.Drawing.Size(606, 100);
			this.picLanriNor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picLanriNor.TabIndex = 24;
			this.picLanriNor.TabStop = false;
			//
			//MainForm
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(240), Convert.ToInt32(240), Convert.ToInt32(240));
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(606, 298);
			this.ControlBox = false;
			this.Controls.Add(this.btnONumber);
			this.Controls.Add(this.txtMatQuality);
			this.Controls.Add(this.txtMatDescr);
			this.Controls.Add(this.txtNorm);
			this.Controls.Add(this.txtNormValue);
			this.Controls.Add(this.btnShowMatForm);
			this.Controls.Add(this.txtOrder);
			this.Controls.Add(this.cbMachine);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtuser);
			this.Controls.Add(this.txtdesc);
			this.Controls.Add(this.txtncp);
			this.Controls.Add(this.txtident);
			this.Controls.Add(this.lblVerInfo);
			this.Controls.Add(this.btnListName);
			this.Controls.Add(this.btnReference);
			this.Controls.Add(this.btnDescript);
			this.Controls.Add(this.btnMachine);
			this.Controls.Add(this.btnNCProgram);
			this.Controls.Add(this.picLanriNor);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.Location = new System.Drawing.Point(3, 29);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Tag = "/T";
			this.Text = "OBRETIX-MakeList";
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			((System.ComponentModel.ISupportInitialize)(this.picLanriNor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}

}
