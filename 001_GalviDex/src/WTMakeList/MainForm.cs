/*
 * Collects the header fields of a tool list (ident, description, employee, machine, NC program,
 * order and material) and writes them to the database through a ToolList. Form1Init resolves the
 * import folder and loads the configuration. It then imports a file named on the command line, or
 * asks for a .tls file and imports that. PopulateControls fills the fields from the shared modmain
 * state, and btnOK_Click writes them back, either overwriting or appending to an existing list.
 * The chosen material lives in modmain.MaterialNr and MaterialClassNr, which are set by
 * PopulateControls, fillMaterialFromDMC or the material form, and are read on OK.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using GalviDex.Base;
using GalviDex.ZendaVia;
using GalviDex.ZendaVia.WTEntities;

namespace WTMakeList {
	partial class MainForm {

		/// <summary>
		/// Each text box's MaxLength comes from modmain.ToolListsColumnSizes, so typed text cannot
		/// be longer than the matching tool list column.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			TranslateFromResFile();
			txtident.MaxLength = modmain.ToolListsColumnSizes["Ident"];
			txtdesc.MaxLength = modmain.ToolListsColumnSizes["Descript"];
			txtncp.MaxLength = modmain.ToolListsColumnSizes["NCP"];
			txtuser.MaxLength = modmain.ToolListsColumnSizes["Who"];
			txtOrder.MaxLength = modmain.ToolListsColumnSizes["Order"];
		}

		/// <summary>
		/// The parameterless constructor, including TranslateFromResFile, runs first, so
		/// translations applied here through wtlang override the resource texts.
		/// </summary>
		public MainForm(WTLanguage wtlang) : this()
		{
			wtlang.Translate(modmain.WTML_APP_ID, this.Name, this);
		}

		private void btncancel_Click(object eventSender, EventArgs eventArgs)
		{
			// Exit code 1 means the user cancelled, the same code the overwrite/append prompt
			// produces when it is aborted.
			Environment.ExitCode = 1;
			Close();
		}

		/// <summary>
		/// Falls back to the program name when no user is logged in; the result is stamped into
		/// GSign and MSign.
		/// </summary>
		private string WTUserName()
		{
			if (modmain.CurrentWTUser != null)
				return modmain.CurrentWTUser.Name;
			return "WTMakeList";
		}

		public void btnOK_Click(object eventSender, EventArgs eventArgs)
		{
			// The result starts as Cancel so every early return leaves the dialog cancelled; only
			// the final success path sets OK.
			DialogResult = DialogResult.Cancel;
			var tlist = new ToolList(WTApplication.WTDP, 0L);
			modmain.L_ID = txtident.Text;
			int SecMode = 0;

			int nr;
			if (modmain.GetToolListsNrByIdent(txtident.Text, out nr)) {
				tlist.Nr = nr;
				tlist.FillData(false);
				// Only a list in the Edit revision state may be rewritten; any other state is
				// reported as locked and exits with code 2.
				if (tlist.RCState != RevisionStates.Edit) {
					modmain.MsgBox(modmain.GetMessageSafe(13, modmain.GetResMessage("listlocked")));
					Environment.ExitCode = 2;
					Close();
					return;
				}
				// QuietMode decides without prompting (Append gives 1, Overwrite gives 0);
				// otherwise the QuestionBox result decides.
				switch (modmain.QuietMode) {
					case QuietModes.Append:
						SecMode = 1;
						break;
					case QuietModes.Overwrite:
						SecMode = 0;
						break;
					default: {
						var questionBox = new QuestionBox(WTApplication.WTLang, modmain.MsgTitle);
						questionBox.ShowDialog();
						SecMode = questionBox.result;
						questionBox.Dispose();
						break;
					}
				}
				// Mode 0 clears the stored rows of this list number before they are written again,
				// mode 1 keeps them, and any other mode is treated as a cancel.
				if (SecMode == 0)
					// Liste löschen
					WTApplication.WTDP.ExecuteNonQuery("DELETE FROM ToolList WHERE ToolListNr = " + tlist.Nr);
				else if (SecMode != 1) {
					Environment.ExitCode = 1;
					Close();
					return;
				}
			} else {
				// A list that does not exist yet needs create permission, and it also needs a
				// non-empty ident.
				if(!modmain.WTUserCanCreateToolList()) {
					Environment.ExitCode = 2;
					Close();
					return;
				}
				if (modmain.L_ID.Length > 0) {
					tlist.Ident = txtident.Text;
					tlist.GDate = DateAndTime.Now;
					tlist.GSign = WTUserName();
				} else {
					modmain.MsgBox(modmain.GetMessageSafe(11, modmain.GetResMessage("nolistselected")));
					Environment.ExitCode = 2;
					Close();
					return;
				}
			}
			tlist.MDate = DateAndTime.Now;
			tlist.MSign = WTUserName();
			// The typed description only fills an empty one, so an existing list keeps its own;
			// Who, NCP and Order are always overwritten.
			if (String.IsNullOrEmpty(tlist.Descript))
				tlist.Descript = txtdesc.Text;
			tlist.Who = txtuser.Text;
			// The machine name is matched only against machines with DisableToolLists = 0. If
			// nothing matches, for example the "don't change" placeholder entry, MachineNr keeps
			// its loaded value.
			if (Strings.Len(cbMachine.Text) > 0) {
				var rows = WTApplication.WTDP.OpenDataset("SELECT Nr FROM machines WHERE (machines.name=@machName) AND (machines.DisableToolLists = 0);", new QueryParametersDefinition[] { new QueryParametersDefinition("@machName", DbType.String, 0, "machName", cbMachine.Text) });
				if (!rows.IsEmpty()) {
					modmain.MachineNR = rows.GetFieldValueAsInt("Nr").ToString();
					tlist.MachineNr = rows.GetFieldValueAsInt("Nr");
				}
			}
			tlist.NCP = txtncp.Text;
			tlist.Order = txtOrder.Text;
			// Material numbers may be null when no material was resolved or selected.
			tlist.MatClassNr = modmain.MaterialClassNr;
			tlist.MaterialNr = modmain.MaterialNr;
			tlist.DBUpdateOrInsert();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void TranslateFromResFile()
		{
				btnListName.Text = modmain.GetResMessage("listname");
				btnMachine.Text = modmain.GetResMessage("machtype");
				btnDescript.Text = modmain.GetResMessage("desc");
				btnReference.Text = modmain.GetResMessage("user");
				btnNCProgram.Text = modmain.GetResMessage("ncp");
				btnShowMatForm.Text = modmain.GetResMessage("mat");
				btnONumber.Text = modmain.GetResMessage("order");
		}

		public void PopulateControls()
		{
			txtNorm.Text = "";
			// When no norm is given, the MaterialField1 user setting is used as the norm.
			if (string.IsNullOrEmpty(modmain.MaterialNorm))
				modmain.MaterialNorm = AppUserSettings.GetInstance().MaterialField1;
			// A norm is used only when it names a column of the Materials table and a norm value
			// is present. If either number cannot be resolved from it, the DATOS material code is
			// tried instead.
			if (!string.IsNullOrEmpty(modmain.MaterialNorm) && this.MaterialNormExists() & !string.IsNullOrEmpty(modmain.MaterialNormValue)) {
				modmain.MaterialClassNr = (int?)modmain.GetMatValueFromNormValue(modmain.MaterialNorm, modmain.MaterialNormValue, "MATCLASSNR");
				modmain.MaterialNr = (int?)modmain.GetMatValueFromNormValue(modmain.MaterialNorm, modmain.MaterialNormValue, "NR");
				if (modmain.MaterialNr.HasValue & modmain.MaterialClassNr.HasValue) {
					txtNorm.Text = modmain.MaterialNorm;
					txtNormValue.Text = modmain.MaterialNormValue;
					txtMatQuality.Text = Convert.ToString(modmain.GetMatValueFromNormValue(modmain.MaterialNorm, modmain.MaterialNormValue, "QUALITY"));
					txtMatDescr.Text = Convert.ToString(modmain.GetMatValueFromNormValue(modmain.MaterialNorm, modmain.MaterialNormValue, "DESCRIPTION"));
				} else if (!string.IsNullOrEmpty(modmain.DATOSMaterialCode))
					this.fillMaterialFromDMC();
			} else if (!string.IsNullOrEmpty(modmain.DATOSMaterialCode))
				this.fillMaterialFromDMC();
			this.fillMachineList(this.cbMachine);
			txtident.Text = modmain.L_ID;
			txtdesc.Text = modmain.ToolListsDescript;
			// An empty stored employee falls back to the operating system user name.
			if (!(Information.IsDBNull(modmain.ToolListsWho) | string.IsNullOrEmpty(modmain.ToolListsWho)))
				txtuser.Text = modmain.ToolListsWho;
			else
				txtuser.Text = Environment.UserName;
			txtncp.Text = modmain.ToolListsNCP;
			txtOrder.Text = modmain.ToolListsOrder;
			this.Text = "OBRETIX-MakeList";
			lblVerInfo.Text = modmain.MsgTitle;
		}

		public void Form1Init()
		{
			string fileName = Interaction.Command();
			// The folder is chosen in this order: WTMakeListPath, then WT2CATIAEXCHANGE, then the
			// executable's folder. The process exits with code 2 only when no folder and no file
			// argument exist.
			modmain.ImpPfad = Interaction.Environ("WTMakeListPath");
			if (string.IsNullOrEmpty(modmain.ImpPfad))
			{
				modmain.ImpPfad = Interaction.Environ("WT2CATIAEXCHANGE");
				if (string.IsNullOrEmpty(modmain.ImpPfad))
					modmain.ImpPfad = Path.GetDirectoryName(Application.ExecutablePath);
				if (string.IsNullOrEmpty(modmain.ImpPfad) && string.IsNullOrEmpty(fileName))
				{
					modmain.MsgBox(modmain.GetMessageSafe(12, modmain.GetResMessage("envvarnotset")));
					Environment.Exit(2);
				}
			}
			modmain.GetCfgSettings();
			if (string.IsNullOrEmpty(fileName))
			{
				this.show_dialog();
			}
			else
			{
				// Quotes are removed so a quoted path works; a file that does not exist falls back
				// to the selection dialog.
				fileName = fileName.Replace("\"", string.Empty).Trim();
				if (File.Exists(fileName))
				{
					modmain.import(fileName);
				}
				else
				{
					this.show_dialog();
				}
			}
		}

		public void show_dialog()
		{
			getInpFile();
			// The import runs only when a file was chosen and it still exists.
			if (Strings.Len(FileSystem.Dir(modmain.ImpFile, FileAttribute.Normal)) > 0 & !string.IsNullOrEmpty(modmain.ImpFile))
				modmain.import(modmain.ImpFile);
		}

		private void fillMaterialFromDMC()
		{
			txtNormValue.Text = Convert.ToString(modmain.GetMat(modmain.DATOSMaterialCode, "NORMVALUE"));
			modmain.MaterialNorm = Convert.ToString(modmain.GetMat(modmain.DATOSMaterialCode, "NORM"));
			txtNorm.Text = modmain.MaterialNorm;
			txtMatQuality.Text = Convert.ToString(modmain.GetMat(modmain.DATOSMaterialCode, "QUALITY"));
			txtMatDescr.Text = Convert.ToString(modmain.GetMat(modmain.DATOSMaterialCode, "DESCRIPTION"));
			modmain.MaterialClassNr = (int?)modmain.GetMat(modmain.DATOSMaterialCode, "MATCLASSNR");
			modmain.MaterialNr = (int?)modmain.GetMat(modmain.DATOSMaterialCode, "NR");
		}

		private bool MaterialNormExists()
		{
			foreach (string str in WTApplication.WTDP.GetColumns("Materials"))
			{
				if (modmain.MaterialNorm.Equals(str, StringComparison.InvariantCultureIgnoreCase))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The placeholder entry goes first, then the text jumps to the first machine's name. A row
		/// whose nr equals MachineNR replaces that text; without MachineNR, a name equal to
		/// MachineName (ignoring diacritics and case) replaces it. For example, MachineNR "12"
		/// selects the row with nr 12, and the last match wins.
		/// </summary>
		private void fillMachineList(ComboBox box)
		{
			string empty = modmain.GetMessageSafe(14, modmain.GetResMessage("empty_dontchange"));
			box.Items.Add(empty);
			box.Text = empty;
			var wtData = WTApplication.WTDP.OpenDataset("SELECT machines.nr, machines.name FROM machines WHERE (machines.DisableToolLists = 0) ORDER BY machines.name;");
			if(!wtData.IsEmpty())
			{
				box.Text = wtData.GetFieldValueAsString("Name");
				foreach (DataRow wtRow in wtData.GetRows())
				{
					box.Items.Add(WTDataProvider.GetFieldValueAsString(wtRow, "Name"));
					if (!string.IsNullOrEmpty(modmain.MachineNR))
					{
						if (modmain.MachineNR.Equals(WTDataProvider.GetFieldValueAsInt(wtRow, "nr").ToString()))
							box.Text = WTDataProvider.GetFieldValueAsString(wtRow, "Name");
					}
					else if (!string.IsNullOrEmpty(modmain.MachineName) && modmain.MachineName.EqualsIgnoringDiacriticsAndCase(WTDataProvider.GetFieldValueAsString(wtRow, "Name")))
						box.Text = WTDataProvider.GetFieldValueAsString(wtRow, "Name");
				}
			}
		}

		/// <summary>
		/// Cancelling the dialog ends the process with exit code 1. The extension is taken after
		/// the last dot: "C:\x\a.tls" gives "tls", which is uppercased to "TLS".
		/// </summary>
		public void getInpFile()
		{
			string str = null;
			int num = 0;
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.CheckFileExists = true;
			openFileDialog.CheckPathExists = true;
			openFileDialog.ShowReadOnly = false;
			openFileDialog.Title = "OBRETIX-MakeList";
			openFileDialog.Filter = "*.tls|*.tls";
			if (openFileDialog.FilterIndex == 0)
				openFileDialog.FilterIndex = 1;
			openFileDialog.FileName = "*.tls";
			openFileDialog.InitialDirectory = modmain.ImpPfad;
			if (openFileDialog.ShowDialog() != DialogResult.Cancel)
			{
				str = openFileDialog.FileName;
				num = Strings.InStrRev(str, ".");
				str = Strings.UCase(Strings.Trim(Strings.Mid(str, num + 1)));
				if (str == "TLS")
					modmain.ImpFile = openFileDialog.FileName;
				else
					modmain.MsgBox("Unsupported file type");
			}
			else
				Environment.Exit(1);
		}

        private void showMatForm_Click(object sender, EventArgs e)
        {
            // Opens the material form in select-only mode with its print buttons hidden; a
            // committed choice arrives in mf_DataCommitted.
            MaterialForm mf = MaterialForm.GetInstance(WTApplication.WTDP, MaterialFormPreviewMode.SelectOnly);
            mf.DataCommitted += new EventHandler<MaterialFormResult>(mf_DataCommitted);
            mf.btnPrintMCMaterials.Visible = mf.btnPrintMaterials.Visible = false;
            mf.Show();
        }

        private void mf_DataCommitted(object sender, MaterialFormResult matRes)
        {
            // A cancelled selection leaves the current material unchanged. Otherwise the norm
            // label shows the MaterialField1 setting, and the other fields are looked up by the
            // material number.
            if (!matRes.IsCancelled)
            {
                modmain.MaterialNr = matRes.MatNr;
                modmain.MaterialClassNr = matRes.ClassNr;
                this.txtNorm.Text = AppUserSettings.GetInstance().MaterialField1;
                this.txtNormValue.Text = Convert.ToString(modmain.GetMatValue(modmain.MaterialNr, "NORMVALUE"));
                this.txtMatQuality.Text = Convert.ToString(modmain.GetMatValue(modmain.MaterialNr, "QUALITY"));
                this.txtMatDescr.Text = Convert.ToString(modmain.GetMatValue(modmain.MaterialNr, "DESCRIPTION"));
            }
        }

		private void MainForm_Shown(object sender, EventArgs e)
		{
			// Brings the form to the front as soon as it first appears.
			this.Activate();
		}

	}

}
