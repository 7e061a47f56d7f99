namespace Plugin.UI.ScriptEngine
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Data;
    
    public partial class WizardPageIntro : ScriptEngineWizardPage
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelIntroChosenAlias;
        private DataGridView dataGridVersionInfo;
        private System.Windows.Forms.Timer timer;
        private Label labelOptions;
        private Label labelAlias;
        private PropertyGrid propertyGridSettings;
        private Label labelVersion;
        private Label labelDbVersion;
        private System.Windows.Forms.LinkLabel labelVersionDetails;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPageIntro));
            this.labelIntroChosenAlias = new System.Windows.Forms.Label();
            this.dataGridVersionInfo = new System.Windows.Forms.DataGridView();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.labelOptions = new System.Windows.Forms.Label();
            this.labelAlias = new System.Windows.Forms.Label();
            this.propertyGridSettings = new System.Windows.Forms.PropertyGrid();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelDbVersion = new System.Windows.Forms.Label();
            this.labelVersionDetails = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridVersionInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // labelIntroChosenAlias
            // 
            this.labelIntroChosenAlias.AutoSize = true;
            this.labelIntroChosenAlias.Location = new System.Drawing.Point(67, 162);
            this.labelIntroChosenAlias.Name = "labelIntroChosenAlias";
            this.labelIntroChosenAlias.Size = new System.Drawing.Size(160, 13);
            this.labelIntroChosenAlias.TabIndex = 12;
            this.labelIntroChosenAlias.Text = "Vald anslutning för uppskriptning";
            this.labelIntroChosenAlias.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // dataGridVersionInfo
            // 
            this.dataGridVersionInfo.AllowUserToAddRows = false;
            this.dataGridVersionInfo.AllowUserToDeleteRows = false;
            this.dataGridVersionInfo.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.dataGridVersionInfo.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridVersionInfo.BackgroundColor = System.Drawing.Color.White;
            this.dataGridVersionInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridVersionInfo.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridVersionInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridVersionInfo.ColumnHeadersVisible = false;
            this.dataGridVersionInfo.Location = new System.Drawing.Point(396, 185);
            this.dataGridVersionInfo.Name = "dataGridVersionInfo";
            this.dataGridVersionInfo.ReadOnly = true;
            this.dataGridVersionInfo.RowHeadersVisible = false;
            this.dataGridVersionInfo.RowTemplate.Height = 16;
            this.dataGridVersionInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridVersionInfo.Size = new System.Drawing.Size(153, 135);
            this.dataGridVersionInfo.TabIndex = 14;
            this.dataGridVersionInfo.Visible = false;
            // 
            // timer
            // 
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // labelOptions
            // 
            this.labelOptions.AutoSize = true;
            this.labelOptions.Location = new System.Drawing.Point(93, 213);
            this.labelOptions.Name = "labelOptions";
            this.labelOptions.Size = new System.Drawing.Size(134, 13);
            this.labelOptions.TabIndex = 16;
            this.labelOptions.Text = "Alternativ vid uppskriptning";
            this.labelOptions.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelAlias
            // 
            this.labelAlias.AutoSize = true;
            this.labelAlias.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAlias.Location = new System.Drawing.Point(238, 162);
            this.labelAlias.Name = "labelAlias";
            this.labelAlias.Size = new System.Drawing.Size(43, 13);
            this.labelAlias.TabIndex = 25;
            this.labelAlias.Text = "(inget)";
            // 
            // propertyGridSettings
            // 
            this.propertyGridSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGridSettings.HelpBackColor = System.Drawing.Color.White;
            this.propertyGridSettings.Location = new System.Drawing.Point(241, 213);
            this.propertyGridSettings.Name = "propertyGridSettings";
            this.propertyGridSettings.Size = new System.Drawing.Size(359, 284);
            this.propertyGridSettings.TabIndex = 29;
            this.propertyGridSettings.ToolbarVisible = false;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelVersion.Location = new System.Drawing.Point(180, 185);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(42, 13);
            this.labelVersion.TabIndex = 31;
            this.labelVersion.Text = "Version";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelDbVersion
            // 
            this.labelDbVersion.AutoSize = true;
            this.labelDbVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDbVersion.Location = new System.Drawing.Point(238, 185);
            this.labelDbVersion.Name = "labelDbVersion";
            this.labelDbVersion.Size = new System.Drawing.Size(43, 13);
            this.labelDbVersion.TabIndex = 30;
            this.labelDbVersion.Text = "(inget)";
            // 
            // labelVersionDetails
            // 
            this.labelVersionDetails.AutoSize = true;
            this.labelVersionDetails.Enabled = false;
            this.labelVersionDetails.Location = new System.Drawing.Point(332, 185);
            this.labelVersionDetails.Name = "labelVersionDetails";
            this.labelVersionDetails.Size = new System.Drawing.Size(58, 13);
            this.labelVersionDetails.TabIndex = 32;
            this.labelVersionDetails.TabStop = true;
            this.labelVersionDetails.Text = "Detaljer >>";
            this.labelVersionDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelVersionDetails_LinkClicked);
            // 
            // WizardPageIntro
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridVersionInfo);
            this.Controls.Add(this.labelVersionDetails);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelDbVersion);
            this.Controls.Add(this.propertyGridSettings);
            this.Controls.Add(this.labelAlias);
            this.Controls.Add(this.labelOptions);
            this.Controls.Add(this.labelIntroChosenAlias);
            this.Information = resources.GetString("$this.Information");
            this.Name = "WizardPageIntro";
            this.Subtitle = "Välkommen till uppdateringsguiden!";
            this.Title = "Databasuppdatering steg 1/3: Inställningar";
            this.Load += new System.EventHandler(this.WizardPageIntro_Load);
            this.VisibleChanged += new System.EventHandler(this.WizardPageIntro_VisibleChanged);
            this.CloseFromNext += new Gui.Wizard.PageEventHandler(this.On_CloseFromNext_ValidateScriptBasePath);
            this.ParentFormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WizardPageIntro_ParentFormClosing);
            this.ShowFromBack += new System.EventHandler(this.On_ShowFromBack_AliasIsChoosen);
            this.ShowFromNext += new System.EventHandler(this.On_ShowFromNext_AliasIsChoosen);
            this.Controls.SetChildIndex(this.labelIntroChosenAlias, 0);
            this.Controls.SetChildIndex(this.labelOptions, 0);
            this.Controls.SetChildIndex(this.labelAlias, 0);
            this.Controls.SetChildIndex(this.propertyGridSettings, 0);
            this.Controls.SetChildIndex(this.labelDbVersion, 0);
            this.Controls.SetChildIndex(this.labelVersion, 0);
            this.Controls.SetChildIndex(this.labelVersionDetails, 0);
            this.Controls.SetChildIndex(this.dataGridVersionInfo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridVersionInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
