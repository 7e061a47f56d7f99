/*
 * Builds and runs a database update plan on one wizard page. When the page is shown from Next, a
 * background thread rebuilds a tree of pre-processing items, upward version updates with their SQL
 * statements, sync points and post-processing items. Each tree node is subscribed to the events of
 * the engine objects it shows, so status, progress and messages raised during execution reach node
 * statuses, the progress bar and the labels through the ThreadSafe helpers. Every build first
 * detaches all earlier handlers through ClearAll. Start runs the engine on a BackgroundWorker
 * while a one-second timer shows the elapsed time.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using PluginInterface;
using System.Data.SqlClient;
using System.Threading;
using System.IO;
using System.Timers;

using log4net;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

using ScriptEngineInterface;
using Gui.Wizard;
using ICSharpCode.SharpZipLib.Zip;
using Plugin.ScriptEngine;
using Plugin.ScriptEngine.Synchronisation;
using Plugin.ScriptEngine.Interfaces;

namespace Plugin.UI.ScriptEngine
{
    /// <summary>
    /// The wizard page whose tree is built from scratch each time ReenterPage runs and whose update
    /// runs in Run on the BackgroundWorker.
    /// </summary>
    public class WizardPageExecutionPlan : ScriptEngineWizardPage 
    {
        /// <summary>
        /// Looks up the tree icons by resource name in the plugin's Properties.Resources. This is
        /// separate from the page-local `resources` created in InitializeComponent.
        /// </summary>
        private ComponentResourceManager resource = new ComponentResourceManager(typeof(Plugin.UI.ScriptEngine.Properties.Resources));
        /// <summary>
        /// Set by Run just before the timer starts, and read by elapsed on the timer's thread.
        /// </summary>
        DateTime StartTime;
        /// <summary>
        /// A System.Timers.Timer with no synchronizing object raises Elapsed on a pool thread,
        /// which is why elapsed writes the label through ThreadSafe.
        /// </summary>
        System.Timers.Timer timer;
        /// <summary>
        /// Replaced on every Build; the root-level AddNode overload appends the top-level sections
        /// to it.
        /// </summary>
        TreeModel treeModel;
        /// <summary>
        /// The thread running Build. ReenterPage checks it so a second build never starts while one
        /// is alive, and FormClosing checks it too.
        /// </summary>
        Thread buildScriptTreeWorker;

        private System.ComponentModel.IContainer components;
        private Aga.Controls.Tree.TreeViewAdv treePlan;
        private Aga.Controls.Tree.TreeColumn treeColumnTask;
        private Aga.Controls.Tree.TreeColumn treeColumnStatus;
        private Aga.Controls.Tree.TreeColumn treeColumnInformation;
        private Aga.Controls.Tree.NodeControls.NodeIcon nodeIconTask;
        private Aga.Controls.Tree.NodeControls.NodeIcon nodeIconStatus;
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBoxTask;
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBoxStatus;
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBoxInfo;
        private System.Windows.Forms.ContextMenuStrip contextMenuTree;
        private System.Windows.Forms.ToolStripMenuItem runToolStripMenuItem;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        private System.Windows.Forms.Label labelSqlServerMessage;
        private System.Windows.Forms.ToolStripMenuItem generateScriptToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ToolStripMenuItem körMarkeradToolStripMenuItem;
        private System.Windows.Forms.Label labelTimeElapsed;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonCheckPreRequisities;

        public WizardPageExecutionPlan(Form parent, ScriptEngineUI ScriptEngineUI) :
            base(parent, ScriptEngineUI)
        {
            InitializeComponent();

            // The interval is 1000 ms. Run alone starts and stops the timer, so the elapsed label
            // only changes during an update.
            timer = new System.Timers.Timer(1000);
            timer.Elapsed += new ElapsedEventHandler(elapsed);

            // Statement nodes get a tooltip built from the statement's start line and prepared
            // text instead of the node's stored Tooltip.
            nodeTextBoxInfo.ToolTipProvider = new ToolTipProvider();
        }

        void elapsed(object sender, ElapsedEventArgs e)
        {
            // Only the Hours, Minutes and Seconds parts are shown. For example, 3725 seconds
            // prints as 01:02:05, and the day part of a span over 24 hours is not shown.
            TimeSpan diff = DateTime.Now - StartTime;
            ThreadSafe.SetText(this.labelTimeElapsed, String.Format("{0:00}:{1:00}:{2:00}", diff.Hours, diff.Minutes, diff.Seconds));
        }

        void ClickStart(object sender, EventArgs e)
        {
            this.labelSqlServerMessage.Visible = true;
            // The button is disabled before RunWorkerAsync, so a second click cannot call it while
            // the worker is busy; BackgroundWorker rejects that call with an exception.
            this.buttonStart.Enabled = false;

            this.backgroundWorker.RunWorkerAsync();
        }

        void FormClosing(object sender, FormClosingEventArgs e)
        {
            // Event handlers are detached before cancellation is requested, so messages raised
            // while the engine winds down no longer reach this page's controls.
            this.ClearAll();
            ScriptEngine.CancelExecution = true;
            if (buildScriptTreeWorker != null && buildScriptTreeWorker.IsAlive == true)
            {
                
                buildScriptTreeWorker.Abort();
                
            }
        }

        void ReenterPage(object sender, EventArgs e)
        {
            // A build still in progress is left to finish; the current tree and button states stay
            // as they are.
            if (buildScriptTreeWorker != null && buildScriptTreeWorker.IsAlive == true)
            {
                return;
            }
            
            // Clears the texts and the red or green colouring a previous Run may have left on the
            // labels.
            this.labelSqlServerMessage.Text = String.Empty;
            this.labelProgress.Text = String.Empty;
            this.labelTimeElapsed.Text = String.Empty;
            this.labelSqlServerMessage.BackColor = SystemColors.Info;

            // Both buttons stay disabled until Build reaches its end and re-enables them; if Build
            // fails they remain disabled.
            this.buttonCheckPreRequisities.Enabled = false;
            this.buttonStart.Enabled = false;

            buildScriptTreeWorker = new Thread(Build);
            buildScriptTreeWorker.Priority = ThreadPriority.Normal;
            buildScriptTreeWorker.Name = "Build ScriptPlan Tree WorkerThread";
            // A background thread does not keep the process alive if the wizard closes during a
            // build.
            buildScriptTreeWorker.IsBackground = true;
            buildScriptTreeWorker.Start();
            // Build later re-enables Back through SafeToggleBack, and it keeps Next off on
            // success.
            SafeToggleButtons(false);
            
        }

        void Next(object sender, CancelEventArgs e)
        {
            // Cancels leaving the page unless the parent wizard has both Next and Back enabled.
            if (!this.ParentWizard.NextEnabled || !this.ParentWizard.BackEnabled)
                e.Cancel = true;
        }
        

        private PasswordProviderDelegate PasswordProvider()
        {
            // Wraps RequestElevationPassword, which can show the login form from any thread.
            return new PasswordProviderDelegate(RequestElevationPassword);
        }

        delegate void ToggleButtons(object sender, RedGate.SQL.Shared.StatusEventArgs e);
        
        private void Render(Node parent)
        {
        }



        /// <summary>
        /// Creates a child node with the task as its text, the not-started status text and the
        /// Pause status icon. It returns the node as Node, so callers cast it back to TaskTreeNode.
        /// </summary>
        private Node AddNode(Node parent, string name, string task, String info, Image icon)
        {
            TaskTreeNode node = new TaskTreeNode(task);
            node.Name = name;
            node.Information = info;
            node.Status = "Ej påbörjad";
            node.TaskIcon = icon;
            node.StatusIcon = (Image)resource.GetObject("Pause");

            parent.Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Root-level variant. It always uses the database_gear icon, stores the key in Name and
        /// appends to the model's top-level nodes.
        /// </summary>
        private Node AddNode(string nodeKey, string caption, String information)
        {
            TaskTreeNode node = new TaskTreeNode(caption);
            node.Information = information;
            node.Status = "Ej påbörjad";
            node.TaskIcon = (Image)resource.GetObject("database_gear");
            node.StatusIcon = (Image)resource.GetObject("Pause");
            node.Name = nodeKey;

            treeModel.Nodes.Add(node);
            return node;
        }

        void itemMessage(object sender, ReportableEventArgs e)
        {
            ThreadSafe.SetText(this.labelProgress, e.Message);
        }

        /// <summary>
        /// Forwards started, finished, info, warn and error events to the node's StatusChanged. A
        /// node can be subscribed to many reportables; for example, a version node follows each of
        /// its scripts. A reportable can also feed several nodes.
        /// </summary>
        private static void SubStatusEvents(TaskTreeNode treeNode, IReportable reportable)
        {
            reportable.ItemStarted += new ReportableEventHandler(treeNode.StatusChanged);
            reportable.ItemFinished += new ReportableEventHandler(treeNode.StatusChanged);
            reportable.Info += new ReportableEventHandler(treeNode.StatusChanged);
            reportable.Warn += new ReportableEventHandler(treeNode.StatusChanged);
            reportable.Error += new ReportableEventHandler(treeNode.StatusChanged);
        } 


        /// <summary>
        /// Info, Warn and Error go to the message label and the log; Debug goes only to the log.
        /// </summary>
        void SubEvents(IReportable reportable)
        {
            reportable.Info +=new ReportableEventHandler(sendInfo);
            reportable.Warn +=new ReportableEventHandler(sendWarn);
            reportable.Error +=new ReportableEventHandler(sendError);
            reportable.Debug +=new ReportableEventHandler(sendDebug);
        }


        void SubProgressEvents(IReportable reportable)
        {
            reportable.ProgressUpdate += new ReportableEventHandler(progressUpdate);
        }

        /// <summary>
        /// Both started and finished events put the reporting object's name in the progress label.
        /// </summary>
        void RunEvents(IReportable reportable)
        {
            reportable.ItemStarted += new ReportableEventHandler(itemInvoked);
            reportable.ItemFinished +=new ReportableEventHandler(itemInvoked);
        }      

        void ClearAll(IReportable reportable)
        {
            // Null is skipped, so a directory or object that does not exist can still be passed
            // in.
            if (reportable != null)
                reportable.ClearEvents();
        }

        /// <summary>
        /// Walks the same three levels AddScriptsToTree subscribes: the directory, each update
        /// item, and each statement of every update script.
        /// </summary>
        void ClearAll(VersionDirectory dir)
        {
            if (dir == null) return;
            ClearAll((IReportable)dir);
            foreach (IUpdateItem item in dir.UpdateItems)
            {
                ClearAll((IReportable)item);
                if (item is UpdateScript)
                    foreach (SqlStatement statement in ((UpdateScript)item).Statements)
                        ClearAll(statement);
            }
        }

        /// <summary>
        /// Must run before Build subscribes again. Each build adds new handlers, so without this
        /// step every re-entry would add another copy and each message would be logged once per
        /// build. ScriptBase is read directly here and must not be null.
        /// </summary>
        void ClearAll()
        {
            ClearAll(this.ScriptEngine);
            ClearAll(this.ScriptEngine.Syncmanager);
            ClearAll(this.ScriptEngine.ScriptBase);
            ClearAll(this.ScriptEngine.Validator);
            
            ClearAll(this.ScriptEngine.ScriptBase.Pre);
            ClearAll(this.ScriptEngine.ScriptBase.Post);
            foreach (VersionDirectory dir in this.ScriptEngine.ScriptBase.VersionDirectories)
            {
                ClearAll(dir);
            }
        }

        void itemInvoked(object sender, ReportableEventArgs e)
        {
            ThreadSafe.SetText(this.labelProgress, e.ReportableObject.Name);
        }

        

        /// <summary>
        /// Subscribes the directory and each item that passes the version filter, adds one child
        /// node per such item and returns the same treeNode it was given.
        /// </summary>
        private Node AddScriptsToTree(TaskTreeNode treeNode, VersionDirectory verdir, Version fromVersion)
        {
            SubStatusEvents(treeNode, verdir);
            SubEvents(verdir);
            RunEvents(verdir);
            SubProgressEvents(verdir);

            Image script = (Image)resource.GetObject("script");
            Image dll = (Image)resource.GetObject("dll");
            Image unknown = (Image)resource.GetObject("unknown");
            Image database = (Image)resource.GetObject("datadefinition");
            // Sorts the directory's own item list in place, so the tree shows the items in that
            // sorted order.
            verdir.UpdateItems.Sort();            
            foreach(IUpdateItem item in verdir.UpdateItems)
            {
                // Pre and post directories, or any non-Version type, keep all items. In a Version
                // directory an item is dropped if it is below fromVersion or above the release
                // version for its major.minor. For example, with from 5.2.3 and release 5.2.10,
                // item 5.2.2 is dropped, 5.2.5 is kept and 5.2.11 is dropped. The ISqlExecutable
                // casts run only when the type check lets the expression reach them.
                if (verdir.DirType != VersionDirectoryType.Version || !(((ISqlExecutable)item).Version < fromVersion || ((ISqlExecutable)item).Version.CompareTo(ScriptEngine.GetReleaseVersion(((ISqlExecutable)item).Version.Major, ((ISqlExecutable)item).Version.Minor)) > 0))
                {
                    TaskTreeNode node;
                    if (item is UpdateScript)
                    {
                        // For scripts, the Information column shows the statement count and any
                        // type or correction notes.
                        node = AddNode(treeNode, 
                            String.Empty, 
                            item.File.Name, 
                            GetInformationStatementsString((UpdateScript)item), 
                            script) as TaskTreeNode;
                        
                        
                    }
                    else if (item is UpdateDll)
                    {
                        node = AddNode(treeNode, 
                            String.Empty, 
                            item.File.Name, 
                            ((ISqlExecutable)item).Name, 
                            dll) as TaskTreeNode;
                    }
                    else if (item is UpdateDatadefinition)
                    {
                        node = AddNode(treeNode, 
                            String.Empty, 
                            ((UpdateDatadefinition)item).FileName, 
                            ((ISqlExecutable)item).Name, 
                            database) as TaskTreeNode;
                    }
                    else
                    {
                        node = AddNode(treeNode, 
                            String.Empty, 
                            item.File.Name, 
                            item.ToString(), 
                            unknown) as TaskTreeNode;
                    }
                        // The Tag lets the double-click handler and the tooltip provider reach the
                        // underlying item.
                        node.Tag = item;
                        // Item events go both to the directory node and to the item's own node, so
                        // the parent's status follows each child.
                        SubStatusEvents(treeNode, (IReportable)item);
                        SubStatusEvents(node, (IReportable)item);      
                        SubEvents((IReportable)item);
                        RunEvents((IReportable)item);
                        SubProgressEvents((IReportable)item);

                        if (item is UpdateScript)
                        {
                            // Statements become grandchildren under the script's node.
                            AddStatementsToNode(node, (UpdateScript)item);
                            
                        }
                        
                }
            }

            return treeNode;
        }

        

        void progressUpdate(object sender, ReportableEventArgs e)
        {
            // Progress is treated as a fraction and scaled to the 0–100 range Build sets on the
            // bar; for example, 0.37 becomes 37.
            ThreadSafe.ProgressBar.Value(this.progressBar, (int)(e.ReportableObject.Progress * 100));
        }

        void sendDebug(object sender, ReportableEventArgs e)
        {
            log.Debug(e.Message);
        }

        void sendError(object sender, ReportableEventArgs e)
        {
            ThreadSafe.SetText(this.labelSqlServerMessage, e.Message);                                   
            log.Error(e.Message, e.ErrorException);
        }

        void sendWarn(object sender, ReportableEventArgs e)
        {
            ThreadSafe.SetText(this.labelSqlServerMessage, e.Message);
            log.Warn(e.Message);
            
        }

        void sendInfo(object sender, ReportableEventArgs e)
        {
            ThreadSafe.SetText(this.labelSqlServerMessage, e.Message);
            // An empty message still clears the label but is not written to the log.
            if (e.Message != String.Empty)
                log.Info(e.Message);
        }

        private void AddStatementsToNode(Node node, UpdateScript script)
        {
            Image bullet = (Image)resource.GetObject("bullet_blue");
            // Statement captions are 1-based: index 0 is shown as "Statement 1".
            for (int i = 0; i < script.Statements.Count; i++ )
            {
                SqlStatement statement = script.Statements[i];
                TaskTreeNode child = AddNode(node, 
                    String.Empty, 
                    String.Format("Statement {0}", (i + 1)), 
                    statement.ToString(), 
                    bullet) as TaskTreeNode;
                // The stored tooltip is the statement's original text, but the page's
                // ToolTipProvider returns the prepared text for statement nodes instead.
                child.Tooltip = statement.OriginalText;
                child.Tag = statement;
                SubEvents(statement);
                RunEvents(statement);
                // Statements are not subscribed to progress events, so only the directories, items
                // and sync manager move the progress bar.
                SubStatusEvents(child, statement);
                
            }
            
        }

        void itemFinished(object sender, ReportableEventArgs e)
        {
            ThreadSafe.ProgressBar.Value(this.progressBar, Math.Min(this.progressBar.Value + 1, this.progressBar.Maximum));
        }
        

        private string GetInformationStatementsString(UpdateScript script)
        {
            // For example, a correction script of old type with 4 statements reads "4 statements."
            // followed by the old-type note and the correction note. Trim drops the trailing space
            // when no note is appended.
            string ret = String.Format("{0} statements. ", script.Statements.Count);
            if (script.ScriptType == UpdateScriptType.Old)
                ret += "Skriptet är av gammal typ och bör konverteras.";
            else if (script.ScriptType == UpdateScriptType.Unknown)
                ret += "Skriptet är av okänd typ och bör konverteras.";

            if (script.IsCorrection)
                ret += " Skriptet är en rättning.";
            return ret.Trim();
        }

        /// <summary>
        /// Runs on the background thread started by ReenterPage. It rebuilds the whole plan tree
        /// from scratch: pre-processing, then version updates, then sync points, then
        /// post-processing, in that order. Any exception is logged and shown, and only Back is
        /// enabled.
        /// </summary>
        private void Build()
        {
            // Everything runs on buildScriptTreeWorker.
            try
            {
                // Assemble treeview
                treeModel = new TreeModel();

                // The empty model is attached to the view before it is filled, so the placeholder
                // node below appears at once.
                treePlan.Model = treeModel;

                // Removes handlers left from the previous build before anything is subscribed
                // again.
                ClearAll();

                ThreadSafe.ProgressBar.Minimum(this.progressBar, 0);
                ThreadSafe.ProgressBar.Maximum(this.progressBar, 100);
                // Placeholder shown while the plan loads; it is removed once all sections are
                // added.
                TaskTreeNode dummyNode = new TaskTreeNode("Hämtar exekveringsplan...");
                treeModel.Nodes.Add(dummyNode);
                
                // Clears a cancel request left by an earlier close, so the next Execute is not
                // treated as cancelled.
                ScriptEngine.CancelExecution = false;
                ScriptEngine.IsRunning = true;
                SubEvents(ScriptEngine);
                SubEvents(ScriptEngine.ScriptBase);
                SubEvents(ScriptEngine.Syncmanager);
                SubProgressEvents(this.ScriptEngine.Syncmanager);
                RunEvents(this.ScriptEngine.Syncmanager);

                // The script base is loaded here, before HasPre, Pre, Post and the version
                // mappings are read below.
                ScriptEngine.ScriptBase.InitScriptBase(ScriptEngine.Settings.ScriptBasePath);
                
                // Balanced by EndUpdate at the end of the try block and in the catch block.
                treePlan.BeginUpdate();

                if (ScriptEngine.ScriptBase.HasPre)
                {
                    TaskTreeNode preRoot = (TaskTreeNode)AddNode("pre", 
                        "Förbehandling", 
                        "Kör förbehandlingsobjekt som kontrollerar (och vid behov reparerar) databasens skick.");
                    // An empty Version is passed as the lower bound; it only takes effect if this
                    // directory has the Version type.
                    AddScriptsToTree(preRoot, this.ScriptEngine.ScriptBase.Pre, new Version());
                    SubProgressEvents(this.ScriptEngine.ScriptBase.Pre);
                    RunEvents(this.ScriptEngine.ScriptBase.Pre);
                }

                // Called before VersionMappings is read, and the main section is only added when
                // it yields at least one mapping.
                ScriptEngine.CompareVersions();
                if (ScriptEngine.VersionMappings.Count > 0)
                {
                    TaskTreeNode mainRoot = (TaskTreeNode)AddNode("main", 
                        "Uppdateringar", 
                        "Uppdaterar vid behov med uppdateringsobjekten i den valda skriptbasen.");
                        

                    foreach (VersionMapping item in ScriptEngine.VersionMappings)
                    {
                        // Only upward mappings get a node; mappings in any other direction are
                        // left out of the tree.
                        if (item.DifferenceDirection == VersionDifferenceDirection.Up)
                        {
                            Image folder = (Image)resource.GetObject("folder_database");
                            // The caption is the target's major.minor, for example "5.3", and the
                            // information column shows the direction text.
                            TaskTreeNode child = 
                                AddNode(mainRoot, 
                                String.Empty, 
                                String.Format("{0}.{1}", item.ToVersion.Major, item.ToVersion.Minor), 
                                item.GetDirectionAsString(), folder) as TaskTreeNode;
                            AddScriptsToTree(child, item.VersionDir, item.FromVersion);
                            
                            // Repeats the version filter of AddScriptsToTree so only the kept
                            // scripts feed the version node and the main section above it.
                            foreach(IUpdateItem script in item.VersionDir.UpdateItems)
                            {
                                // Skippa uppdateringar som är mindre än fromversionen eller större än releaseversionen
                                if (((ISqlExecutable)script).Version < item.FromVersion || ((ISqlExecutable)script).Version.CompareTo(ScriptEngine.GetReleaseVersion(((ISqlExecutable)script).Version.Major, ((ISqlExecutable)script).Version.Minor)) > 0)
                                    continue;
                                SubStatusEvents(child, (IReportable)script);
                                // child.Parent is the "main" root, so the section's status also
                                // follows every kept script.
                                SubStatusEvents((TaskTreeNode)child.Parent, (IReportable)script);
                            }
                        }
                    }
                }
                if (this.ScriptEngine.Syncmanager.SyncPoints.Count > 0)
                {
                    TaskTreeNode syncRoot = (TaskTreeNode)AddNode("sync", 
                        "Synkroniseringspunkter", 
                        "Kontrollerar och synkroniserar databasen med leveransdefinitioner.");

                    // The section root and each sync point node are subscribed to the whole sync
                    // manager. Every sync point node therefore receives all of its events, not
                    // only those of its own point.
                    SubStatusEvents(syncRoot, this.ScriptEngine.Syncmanager);
                    
                    foreach (SyncPoint sync in ScriptEngine.Syncmanager.SyncPoints)
                    {
                        AddSyncNode(syncRoot, sync);
                    }
                }
                if (this.ScriptEngine.ScriptBase.HasPost)
                {
                    TaskTreeNode postRoot = (TaskTreeNode) AddNode("post", 
                        "Efterbehandling", 
                        "Kör efterbehandlingsobjekt som som vid behov genererar om dynamisk information.");
                    AddScriptsToTree(postRoot, this.ScriptEngine.ScriptBase.Post, new Version());
                    SubProgressEvents(this.ScriptEngine.ScriptBase.Post);
                    RunEvents(this.ScriptEngine.ScriptBase.Post);
                    
                }
                // Only now is the loading placeholder removed, after all sections have been added.
                treeModel.Nodes.Remove(dummyNode);
                // Expands the top-level sections only; scripts and statements stay collapsed.
                foreach (TreeNodeAdv node in treePlan.Root.Children)
                    node.Expand();
                treePlan.EndUpdate();
                ThreadSafe.ToggleEnabled(this.buttonCheckPreRequisities, true);
                ThreadSafe.ToggleEnabled(this.buttonStart, true);
                // Next stays off and Back on, so the user can only go forward through the wizard's
                // own logic after this page's work.
                SafeToggleNext(false);
                SafeToggleBack(true);
                ScriptEngine.IsRunning = false;
            }
            catch (Exception e)
            {
                // On failure only Back is enabled; Start and the prerequisite check stay disabled,
                // and the error is logged and shown.
                ScriptEngine.IsRunning = false;
                log.Error("Ett fel inträffade vid initiering av exekveringsplans trädet.", e);
                treePlan.EndUpdate();
                ThreadSafe.SetText(this.labelSqlServerMessage, "Ett fel inträffade vid initiering av exekveringsplans trädet. " + e.Message);
                SafeToggleBack(true);
            }
        }

        private void AddSyncNode(TaskTreeNode node, SyncPoint syncpoint)
        {
            Image sync = (Image)resource.GetObject("arrow_switch");
            TaskTreeNode child = (TaskTreeNode)AddNode(node, 
                "synkpunkt", syncpoint.Version.ToString(), 
                "Synkroniserar databasen med version " + syncpoint.Version.ToString(), 
                sync);

            SubStatusEvents(child, this.ScriptEngine.Syncmanager);
            
            
        }
        
        /// <summary>
        /// In this tree view, e.Node.Tag holds the TaskTreeNode model node, whose own Tag holds the
        /// script or statement.
        /// </summary>
        private void OnClickTreeDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            
            if (e.Node == null || e.Node.Tag == null || !(e.Node.Tag is TaskTreeNode))
                return;
            TaskTreeNode node = (TaskTreeNode)e.Node.Tag;
            if (node.Tag is UpdateScript)
            {
                UpdateScript script = (UpdateScript)node.Tag;
                
                // The page must be hosted in a ScriptEngineWizard for this cast to succeed.
                ScriptEngineWizard sewizard = (ScriptEngineWizard)ParentForm;
                sewizard.QueryAnalyser.OpenFile(script.File.FullName);
            }
            else if (node.Tag is SqlStatement)
            {
                SqlStatement statement = (SqlStatement)node.Tag;
                ScriptEngineWizard sewizard = (ScriptEngineWizard)ParentForm;
                // Opens the statement's parent script with its start line reduced by one and
                // clamped at zero, so StartLine 1 opens at 0, together with the end line.
                sewizard.QueryAnalyser.OpenFile(statement.ParentScript.File.FullName, Math.Max(statement.StartLine - 1, 0), statement.EndLine);
            }
        }

        /// <summary>
        /// DoWork handler, so it runs on the BackgroundWorker's thread, and every control update
        /// goes through ThreadSafe.
        /// </summary>
        void Run(object sender, DoWorkEventArgs e)
        {

            // StartTime is set before the timer starts so the first tick measures from the right
            // moment.
            StartTime = DateTime.Now;
            timer.Start();
            SafeToggleButtons(false);
            
            try
            {
                // Subscribed only for this run; the finally block removes it. Removal works
                // because a new delegate to the same method and target compares equal.
                this.ScriptEngine.SqlServerInfoMessage += new SqlInfoMessageEventHandler(SqlServerInfoMessage);
                // Execute may ask this provider for an elevation password; the provider is cleared
                // in finally.
                this.ScriptEngine.ElevationProvider = ElevationLoginFormHelper.GetElevationProvider(this);
                    
                // A false result and a pending cancel are both reported as failure, and the bar is
                // reset to 0.
                if (!ScriptEngine.Execute() || ScriptEngine.CancelExecution)
                {
                    ThreadSafe.ProgressBar.Value(this.progressBar, 0);
                    ThreadSafe.SetText(this.labelProgress, "FEL");
                    ThreadSafe.SetBackColor(this.labelSqlServerMessage, Color.Red);
                    ThreadSafe.SetForeColor(this.labelSqlServerMessage, Color.White);
                    ThreadSafe.SetText(this.labelSqlServerMessage, "Fel vid uppdatering av databasen, expandera trädet för att se var och kontrollera loggen för detaljer.");
                }
                else
                {
                    // On success the database version is read again, and element 0 of the result
                    // is logged as the new version number below.
                    this.CydemexInfo.ReadCydemexDBVersion();
                    ThreadSafe.ProgressBar.Value(this.progressBar, this.progressBar.Maximum);
                    ThreadSafe.SetBackColor(this.labelSqlServerMessage, Color.Green);
                    ThreadSafe.SetForeColor(this.labelSqlServerMessage, Color.White);
                    // In simulation mode the success text says that no changes were saved.
                    if (ScriptEngine.Settings.Simulate)
                    {
                        ThreadSafe.SetText(this.labelSqlServerMessage, "Simulering av uppdatering av databasen genomförd utan problem. Inga ändringar sparade till databasen.");
                        log.Info("Simulering av uppdatering av databasen genomförd utan problem. Inga ändringar sparades till databasen.");
                    }
                    else
                    {
                        ThreadSafe.SetText(this.labelSqlServerMessage, "Uppdatering av databasen genomförd utan problem. Ändringar sparade.");
                        log.Info("Uppdatering av databasen genomförd utan problem. Ändringar sparade. Nytt versionsnummer är " + this.CydemexInfo.CydemexDBVersion[0]);
                    }
                }
            }
            catch(Exception ex)
            {
                log.Error(ex.Message, ex);
                ThreadSafe.SetText(this.labelProgress, "FEL");
                ThreadSafe.SetBackColor(this.labelSqlServerMessage, Color.Red);
                ThreadSafe.SetForeColor(this.labelSqlServerMessage, Color.White);
                ThreadSafe.SetText(this.labelSqlServerMessage, "Fel vid uppdatering av databasen: " + ex.Message);
            }
            finally
            {
                // Runs on success, failure and exception alike, so the handler, provider and timer
                // never stay attached or running after Run returns.
                this.ScriptEngine.SqlServerInfoMessage -= new SqlInfoMessageEventHandler(SqlServerInfoMessage);
                this.ScriptEngine.ElevationProvider = null;
                timer.Stop();
                SafeToggleButtons(true);
            }
        }

        void SqlServerInfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            // Server messages starting with "Warning:" or "Caution:" go only to the debug log and
            // never replace the message label.
            if (e.Message.StartsWith("Warning:") || e.Message.StartsWith("Caution:"))
            {
                log.Debug("Server: " + e.Message);
                return;
            }
            ThreadSafe.SetText(this.labelSqlServerMessage, e.Message);
            log.Info(e.Message);
        }
        
        void ClickSaveScript(object sender, EventArgs e)
        {
            saveFileDialog.ShowDialog();
        }

        void ClosePage(object sender, PageEventArgs e)
        {
            
        }

        void CancelPage(object sender, PageEventArgs e)
        {
        }

        void ClickSimulate(object sender, EventArgs e)
        {
        }

        void ClickShowLog(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The Start button and the context-menu "Kör" item share the ClickStart path.
        /// </summary>
        void ClickButtonStart(object sender, EventArgs e)
        {
            this.ClickStart(sender, e);
        }

        void ClickCheckPreRequisities(object sender, EventArgs e)
        {
            try
            {
                // Runs on the UI thread with the settings' finite-timeout connection string; the
                // using block closes the connection even when the check throws.
                using (SqlConnection cn = new SqlConnection(ScriptEngine.Settings.GetConnectionStringFiniteTimout()))
                {
                    cn.Open();
                    ScriptEngine.Validator.CheckPreRequisites(cn, null);
                }
            }
            catch (Exception ex)
            {
                // Failures, including connection errors, are logged and their message shown; they
                // are not rethrown.
                log.Error("Kunde inte kontrollera förkrav.", ex);
                this.labelSqlServerMessage.Text = ex.Message;
            }
        }

        /// <summary>
        /// Can be called from the worker thread during Execute. Invoke runs the modal form on the
        /// UI thread and blocks the caller until the form closes.
        /// </summary>
        private PasswordResponse RequestElevationPassword()
        {
            // Stays at its default when the dialog ends with anything other than OK or Ignore.
            PasswordResponse response = default(PasswordResponse);
            ThreadStart showLogin = delegate
            {
                using (ElevationLoginForm loginForm = new ElevationLoginForm())
                {
                    DialogResult result = loginForm.ShowDialog();
                    if (result == DialogResult.OK || result == DialogResult.Ignore)
                        response = loginForm.DialogResultResponse;
                }
                // Ensures the write to response is complete before control returns to the waiting
                // caller.
                Thread.MemoryBarrier();
            };
            if (InvokeRequired)
                Invoke(showLogin);
            else
                showLogin();
            return response;
        }

        /// <summary>
        /// Disposes the designer components container, which owns the context menu, then the base
        /// page.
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
        /// Binds the node controls by property name to TaskTreeNode's TaskIcon, Text, StatusIcon,
        /// Status and Information. It also wires DoWork to Run, ShowFromNext to ReenterPage,
        /// ParentFormClosing to FormClosing and node double-click to OnClickTreeDoubleClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPageExecutionPlan));
            this.treePlan = new Aga.Controls.Tree.TreeViewAdv();
            this.treeColumnTask = new Aga.Controls.Tree.TreeColumn();
            this.treeColumnStatus = new Aga.Controls.Tree.TreeColumn();
            this.treeColumnInformation = new Aga.Controls.Tree.TreeColumn();
            this.contextMenuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.körMarkeradToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nodeIconTask = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.nodeTextBoxTask = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeIconStatus = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.nodeTextBoxStatus = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeTextBoxInfo = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.labelProgress = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.labelSqlServerMessage = new System.Windows.Forms.Label();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.labelTimeElapsed = new System.Windows.Forms.Label();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonCheckPreRequisities = new System.Windows.Forms.Button();
            this.contextMenuTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // treePlan
            // 
            this.treePlan.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treePlan.AutoRowHeight = true;
            this.treePlan.BackColor = System.Drawing.SystemColors.Window;
            this.treePlan.Columns.Add(this.treeColumnTask);
            this.treePlan.Columns.Add(this.treeColumnStatus);
            this.treePlan.Columns.Add(this.treeColumnInformation);
            this.treePlan.ContextMenuStrip = this.contextMenuTree;
            this.treePlan.DefaultToolTipProvider = null;
            this.treePlan.DragDropMarkColor = System.Drawing.Color.Black;
            this.treePlan.FullRowSelect = true;
            this.treePlan.GridLineStyle = Aga.Controls.Tree.GridLineStyle.Vertical;
            this.treePlan.LineColor = System.Drawing.SystemColors.ControlDark;
            this.treePlan.LoadOnDemand = true;
            this.treePlan.Location = new System.Drawing.Point(53, 251);
            this.treePlan.Model = null;
            this.treePlan.Name = "treePlan";
            this.treePlan.NodeControls.Add(this.nodeIconTask);
            this.treePlan.NodeControls.Add(this.nodeTextBoxTask);
            this.treePlan.NodeControls.Add(this.nodeIconStatus);
            this.treePlan.NodeControls.Add(this.nodeTextBoxStatus);
            this.treePlan.NodeControls.Add(this.nodeTextBoxInfo);
            this.treePlan.RowHeight = 18;
            this.treePlan.SelectedNode = null;
            this.treePlan.ShowNodeToolTips = true;
            this.treePlan.Size = new System.Drawing.Size(550, 208);
            this.treePlan.TabIndex = 17;
            this.treePlan.UseColumns = true;
            this.treePlan.NodeMouseDoubleClick += new System.EventHandler<Aga.Controls.Tree.TreeNodeAdvMouseEventArgs>(this.OnClickTreeDoubleClick);
            // 
            // treeColumnTask
            // 
            this.treeColumnTask.Header = "Uppgift";
            this.treeColumnTask.Sortable = true;
            this.treeColumnTask.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnTask.TooltipText = null;
            this.treeColumnTask.Width = 200;
            // 
            // treeColumnStatus
            // 
            this.treeColumnStatus.Header = "Status";
            this.treeColumnStatus.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnStatus.TooltipText = null;
            this.treeColumnStatus.Width = 100;
            // 
            // treeColumnInformation
            // 
            this.treeColumnInformation.Header = "Information";
            this.treeColumnInformation.Sortable = true;
            this.treeColumnInformation.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnInformation.TooltipText = null;
            this.treeColumnInformation.Width = 500;
            // 
            // contextMenuTree
            // 
            this.contextMenuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runToolStripMenuItem,
            this.generateScriptToolStripMenuItem,
            this.körMarkeradToolStripMenuItem});
            this.contextMenuTree.Name = "contextMenuTree";
            this.contextMenuTree.Size = new System.Drawing.Size(208, 70);
            // 
            // runToolStripMenuItem
            // 
            this.runToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("runToolStripMenuItem.Image")));
            this.runToolStripMenuItem.Name = "runToolStripMenuItem";
            this.runToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.runToolStripMenuItem.Text = "&Kör";
            this.runToolStripMenuItem.Click += new System.EventHandler(this.ClickStart);
            // 
            // generateScriptToolStripMenuItem
            // 
            this.generateScriptToolStripMenuItem.Enabled = false;
            this.generateScriptToolStripMenuItem.Name = "generateScriptToolStripMenuItem";
            this.generateScriptToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.generateScriptToolStripMenuItem.Text = "Generate script";
            this.generateScriptToolStripMenuItem.Visible = false;
            this.generateScriptToolStripMenuItem.Click += new System.EventHandler(this.ClickSaveScript);
            // 
            // körMarkeradToolStripMenuItem
            // 
            this.körMarkeradToolStripMenuItem.Name = "körMarkeradToolStripMenuItem";
            this.körMarkeradToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.körMarkeradToolStripMenuItem.Text = "Kör markerad simulerat...";
            this.körMarkeradToolStripMenuItem.Click += new System.EventHandler(this.ClickSimulate);
            // 
            // nodeIconTask
            // 
            this.nodeIconTask.DataPropertyName = "TaskIcon";
            this.nodeIconTask.LeftMargin = 1;
            this.nodeIconTask.ParentColumn = this.treeColumnTask;
            // 
            // nodeTextBoxTask
            // 
            this.nodeTextBoxTask.DataPropertyName = "Text";
            this.nodeTextBoxTask.EditEnabled = false;
            this.nodeTextBoxTask.IncrementalSearchEnabled = true;
            this.nodeTextBoxTask.LeftMargin = 3;
            this.nodeTextBoxTask.ParentColumn = this.treeColumnTask;
            // 
            // nodeIconStatus
            // 
            this.nodeIconStatus.DataPropertyName = "StatusIcon";
            this.nodeIconStatus.LeftMargin = 1;
            this.nodeIconStatus.ParentColumn = this.treeColumnStatus;
            // 
            // nodeTextBoxStatus
            // 
            this.nodeTextBoxStatus.DataPropertyName = "Status";
            this.nodeTextBoxStatus.EditEnabled = false;
            this.nodeTextBoxStatus.IncrementalSearchEnabled = true;
            this.nodeTextBoxStatus.LeftMargin = 3;
            this.nodeTextBoxStatus.ParentColumn = this.treeColumnStatus;
            // 
            // nodeTextBoxInfo
            // 
            this.nodeTextBoxInfo.DataPropertyName = "Information";
            this.nodeTextBoxInfo.EditEnabled = false;
            this.nodeTextBoxInfo.IncrementalSearchEnabled = true;
            this.nodeTextBoxInfo.LeftMargin = 3;
            this.nodeTextBoxInfo.ParentColumn = this.treeColumnInformation;
            this.nodeTextBoxInfo.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // labelProgress
            // 
            this.labelProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelProgress.Location = new System.Drawing.Point(50, 174);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(450, 13);
            this.labelProgress.TabIndex = 18;
            this.labelProgress.Text = "Status...";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(53, 190);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(550, 17);
            this.progressBar.TabIndex = 19;
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Run);
            // 
            // labelSqlServerMessage
            // 
            this.labelSqlServerMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSqlServerMessage.BackColor = System.Drawing.SystemColors.Info;
            this.labelSqlServerMessage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelSqlServerMessage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelSqlServerMessage.Location = new System.Drawing.Point(53, 213);
            this.labelSqlServerMessage.Name = "labelSqlServerMessage";
            this.labelSqlServerMessage.Size = new System.Drawing.Size(550, 31);
            this.labelSqlServerMessage.TabIndex = 20;
            this.labelSqlServerMessage.Text = "Välkommen till uppdateringsguiden, starta uppdateringen på knappen nere till höger!";
            this.labelSqlServerMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelSqlServerMessage.Click += new System.EventHandler(this.ClickShowLog);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "sql";
            this.saveFileDialog.FileName = "UppdateringsSkript";
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.Title = "Spara skript";
            // 
            // labelTimeElapsed
            // 
            this.labelTimeElapsed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTimeElapsed.BackColor = System.Drawing.Color.White;
            this.labelTimeElapsed.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelTimeElapsed.Location = new System.Drawing.Point(506, 174);
            this.labelTimeElapsed.Name = "labelTimeElapsed";
            this.labelTimeElapsed.Size = new System.Drawing.Size(97, 13);
            this.labelTimeElapsed.TabIndex = 21;
            this.labelTimeElapsed.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonStart
            // 
            this.buttonStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStart.Enabled = false;
            this.buttonStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonStart.Location = new System.Drawing.Point(465, 465);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(135, 32);
            this.buttonStart.TabIndex = 22;
            this.buttonStart.Text = "&Starta uppdatering";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.ClickButtonStart);
            // 
            // buttonCheckPreRequisities
            // 
            this.buttonCheckPreRequisities.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCheckPreRequisities.Enabled = false;
            this.buttonCheckPreRequisities.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCheckPreRequisities.Location = new System.Drawing.Point(324, 465);
            this.buttonCheckPreRequisities.Name = "buttonCheckPreRequisities";
            this.buttonCheckPreRequisities.Size = new System.Drawing.Size(135, 32);
            this.buttonCheckPreRequisities.TabIndex = 23;
            this.buttonCheckPreRequisities.Text = "&Kontrollera förkrav";
            this.buttonCheckPreRequisities.UseVisualStyleBackColor = true;
            this.buttonCheckPreRequisities.Click += new System.EventHandler(this.ClickCheckPreRequisities);
            // 
            // WizardPageExecutionPlan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCheckPreRequisities);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.labelTimeElapsed);
            this.Controls.Add(this.labelSqlServerMessage);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.treePlan);
            this.Information = resources.GetString("$this.Information");
            this.Name = "WizardPageExecutionPlan";
            this.Subtitle = "Verifiera exekveringsplan och kör uppskriptning";
            this.Title = "Databasuppdatering steg 2/3: Verifiera och exekvera";
            this.CloseFromNext += new Gui.Wizard.PageEventHandler(this.ClosePage);
            this.CloseFromBack += new Gui.Wizard.PageEventHandler(this.CancelPage);
            this.ParentFormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosing);
            this.ShowFromNext += new System.EventHandler(this.ReenterPage);
            this.Controls.SetChildIndex(this.treePlan, 0);
            this.Controls.SetChildIndex(this.labelProgress, 0);
            this.Controls.SetChildIndex(this.progressBar, 0);
            this.Controls.SetChildIndex(this.labelSqlServerMessage, 0);
            this.Controls.SetChildIndex(this.labelTimeElapsed, 0);
            this.Controls.SetChildIndex(this.buttonStart, 0);
            this.Controls.SetChildIndex(this.buttonCheckPreRequisities, 0);
            this.contextMenuTree.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Attached in the constructor to the Information column's node control only.
        /// </summary>
        internal class ToolTipProvider : IToolTipProvider
        {
            public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
            {
                TaskTreeNode taskNode = node.Tag as TaskTreeNode;
                // A statement tooltip is the line "Rad: " with the start line, a separator line,
                // then the prepared text. Any other node returns its stored Tooltip.
                if (taskNode.Tag is SqlStatement)
                {
                    SqlStatement statement = taskNode.Tag as SqlStatement;
                    string separator = "=============================================================== " + Environment.NewLine;
                    return "Rad: " + statement.StartLine + Environment.NewLine + separator + statement.PreparedText;
                }
                return taskNode.Tooltip;
            }
        }
    }
}
