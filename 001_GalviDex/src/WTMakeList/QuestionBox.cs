/*
 * A fixed three-button dialog that shows the resource message toollistexists. Each button sets
 * result and closes the form: 0 for overwrite, 1 for add, 2 for cancel. If the window is closed
 * any other way, result stays -1. Captions come from the resource messages first, and the second
 * constructor then lets stored database captions replace them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WTMakeList
{
    public class QuestionBox : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnOverwrite;
        private Button btnCancel;
        private Button btnAdd;
        private Label txtQuestion;
        private int _result = -1;

        public QuestionBox()
        {
            InitializeComponent();
            TranslateFromResFile();
        }

        public QuestionBox(GalviDex.Base.WTLanguage wtlang, string title) : this()
        {
            Text = title;
            // The title is set first because the form is tagged /T: a stored caption replaces it,
            // and otherwise it stays, as does each resource text.
            wtlang.Translate(modmain.WTML_APP_ID,Name,this);
        }

        private void TranslateFromResFile()
        {
            txtQuestion.Text = modmain.GetResMessage("toollistexists");
            btnOverwrite.Text = modmain.GetResMessage("overwrite");
            btnAdd.Text = modmain.GetResMessage("add");
            btnCancel.Text = modmain.GetResMessage("cancel");
        }

        public int result
        {
            get => _result;
            set => _result = value;
        }

        void OverwriteButton_Click(object sender, EventArgs e)
        {
            result = 0;
            this.Close();
        }

        void AbortButton_Click(object sender, EventArgs e)
        {
            result = 2;
            this.Close();
        }

        void AddButton_Click(object sender, EventArgs e)
        {
            result = 1;
            this.Close();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// As AcceptButton, Overwrite is chosen by Enter.
        /// </summary>
        void InitializeComponent()
        {
            this.btnOverwrite = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.txtQuestion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOverwrite
            // 
            this.btnOverwrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOverwrite.Location = new System.Drawing.Point(41, 73);
            this.btnOverwrite.Name = "btnOverwrite";
            this.btnOverwrite.Size = new System.Drawing.Size(125, 25);
            this.btnOverwrite.TabIndex = 0;
            this.btnOverwrite.Tag = "/T";
            this.btnOverwrite.Text = "Overwrite";
            this.btnOverwrite.Click += new System.EventHandler(this.OverwriteButton_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(303, 73);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(125, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Tag = "/T";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.AbortButton_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Location = new System.Drawing.Point(172, 73);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(125, 25);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Tag = "/T";
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // txtQuestion
            // 
            this.txtQuestion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtQuestion.Location = new System.Drawing.Point(12, 18);
            this.txtQuestion.Name = "txtQuestion";
            this.txtQuestion.Size = new System.Drawing.Size(414, 44);
            this.txtQuestion.TabIndex = 2;
            this.txtQuestion.Tag = "/T";
            this.txtQuestion.Text = "question";
            // 
            // QuestionBox
            // 
            this.AcceptButton = this.btnOverwrite;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(440, 110);
            this.Controls.Add(this.txtQuestion);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOverwrite);
            this.Controls.Add(this.btnAdd);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuestionBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "/T";
            this.Text = "OBRETIX-MakeList";
            this.ResumeLayout(false);
       }
    }
}
