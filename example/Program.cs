using System;
using System.Windows.Forms;
using PluginInterface;
using Plugin.UI.ScriptEngine;

namespace Example
{
	/// <summary>
	/// The host's part: creates the host stand-in and its plug-ins, chooses the connection given on
	/// the command line (server, database, the database's current version) and opens the wizard.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			log4net.Config.BasicConfigurator.Configure();
			Application.EnableVisualStyles();
			string server = args.Length > 0 ? args[0] : "localhost";
			string database = args.Length > 1 ? args[1] : "Kund";
			Version version = new Version(args.Length > 2 ? args[2] : "5.2.1");

			PluginHost host = new PluginHost();
			host.Register(new Plugin.ScriptEngine.Main(host));
			host.Register(new Plugin.CydemexInfo.CydemexInfo(host));
			host.Register(new Plugin.UI.QueryAnalyser.Main());
			Plugin.Alias.Alias alias = host.Register(new Plugin.Alias.Alias(host));

			Plugin.Database.Database db = Plugin.Database.Databases.Open(server, database);
			if (db.Versions.Count == 0)
				db.Versions.Add(version);
			alias.Select(new Plugin.Alias.Connection { Server = server, Database = database });

			Application.Run(new ScriptEngineUI(host).ShowWizard());
		}
	}
}
