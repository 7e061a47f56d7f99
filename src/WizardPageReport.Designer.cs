namespace Plugin.UI.ScriptEngine
{
    partial class WizardPageReport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;



        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelVersionAfter;
        private System.Windows.Forms.Button buttonSend;
        private System.Windows.Forms.Button buttonShowReport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.CheckBox checkIncludeSnapshot;
        private System.Windows.Forms.Label labelActions;
        private System.Windows.Forms.Button buttonSavesnapshot;
        private System.Windows.Forms.Label labelReportToCydemex;
        private System.Windows.Forms.TextBox textEmail;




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

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelVersionAfter = new System.Windows.Forms.Label();
            this.buttonSend = new System.Windows.Forms.Button();
            this.buttonShowReport = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.checkIncludeSnapshot = new System.Windows.Forms.CheckBox();
            this.labelActions = new System.Windows.Forms.Label();
            this.buttonSavesnapshot = new System.Windows.Forms.Button();
            this.labelReportToCydemex = new System.Windows.Forms.Label();
            this.textEmail = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(50, 170);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(132, 13);
            this.labelVersion.TabIndex = 4;
            this.labelVersion.Text = "Version efter uppskriptning";
            // 
            // labelVersionAfter
            // 
            this.labelVersionAfter.AutoSize = true;
            this.labelVersionAfter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersionAfter.Location = new System.Drawing.Point(192, 170);
            this.labelVersionAfter.Name = "labelVersionAfter";
            this.labelVersionAfter.Size = new System.Drawing.Size(50, 13);
            this.labelVersionAfter.TabIndex = 6;
            this.labelVersionAfter.Text = "(okänd)";
            // 
            // buttonSend
            // 
            this.buttonSend.Location = new System.Drawing.Point(195, 357);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(126, 23);
            this.buttonSend.TabIndex = 9;
            this.buttonSend.Text = "S&kicka till Cydemex";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSendReport_Click);
            // 
            // buttonShowReport
            // 
            this.buttonShowReport.Location = new System.Drawing.Point(195, 216);
            this.buttonShowReport.Name = "buttonShowReport";
            this.buttonShowReport.Size = new System.Drawing.Size(126, 23);
            this.buttonShowReport.TabIndex = 10;
            this.buttonShowReport.Text = "&Generera rapport";
            this.buttonShowReport.UseVisualStyleBackColor = true;
            this.buttonShowReport.Click += new System.EventHandler(this.buttonShowReport_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.FileName = "Uppdateringsrapport.html";
            this.saveFileDialog.Filter = "Rapportfiler|*.html";
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.Title = "Spara rapport";
            // 
            // checkIncludeSnapshot
            // 
            this.checkIncludeSnapshot.AutoSize = true;
            this.checkIncludeSnapshot.Checked = true;
            this.checkIncludeSnapshot.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkIncludeSnapshot.Location = new System.Drawing.Point(195, 334);
            this.checkIncludeSnapshot.Name = "checkIncludeSnapshot";
            this.checkIncludeSnapshot.Size = new System.Drawing.Size(127, 17);
            this.checkIncludeSnapshot.TabIndex = 11;
            this.checkIncludeSnapshot.Text = "Inkludera databasbild";
            this.checkIncludeSnapshot.UseVisualStyleBackColor = true;
            // 
            // labelActions
            // 
            this.labelActions.AutoSize = true;
            this.labelActions.Location = new System.Drawing.Point(135, 216);
            this.labelActions.Name = "labelActions";
            this.labelActions.Size = new System.Drawing.Size(47, 13);
            this.labelActions.TabIndex = 12;
            this.labelActions.Text = "Åtgärder";
            // 
            // buttonSavesnapshot
            // 
            this.buttonSavesnapshot.Location = new System.Drawing.Point(195, 245);
            this.buttonSavesnapshot.Name = "buttonSavesnapshot";
            this.buttonSavesnapshot.Size = new System.Drawing.Size(126, 23);
            this.buttonSavesnapshot.TabIndex = 13;
            this.buttonSavesnapshot.Text = "&Spara databasavbild";
            this.buttonSavesnapshot.UseVisualStyleBackColor = true;
            this.buttonSavesnapshot.Click += new System.EventHandler(this.buttonSavesnapshot_Click);
            // 
            // labelReportToCydemex
            // 
            this.labelReportToCydemex.AutoSize = true;
            this.labelReportToCydemex.Location = new System.Drawing.Point(16, 308);
            this.labelReportToCydemex.Name = "labelReportToCydemex";
            this.labelReportToCydemex.Size = new System.Drawing.Size(166, 13);
            this.labelReportToCydemex.TabIndex = 14;
            this.labelReportToCydemex.Text = "Rapportera till Cydemex för felsökning";
            // 
            // textEmail
            // 
            this.textEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textEmail.Location = new System.Drawing.Point(195, 308);
            this.textEmail.Name = "textEmail";
            this.textEmail.Size = new System.Drawing.Size(405, 20);
            this.textEmail.TabIndex = 15;
            this.textEmail.Text = "rapporter@support.example";
            // 
            // WizardPageReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textEmail);
            this.Controls.Add(this.labelReportToCydemex);
            this.Controls.Add(this.buttonSavesnapshot);
            this.Controls.Add(this.labelActions);
            this.Controls.Add(this.checkIncludeSnapshot);
            this.Controls.Add(this.buttonShowReport);
            this.Controls.Add(this.buttonSend);
            this.Controls.Add(this.labelVersionAfter);
            this.Controls.Add(this.labelVersion);
            this.Information = "Om så önskas kan en rapport genereras över uppdateringens status för att vidarebefodras till lämplig personal.";
            this.Name = "WizardPageReport";
            this.Subtitle = "Rapport";
            this.Title = "Databasuppdatering steg 3/3: Rapport";
            this.ShowFromNext += new System.EventHandler(this.WizardPageReport_ShowFromNext);
            this.Controls.SetChildIndex(this.labelVersion, 0);
            this.Controls.SetChildIndex(this.labelVersionAfter, 0);
            this.Controls.SetChildIndex(this.buttonSend, 0);
            this.Controls.SetChildIndex(this.buttonShowReport, 0);
            this.Controls.SetChildIndex(this.checkIncludeSnapshot, 0);
            this.Controls.SetChildIndex(this.labelActions, 0);
            this.Controls.SetChildIndex(this.buttonSavesnapshot, 0);
            this.Controls.SetChildIndex(this.labelReportToCydemex, 0);
            this.Controls.SetChildIndex(this.textEmail, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
