using System;
using System.Windows.Forms;

namespace WTMastercamInterface
{
    public partial class ToolNumberInputBox : Form
    {
        /// <summary>
        /// The number that's in the txtToolNr control
        /// </summary>
        public int ToolNumber
        {
            // Returns 0 whenever the text is not an integer, so a typed 0 and unparsable text look
            // the same to callers.
            get
            {
                int i = 0;
                if (!int.TryParse(this.txtToolNr.Text, out i)) { return 0; }
                return i;
            }
            set
            {
                // Fills the {0} placeholder in the label's designer text. The placeholder is gone
                // after the first assignment, so later assignments change only the text box, not
                // the label.
                this.lblNextOpenToolNr.Text = string.Format(this.lblNextOpenToolNr.Text, value);
                this.txtToolNr.Text = value.ToString();
            }
        }
        /// <summary>
        /// constructor because later we need a constructor with parameters anyway
        /// </summary>
        private ToolNumberInputBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// constructor with a value for txtToolNr
        /// </summary>
        /// <param name="defaultToolNr">default value that's in txtToolNr</param>
        public ToolNumberInputBox(int defaultToolNr)
            : this()
        {
            // The number must be in the box before SelectText, which does nothing on empty text.
            this.ToolNumber = defaultToolNr;
            // The whole number is preselected so that typing replaces it.
            this.SelectText();
        }

        /// <summary>
        /// selects the text in txtToolNr
        /// </summary>
        private void SelectText()
        {
            if (!string.IsNullOrEmpty(this.txtToolNr.Text))
            {
                this.txtToolNr.SelectionStart = 0;
                this.txtToolNr.SelectionLength = this.txtToolNr.Text.Length;
            }
        }

        /// <summary>
        /// click on OK button
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            int i = 0;
            // The dialog closes only on a valid integer. Otherwise the error icon is shown, the
            // text is reselected and the dialog stays open.
            if (int.TryParse(this.txtToolNr.Text, out i))
            {
                this.errorProvider.SetError(this.txtToolNr, "");
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                this.errorProvider.SetError(this.txtToolNr, "Only numerical value allowed");
                this.SelectText();
                return;
            }
        }

        /// <summary>
        /// text in txtToolNr changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        private void txtToolNr_TextChanged(object sender, EventArgs e)
        {
            // Any edit clears the error icon until OK is pressed again.
            this.errorProvider.SetError(this.txtToolNr, "");
        }
    }
}
