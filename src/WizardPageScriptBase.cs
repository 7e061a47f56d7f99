/*
 * Lets the user pick a script-base folder, shown in a read-only text box, and enables the wizard's
 * Next button only while ScriptBase.ValidateScriptBase accepts that path. Arriving from the
 * previous page with an empty box, it first fills in a default by trying several locations in a
 * fixed order. Arriving from a later page, it only revalidates the text already there. The
 * constructor stores itself in a static property, so other code can reach the page and its
 * ScriptBasePath through Instance.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Plugin.ScriptEngine;

namespace Plugin.UI.ScriptEngine
{
    public partial class WizardPageScriptBase : ScriptEngineWizardPage
    {
        /// <summary>
        /// Singleton
        /// </summary>
        private static WizardPageScriptBase instance = null;

        public WizardPageScriptBase(Form parent, Plugin.UI.ScriptEngine.ScriptEngineUI ScriptEngineUI)
            : base(parent, ScriptEngineUI)
        {
            InitializeComponent();
            // Each construction overwrites the static reference, so Instance returns the most
            // recently built page.
            Instance = this;
        }

        #region Buttons and events

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.ShowNewFolderButton = false;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                textScriptBasePath.Text = folderBrowserDialog.SelectedPath;
                // Next is only updated after OK; cancelling leaves both the path and the button
                // state as they were.
                ParentWizard.NextEnabled = ValidateScriptBase(textScriptBasePath.Text);
            }
        }

        private void WizardPageScriptBase_ShowFromBack(object sender, EventArgs e)
        {
            ParentWizard.NextEnabled = ValidateScriptBase(textScriptBasePath.Text);
        }

        private void WizardPageScriptBase_ShowFromNext(object sender, EventArgs e)
        {
            // Defaults are applied only while the box is empty, so a path the user already chose
            // is kept on later visits.
            if (textScriptBasePath.Text.Length == 0)
            {
                SetStandardPath();
            }
            ParentWizard.NextEnabled = ValidateScriptBase(textScriptBasePath.Text);
        }

        #endregion

        #region Functions

        bool ValidateScriptBase(string path)
        {
            return Plugin.ScriptEngine.ScriptBase.ValidateScriptBase(path);
        }

        /// <summary>
        /// Set the script-base to the default path
        /// </summary>
        void SetStandardPath()
        {
            string path;
            //try get the standard location (if installed) from the registry (current user)
            RegistryKey ApplicationHomeKey = Registry.CurrentUser.OpenSubKey("Software\\Cydemex Lön AB\\Cydemex PS", false);
            // The value is read before the key is closed, and a missing key yields null, which
            // skips this location.
            object install = (ApplicationHomeKey != null) ? ApplicationHomeKey.GetValue("Install") : null;
            if (ApplicationHomeKey != null)
                ApplicationHomeKey.Close();
            // A key without the "Install" value falls through to the next location.
            if (install != null)
            {
                path = install.ToString();
                // For example, an Install value of C:\App gives C:\App\Script_MSSQL.
                path = Path.Combine(path,"Script_MSSQL");
                if (ValidateScriptBase(path))
                {
                    textScriptBasePath.Text = path;
                    return;
                }
            }
            // Försök hitta sökvägen baserat på standardlayouten i CydemexPS
            path = Environment.GetEnvironmentVariable("AGDAROOT");
            if (!string.IsNullOrEmpty(path))
            {
                // For example, AGDAROOT set to D:\Root gives
                // D:\Root\CydemexPS\Program\Script_MSSQL; an unset or empty variable skips this
                // location.
                path = System.IO.Path.Combine(path,"CydemexPS\\Program");
                path = System.IO.Path.Combine(path, "Script_MSSQL");
                if (ValidateScriptBase(path))
                {
                    textScriptBasePath.Text = path;
                    return;
                }
            }
            // Testa nuvarande sökväg
            path = Directory.GetCurrentDirectory();
            path = Path.Combine(path, "Script_MSSQL");
            // If no candidate validates, the executable's folder is set without validation, and
            // the caller's ValidateScriptBase call then decides NextEnabled.
            if (ValidateScriptBase(path))
            {
                textScriptBasePath.Text = path;
                return;
            }
            // ...nej hittar vi på egen hand
            textScriptBasePath.Text = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
        }
        #endregion

        #region Properties

        public string ScriptBasePath
        {
            get { return textScriptBasePath.Text; }
            // Setting the path does not revalidate; NextEnabled changes only on Browse and the
            // page-show events.
            set { textScriptBasePath.Text = value; }
        }

        /// <summary>
        /// Statisk referense till instansen
        /// </summary>
        public static WizardPageScriptBase Instance
        {
            get { return WizardPageScriptBase.instance; }
            set { WizardPageScriptBase.instance = value; }
        }

        #endregion
    }
}
