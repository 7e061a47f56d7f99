using log4net;
using PluginInterface;

namespace Plugin.UI.ScriptEngine
{
	/// <summary>
	/// The plug-in that the host loads: it keeps the host handed to it, gets the script engine from
	/// the host and opens the update wizard.
	/// </summary>
	public class ScriptEngineUI
	{
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		private PluginHost m_Host;

		public ScriptEngineUI(PluginHost host)
		{
			m_Host = host;
		}

		/// <summary>
		/// The host program
		/// </summary>
		public PluginHost Host
		{
			get { return m_Host; }
		}

		/// <summary>
		/// The host's script-engine plug-in
		/// </summary>
		public Plugin.ScriptEngine.Main ScriptEngine
		{
			get { return (Plugin.ScriptEngine.Main)m_Host.GetInstance(typeof(Plugin.ScriptEngine.Main)); }
		}

		/// <summary>
		/// Opens the wizard window.
		/// </summary>
		public ScriptEngineWizard ShowWizard()
		{
			log.Info("Öppnar databasuppdateringen.");
			ScriptEngineWizard wizard = new ScriptEngineWizard(this);
			wizard.Show();
			return wizard;
		}
	}
}
