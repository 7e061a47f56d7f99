/*
 * Builds the script plan on a background thread when the page is entered with Next, and shows
 * progress on the status list. The worker loads the script base only if it is not yet initialized.
 * While loading, the script base's progress events reach scriptEngine_ReportStatusChanged, which
 * marshals them to the UI thread and writes them onto currentItem. The wizard then moves on
 * through DisplayProcessedDatabaseScripts. currentItem is shared between the worker and the
 * handler, so it must be set before the handler is subscribed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Plugin.ScriptEngine;
using Gui.Wizard;
using System.Threading;
using Ctrlsoft.Windows.Forms;

namespace Plugin.UI.ScriptEngine
{
    public partial class WizardPageAnalyse : ScriptEngineWizardPage
    {
        /// <summary>
        /// The running worker, if any. ShowFromNext checks it so that a second show does not start
        /// another worker, and form closing aborts it.
        /// </summary>
        private Thread workerThread = null;
        /// <summary>
        /// The status item that receives progress reports. The handler dereferences it, so it is
        /// assigned before the handler is subscribed.
        /// </summary>
        private StatusItem currentItem = null;
        public WizardPageAnalyse(System.Windows.Forms.Form parent, ScriptEngineUI ScriptEngineUI)
            : base(parent, ScriptEngineUI)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Vänder på statussen som ScriptEngine använder. Är i rätt riktning för att guiens enum skall kunna mappas upp på ett bra sätt.
        /// </summary>
        /// <param name="status">Statustypen att anpassa.</param>
        /// <returns>Returnera en status som är anpassad för guiens.</returns>
        private CurrentStatus AdaptStatus(ScriptEngineInterface.TaskStatus status)
        {
            // Starting and Running both map to Running, and any unlisted value maps to NotStarted.
            switch (status)
            {
                case ScriptEngineInterface.TaskStatus.Completed: return CurrentStatus.Successful;

                case ScriptEngineInterface.TaskStatus.Starting: return CurrentStatus.Running;

                case ScriptEngineInterface.TaskStatus.Running: return CurrentStatus.Running;

                case ScriptEngineInterface.TaskStatus.Failed: return CurrentStatus.Failed;

                default: return CurrentStatus.NotStarted;
            }
        }
        /// <summary>
        /// Skapar en exekveringsplan genom att visa analysförlopp.
        /// </summary>
        private void CreateScriptPlan()
        {
            // Navigation is disabled while loading. It is re-enabled fully only on success; on
            // failure only Back is re-enabled, in the catch block.
            SafeToggleButtons(false);
            try
            {
                if (!this.ScriptEngine.ScriptBase.IsInitialized)
                {
                    currentItem = this.statusItemScriptBase;
                    // Delegates with the same target and method compare equal, so the -= below
                    // removes a handler added by an earlier run even though this is a new delegate
                    // instance.
                    ScriptEngineInterface.ReportableEventHandler handler = new ScriptEngineInterface.ReportableEventHandler(scriptEngine_ReportStatusChanged);
                    // A handler left from an earlier, failed load is removed first.
                    this.ScriptEngine.ScriptBase.ProgressUpdate -= handler;
                    this.ScriptEngine.ScriptBase.ProgressUpdate += handler;
                    this.ScriptEngine.ScriptBase.InitScriptBase(ScriptEngine.Settings.ScriptBasePath);
                    // This step is reached only after a fresh load. If the script base was already
                    // initialized, the wizard does not advance automatically and the user must
                    // press Next.
                    DisplayProcessedDatabaseScripts();
                }
                SafeToggleButtons(true);
            }
            catch (Exception ex)
            {
                log.Error("Fel vid skapande av exekveringsplan.", ex);
                // The error is shown on the status item and Back lets the user choose another
                // script base.
                ThreadSafe.SetText(this.statusItemScriptBase, ex.Message);
                SafeToggleBack(true);
            }
        }

        /// <summary>
        /// Visa senast analyserade skript.
        /// </summary>
        private void DisplayProcessedDatabaseScripts()
        {
            // This method is called from the worker thread. Invoke runs it synchronously on the
            // wizard's UI thread, and the early return stops it from also running on the worker.
            if (ParentWizard.InvokeRequired)
            {
                ParentWizard.Invoke(new MethodInvoker(DisplayProcessedDatabaseScripts));
                return;
            }
            this.ParentWizard.Next();
        }

        private void scriptEngine_ReportStatusChanged(object sender, ScriptEngineInterface.ReportableEventArgs e)
        {
            // Progress events are raised on the worker thread, so they are re-dispatched with the
            // same sender and arguments to the thread that owns the status item.
            if (currentItem.InvokeRequired)
            {
                currentItem.Invoke(new ScriptEngineInterface.ReportableEventHandler(scriptEngine_ReportStatusChanged), sender, e);
                return;
            }

            log.Info(e.Message);
            this.currentItem.Text = e.Message;
            currentItem.Status = AdaptStatus(e.ReportableObject.Status);
            // Progress is a fraction scaled to a percentage, and the cast truncates it: 0.425
            // becomes 42.5, which becomes 42.
            currentItem.Value = (int)(e.ReportableObject.Progress * 100);
        }

        private void WizardPageAnalyse_ParentFormClosing(object sender, FormClosingEventArgs e)
        {
            if (workerThread != null && workerThread.IsAlive)
            {
                workerThread.Abort();
            }
        }

        private void WizardPageAnalyse_ShowFromNext(object sender, EventArgs e)
        {
            // Returning to this page while a plan is still being built does not start a second
            // worker.
            if (workerThread != null && workerThread.IsAlive)
                return;

            workerThread = new Thread(new ThreadStart(CreateScriptPlan));
            workerThread.Priority = ThreadPriority.Normal;
            workerThread.Name = "Build ScriptPlan WorkerThread";
            // A background thread does not keep the process alive if the form closes while the
            // worker is still running.
            workerThread.IsBackground = true;
            workerThread.Start();
        }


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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPageAnalyse));
            this.statusList = new Ctrlsoft.Windows.Forms.StatusList();
            this.statusItemFetchDbInfo = new Ctrlsoft.Windows.Forms.StatusItem();
            this.statusItemFetchLevInfo = new Ctrlsoft.Windows.Forms.StatusItem();
            this.statusItemAnalyse = new Ctrlsoft.Windows.Forms.StatusItem();
            this.statusItemScriptBase = new Ctrlsoft.Windows.Forms.StatusItem();
            this.statusItemBuildSyncScript = new Ctrlsoft.Windows.Forms.StatusItem();
            ((System.ComponentModel.ISupportInitialize)(this.statusList)).BeginInit();
            this.SuspendLayout();
            // 
            // statusList
            // 
            this.statusList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.statusList.ItemCompleteForeColor = System.Drawing.Color.DarkGreen;
            this.statusList.ItemCompleteImage = ((System.Drawing.Image)(resources.GetObject("statusList.ItemCompleteImage")));
            this.statusList.ItemFailedForeColor = System.Drawing.Color.Red;
            this.statusList.ItemFailedImage = ((System.Drawing.Image)(resources.GetObject("statusList.ItemFailedImage")));
            this.statusList.Items.AddRange(new StatusItem[] {
            this.statusItemFetchDbInfo,
            this.statusItemFetchLevInfo,
            this.statusItemAnalyse,
            this.statusItemScriptBase,
            this.statusItemBuildSyncScript});
            this.statusList.Location = new System.Drawing.Point(50, 176);
            this.statusList.Name = "statusList";
            this.statusList.Padding = new System.Windows.Forms.Padding(10);
            this.statusList.ShowTitle = false;
            this.statusList.Size = new System.Drawing.Size(550, 280);
            this.statusList.TabIndex = 18;
            this.statusList.Text = "Beräknar exekveringsplan...";
            // 
            // statusItemFetchDbInfo
            // 
            this.statusItemFetchDbInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusItemFetchDbInfo.Location = new System.Drawing.Point(10, 0);
            this.statusItemFetchDbInfo.Name = "statusItemFetchDbInfo";
            this.statusItemFetchDbInfo.Size = new System.Drawing.Size(227, 19);
            this.statusItemFetchDbInfo.TabIndex = 0;
            this.statusItemFetchDbInfo.Text = "Hämta information om databas";
            this.statusItemFetchDbInfo.Visible = false;
            // 
            // statusItemFetchLevInfo
            // 
            this.statusItemFetchLevInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusItemFetchLevInfo.Location = new System.Drawing.Point(10, 27);
            this.statusItemFetchLevInfo.Name = "statusItemFetchLevInfo";
            this.statusItemFetchLevInfo.Size = new System.Drawing.Size(227, 19);
            this.statusItemFetchLevInfo.TabIndex = 1;
            this.statusItemFetchLevInfo.Text = "Hämta information om leveransbas";
            this.statusItemFetchLevInfo.Visible = false;
            // 
            // statusItemAnalyse
            // 
            this.statusItemAnalyse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusItemAnalyse.Location = new System.Drawing.Point(10, 54);
            this.statusItemAnalyse.Name = "statusItemAnalyse";
            this.statusItemAnalyse.Size = new System.Drawing.Size(227, 19);
            this.statusItemAnalyse.TabIndex = 2;
            this.statusItemAnalyse.Text = "Analysera skillnader";
            this.statusItemAnalyse.Visible = false;
            // 
            // statusItemScriptBase
            // 
            this.statusItemScriptBase.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusItemScriptBase.Location = new System.Drawing.Point(10, 81);
            this.statusItemScriptBase.Name = "statusItemScriptBase";
            this.statusItemScriptBase.Size = new System.Drawing.Size(227, 19);
            this.statusItemScriptBase.TabIndex = 3;
            this.statusItemScriptBase.Text = "Hämta information om skriptbas";
            // 
            // statusItemBuildSyncScript
            // 
            this.statusItemBuildSyncScript.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusItemBuildSyncScript.Location = new System.Drawing.Point(10, 108);
            this.statusItemBuildSyncScript.Name = "statusItemBuildSyncScript";
            this.statusItemBuildSyncScript.Size = new System.Drawing.Size(227, 19);
            this.statusItemBuildSyncScript.TabIndex = 4;
            this.statusItemBuildSyncScript.Text = "Bygg synkroniseringsskript";
            this.statusItemBuildSyncScript.Visible = false;
            // 
            // WizardPageAnalyse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusList);
            this.Information = "Uppskriptningsguiden undersöker din databas för att kunna avgöra vilka åtgärder s" +
                "om behövs för att uppgradera din databas till senaste versionen.";
            this.Name = "WizardPageAnalyse";
            this.ParentFormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WizardPageAnalyse_ParentFormClosing);
            this.Subtitle = "Analys";
            this.Title = "Uppskriptning: Analys (2/4)";
            this.ShowFromNext += new System.EventHandler(this.WizardPageAnalyse_ShowFromNext);
            this.Controls.SetChildIndex(this.statusList, 0);
            ((System.ComponentModel.ISupportInitialize)(this.statusList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
