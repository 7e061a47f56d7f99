namespace Plugin.UI.ScriptEngine
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Ctrlsoft.Windows.Forms;
    
    public partial class WizardPageAnalyse : ScriptEngineWizardPage
    {
        private System.ComponentModel.IContainer components = null;
        private StatusItem statusItemFetchDbInfo;
        private StatusItem statusItemFetchLevInfo;
        private StatusItem statusItemScriptBase;
        private StatusItem statusItemAnalyse;
        private StatusItem statusItemBuildSyncScript;
        private Ctrlsoft.Windows.Forms.StatusList statusList;
    }
}
