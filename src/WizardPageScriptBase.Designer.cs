namespace Plugin.UI.ScriptEngine
{
    partial class WizardPageScriptBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPageScriptBase));
            this.textScriptBasePath = new System.Windows.Forms.TextBox();
            this.labelChooseFolder = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // textScriptBasePath
            // 
            this.textScriptBasePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textScriptBasePath.BackColor = System.Drawing.SystemColors.Info;
            this.textScriptBasePath.Location = new System.Drawing.Point(53, 208);
            this.textScriptBasePath.Name = "textScriptBasePath";
            this.textScriptBasePath.ReadOnly = true;
            this.textScriptBasePath.Size = new System.Drawing.Size(464, 20);
            this.textScriptBasePath.TabIndex = 14;
            // 
            // labelChooseFolder
            // 
            this.labelChooseFolder.AutoSize = true;
            this.labelChooseFolder.Location = new System.Drawing.Point(50, 192);
            this.labelChooseFolder.Name = "labelChooseFolder";
            this.labelChooseFolder.Size = new System.Drawing.Size(56, 13);
            this.labelChooseFolder.TabIndex = 13;
            this.labelChooseFolder.Text = "Välj mapp:";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowse.Image = ((System.Drawing.Image)(resources.GetObject("buttonBrowse.Image")));
            this.buttonBrowse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonBrowse.Location = new System.Drawing.Point(523, 208);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 21);
            this.buttonBrowse.TabIndex = 15;
            this.buttonBrowse.Text = "&Bläddra";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // WizardPageScriptBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textScriptBasePath);
            this.Controls.Add(this.labelChooseFolder);
            this.Controls.Add(this.buttonBrowse);
            this.Information = "Välj den mapp som innehåller de skript och updateringar du vill exekvera på datab" +
                "asen. Som standard heter denna mappen Script_MSSQL och ligger i din Cydemex PS insta" +
                "llationsmapp.";
            this.Name = "WizardPageScriptBase";
            this.Subtitle = "Välj skriptbas";
            this.Title = "Uppskriptning: Välj skriptbas (2/5)";
            this.ShowFromBack += new System.EventHandler(this.WizardPageScriptBase_ShowFromBack);
            this.ShowFromNext += new System.EventHandler(this.WizardPageScriptBase_ShowFromNext);
            this.Controls.SetChildIndex(this.buttonBrowse, 0);
            this.Controls.SetChildIndex(this.labelChooseFolder, 0);
            this.Controls.SetChildIndex(this.textScriptBasePath, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textScriptBasePath;
        private System.Windows.Forms.Label labelChooseFolder;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    }
}
