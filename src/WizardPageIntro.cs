/*
 * Shows and edits the settings for the selected connection on the first wizard page. The page
 * subscribes to the host's plugin events on Load and unsubscribes when the parent form closes.
 * When the selected connection changes, it shows the database, server and database version and
 * copies the connection details into ScriptEngine.Settings. It then restarts a one-shot timer that
 * fills the version grid. The first time the page becomes visible, it locates the script base and
 * version file paths and binds the settings to the property grid. Leaving with Next validates
 * those settings.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using Gui.Wizard;
using Plugin.ScriptEngine;
using PluginInterface;
using Plugin.Alias;
using Plugin.CydemexInfo;
using Cydemex.CydemexPS.Security;

namespace Plugin.UI.ScriptEngine
{
    partial class WizardPageIntro : ScriptEngineWizardPage
    {
        /// <summary>
        /// The paths are located only on the first show, so values the user edits are not
        /// overwritten when the page is shown again.
        /// </summary>
        private bool onlyOnce = true;
        private PluginEvent pluginEventHandler = null;
        public WizardPageIntro(Form parent, ScriptEngineUI ScriptEngineUI)
            : base(parent, ScriptEngineUI)
        {
            InitializeComponent();
            // The delegate is kept in a field so the same instance can be removed from the host
            // event when the form closes.
            pluginEventHandler = OnAliasPluginChanged;
        }

        private void OnAliasPluginChanged(object sender, PluginEventArgs e)
        {
            // Other plugin event types are ignored.
            if (e is SelectedConnectionChangedEvent)
            {
                SelectedConnectionChangedEvent selectionChanged = (SelectedConnectionChangedEvent)e;

                if (selectionChanged.NewSelection != null)
                {
                    labelAlias.Text = selectionChanged.NewSelection.Database + " på " + selectionChanged.NewSelection.Server;
                    CydemexInfo.ReadCydemexDBVersion();
                    // The label is left empty when there is no version array or its first entry is
                    // null.
                    labelDbVersion.Text = (CydemexInfo.CydemexDBVersion == null || CydemexInfo.CydemexDBVersion[0] == null) ?
                        string.Empty :
                        CydemexInfo.CydemexDBVersion[0].ToString();

                    ScriptEngine.Settings.Database = selectionChanged.NewSelection.Database;
                    ScriptEngine.Settings.Server = selectionChanged.NewSelection.Server;
                    ScriptEngine.Settings.Username = selectionChanged.NewSelection.Authentication.User;
                    ScriptEngine.Settings.Password = selectionChanged.NewSelection.Authentication.Password;
                    // The last backup date is checked unless the user is authorized as internal.
                    ScriptEngine.Settings.CheckLastBackupDate = !Security.Instance.AuthorizedInternal;
                    propertyGridSettings.Refresh();

                    // Stop followed by Start restarts the 500 ms interval set in
                    // InitializeComponent. If the selection changes quickly several times, the
                    // grid is filled only once, after the last change.
                    timer.Stop();
                    timer.Start();
                    ParentWizard.NextEnabled = true;
                    labelVersionDetails.Enabled = true;
                }
                else
                {
                    // A cleared selection disables Next and the version details link.
                    ParentWizard.NextEnabled = false;
                    labelVersionDetails.Enabled = false;
                }
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            FillVersionGrid();
            // The timer is disabled after its first tick, so each restart fills the grid at most
            // once.
            timer.Enabled = false;
        }

        private void WizardPageIntro_Load(object sender, EventArgs e)
        {
            ScriptEngineUI.Host.PluginEvent += pluginEventHandler;
        }
        private void WizardPageIntro_ParentFormClosing(object sender, FormClosingEventArgs e)
        {
            ScriptEngineUI.Host.PluginEvent -= pluginEventHandler;
        }


        /// <summary>
        /// Aktivera Nästa-knappen om en anslutning är vald.
        /// </summary>
        /// <param name="sender">Eventgeneratorn.</param>
        /// <param name="e">Eventparametrar.</param>
        private void On_ShowFromNext_AliasIsChoosen(object sender, EventArgs e)
        {
            ParentWizard.NextEnabled = AliasIsChoosen();
        }

        /// <summary>
        /// Aktivera Nästa-knappen om en anslutning är vald.
        /// </summary>
        /// <param name="sender">Eventgeneratorn.</param>
        /// <param name="e">Eventparametrar.</param>
        private void On_ShowFromBack_AliasIsChoosen(object sender, EventArgs e)
        {
            ParentWizard.NextEnabled = AliasIsChoosen();
        }
        private void WizardPageIntro_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                if (this.Alias.HasSelection)
                {
                    // When the page becomes visible, it builds a change event from the current
                    // selection so that the labels and settings match it, even if no event arrived
                    // while the page was hidden.
                    OnAliasPluginChanged(this, new SelectedConnectionChangedEvent(this.Alias.SelectedConnection));
                }
                else
                {
                    this.SafeToggleButtons(false);
                }

                if (onlyOnce)
                {
                    ScriptEngine.Settings.ScriptBasePath = Plugin.ScriptEngine.ScriptBase.TryLocateScriptBaseDir();
                    ScriptEngine.Settings.VersionFilePath = Main.TryLocateVersionXML();
                    onlyOnce = false;
                }
                propertyGridSettings.SelectedObject = ScriptEngine.Settings;
            }
        }

        private void On_CloseFromNext_ValidateScriptBasePath(object sender, PageEventArgs e)
        {
            if (propertyGridSettings.SelectedObject is ScriptEngineSettings)
            {
                ScriptEngineSettings setting = (ScriptEngineSettings)propertyGridSettings.SelectedObject;

                if (!setting.Validate())
                {
                    // Setting e.Page to this page keeps the wizard here when validation fails.
                    e.Page = this;
                }
            }
        }

        private bool AliasIsChoosen()
        {
            // The label still holds its designer placeholder until a non-null selection has been
            // processed, so both checks must pass.
            return (this.Alias.HasSelection && labelAlias.Text != "(inget)");
        }

        /// <summary>
        /// Fill the datagrid with Cydemex dbversion information.
        /// </summary>
        private void FillVersionGrid()
        {
            try
            {
                DataTable tbl = new DataTable();
                // If this call throws, the error is logged and the grid keeps its previous data
                // source.
                CydemexInfo.GetVersionInformation(ref tbl);
                dataGridVersionInfo.DataSource = tbl;
            }
            catch (Exception ex)
            {
                log.Error("Kunde inte hämta versionsinformation.", ex);
            }
        }

        private void labelVersionDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A click hides a visible grid. The grid is shown only if a connection is selected.
            dataGridVersionInfo.Visible = !dataGridVersionInfo.Visible && this.Alias.HasSelection;
            // The height fits all rows plus a 4 pixel border: 5 rows of 16 pixels give 84.
            dataGridVersionInfo.Height = (dataGridVersionInfo.RowCount * dataGridVersionInfo.RowTemplate.Height) + 4;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            ScriptEngine.Report.GenerateReport(@"c:\agdarapport.html");
        }
    }
}
