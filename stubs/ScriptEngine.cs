// Stand-in for the host's script-engine plug-in (Plugin.ScriptEngine.Main) and its settings,
// synchronisation, validator and report. The real engine and its SQL Server can't be had here:
// it runs the script base on the in-memory database of Plugin.Database.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using PluginInterface;
using ScriptEngineInterface;
using Plugin.ScriptEngine.Interfaces;
using Plugin.ScriptEngine.Synchronisation;

namespace Plugin.ScriptEngine.Synchronisation
{
	public class SyncPoint
	{
		public Version Version { get; set; }
	}

	public class SyncManager : Reportable
	{
		public SyncManager()
		{
			Name = "Synkronisering";
		}

		public List<SyncPoint> SyncPoints { get; } = new List<SyncPoint>();
	}
}

namespace Plugin.ScriptEngine
{
	/// <summary>The sa password that the user gave.</summary>
	public class PasswordResponse
	{
		public string Password { get; set; }
	}

	/// <summary>Asks the user for a password when elevated rights are needed.</summary>
	public delegate PasswordResponse PasswordProviderDelegate();

	public enum VersionDifferenceDirection { None, Up }

	/// <summary>
	/// The engine's settings, edited in a property grid.
	/// </summary>
	public class ScriptEngineSettings
	{
		public string Server { get; set; }
		public string Database { get; set; }
		public string Username { get; set; }
		[PasswordPropertyText(true)]
		public string Password { get; set; }
		public string ScriptBasePath { get; set; }
		public string VersionFilePath { get; set; }
		public bool CheckLastBackupDate { get; set; }
		public bool Simulate { get; set; }

		/// <summary>
		/// The script base is valid, the version file exists, server and database are set.
		/// </summary>
		public bool Validate()
		{
			return ScriptBase.ValidateScriptBase(ScriptBasePath) && File.Exists(VersionFilePath) &&
				!string.IsNullOrEmpty(Server) && !string.IsNullOrEmpty(Database);
		}

		public string GetConnectionStringFiniteTimout()
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = Server, InitialCatalog = Database, ConnectTimeout = 15 };
			if (string.IsNullOrEmpty(Username))
				builder.IntegratedSecurity = true;
			else
			{
				builder.UserID = Username;
				builder.Password = Password;
			}
			return builder.ConnectionString;
		}
	}

	/// <summary>
	/// What a version folder does to the database: from the first version not yet applied to the
	/// release.
	/// </summary>
	public class VersionMapping
	{
		public Version FromVersion { get; set; }
		public Version ToVersion { get; set; }
		public VersionDirectory VersionDir { get; set; }

		public VersionDifferenceDirection DifferenceDirection
		{
			get { return FromVersion <= ToVersion ? VersionDifferenceDirection.Up : VersionDifferenceDirection.None; }
		}

		public string GetDirectionAsString()
		{
			return "Uppdatering från " + FromVersion + " till " + ToVersion;
		}
	}

	/// <summary>
	/// Checks the database before an update.
	/// </summary>
	public class Validator : Reportable
	{
		private readonly Main m_Main;

		public Validator(Main main)
		{
			m_Main = main;
			Name = "Förkrav";
		}

		public void CheckPreRequisites(SqlConnection connection, SqlTransaction transaction)
		{
			if (!m_Main.Settings.CheckLastBackupDate)
				return;
			using (SqlCommand command = new SqlCommand("SELECT MAX(backup_finish_date) FROM msdb.dbo.backupset WHERE database_name = @database AND type = 'D'", connection, transaction))
			{
				command.Parameters.AddWithValue("@database", m_Main.Settings.Database);
				object date = command.ExecuteScalar();
				if (date == null || date is DBNull)
					OnWarn("Databasen " + m_Main.Settings.Database + " saknar fullständig säkerhetskopia.");
				else
					OnInfo("Senaste fullständiga säkerhetskopia: " + date);
			}
		}
	}

	/// <summary>
	/// Writes the report of an update and the snapshot of the database.
	/// </summary>
	public class Report
	{
		private readonly Main m_Main;

		public Report(Main main)
		{
			m_Main = main;
		}

		public void GenerateReport(string file)
		{
			ScriptEngineSettings settings = m_Main.Settings;
			StringBuilder html = new StringBuilder("<html><body><h1>Uppdateringsrapport</h1><table>");
			html.Append("<tr><td>Server</td><td>" + WebUtility.HtmlEncode(settings.Server) + "</td></tr>");
			html.Append("<tr><td>Databas</td><td>" + WebUtility.HtmlEncode(settings.Database) + "</td></tr>");
			html.Append("<tr><td>Datum</td><td>" + DateTime.Now + "</td></tr>");
			html.Append("<tr><td>Version</td><td>" + m_Main.DatabaseVersion + "</td></tr></table><table>");
			foreach (UpdateItem item in m_Main.PlanItems())
				html.Append("<tr><td>" + WebUtility.HtmlEncode(item.File.Name) + "</td><td>" + item.Status + "</td><td>" + WebUtility.HtmlEncode(item.LastMessage) + "</td></tr>");
			html.Append("</table></body></html>");
			File.WriteAllText(file, html.ToString());
		}

		/// <summary>
		/// Needs the sa password from the elevation provider, then writes the database's version rows
		/// and journal.
		/// </summary>
		public void SaveSnapshotFile(string file)
		{
			if (m_Main.ElevationProvider == null)
				throw new InvalidOperationException("Förhöjda rättigheter krävs.");
			PasswordResponse response = m_Main.ElevationProvider();
			if (response == null || string.IsNullOrEmpty(response.Password))
				throw new InvalidOperationException("Inget lösenord angavs.");
			Plugin.Database.Database db = m_Main.OpenDatabase();
			File.WriteAllLines(file, db.Versions.Select(v => "Version " + v).Concat(db.Journal));
		}
	}

	/// <summary>
	/// The script engine.
	/// </summary>
	public class Main : Reportable
	{
		private readonly List<Version> m_Releases = new List<Version>();

		public Main(PluginHost host)
		{
			Host = host;
			Name = "Skriptmotor";
			Settings = new ScriptEngineSettings();
			ScriptBase = new ScriptBase();
			Syncmanager = new SyncManager();
			Validator = new Validator(this);
			Report = new Report(this);
		}

		public PluginHost Host { get; private set; }
		public ScriptEngineSettings Settings { get; private set; }
		public ScriptBase ScriptBase { get; private set; }
		public SyncManager Syncmanager { get; private set; }
		public Validator Validator { get; private set; }
		public Report Report { get; private set; }
		public PasswordProviderDelegate ElevationProvider { get; set; }
		public bool IsRunning { get; set; }
		public bool CancelExecution { get; set; }
		public List<VersionMapping> VersionMappings { get; } = new List<VersionMapping>();

		/// <summary>
		/// Messages of the SQL Server; the in-memory database sends none.
		/// </summary>
		public event SqlInfoMessageEventHandler SqlServerInfoMessage;

		/// <summary>
		/// version.xml in the located script base, else empty.
		/// </summary>
		public static string TryLocateVersionXML()
		{
			string dir = ScriptBase.TryLocateScriptBaseDir();
			string file = dir.Length > 0 ? Path.Combine(dir, "version.xml") : string.Empty;
			return File.Exists(file) ? file : string.Empty;
		}

		internal Plugin.Database.Database OpenDatabase()
		{
			return Plugin.Database.Databases.Open(Settings.Server, Settings.Database);
		}

		internal Version DatabaseVersion
		{
			get
			{
				Plugin.Database.Database db = OpenDatabase();
				return db.Versions.Count > 0 ? db.Versions[0] : new Version(0, 0, 0);
			}
		}

		/// <summary>
		/// The release of that major.minor in the version file; major.minor alone when there is none.
		/// </summary>
		public Version GetReleaseVersion(int major, int minor)
		{
			Version release = m_Releases.FirstOrDefault(v => v.Major == major && v.Minor == minor);
			return release ?? new Version(major, minor);
		}

		/// <summary>
		/// Reads the version file and the database's version, and maps each version folder.
		/// </summary>
		public void CompareVersions()
		{
			XElement versions = XDocument.Load(Settings.VersionFilePath).Root;
			m_Releases.Clear();
			m_Releases.AddRange(versions.Elements("Release").Select(e => new Version((string)e.Attribute("Version"))));
			Syncmanager.SyncPoints.Clear();
			Syncmanager.SyncPoints.AddRange(versions.Elements("SyncPoint").Select(e => new SyncPoint { Version = new Version((string)e.Attribute("Version")) }));

			Version current = DatabaseVersion;
			VersionMappings.Clear();
			foreach (VersionDirectory dir in ScriptBase.VersionDirectories)
			{
				Version folder = new Version(dir.Name);
				VersionMappings.Add(new VersionMapping
				{
					FromVersion = folder > new Version(current.Major, current.Minor) ? new Version(folder.Major, folder.Minor, 0) : new Version(current.Major, current.Minor, current.Build + 1),
					ToVersion = GetReleaseVersion(folder.Major, folder.Minor),
					VersionDir = dir
				});
			}
			OnInfo("Databasen har version " + current);
		}

		private bool InRange(ISqlExecutable item, VersionMapping mapping)
		{
			return item.Version >= mapping.FromVersion && item.Version <= mapping.ToVersion;
		}

		/// <summary>
		/// The folders of the plan with the items that are run from each, in order.
		/// </summary>
		private IEnumerable<KeyValuePair<VersionDirectory, List<UpdateItem>>> Plan()
		{
			List<VersionDirectory> dirs = new List<VersionDirectory>();
			if (ScriptBase.HasPre) dirs.Add(ScriptBase.Pre);
			foreach (VersionMapping mapping in VersionMappings.Where(m => m.DifferenceDirection == VersionDifferenceDirection.Up))
				dirs.Add(mapping.VersionDir);
			if (ScriptBase.HasPost) dirs.Add(ScriptBase.Post);
			foreach (VersionDirectory dir in dirs)
			{
				VersionMapping mapping = VersionMappings.FirstOrDefault(m => m.VersionDir == dir);
				List<UpdateItem> items = dir.UpdateItems.Cast<UpdateItem>().Where(i => mapping == null || InRange(i, mapping)).ToList();
				items.Sort();
				yield return new KeyValuePair<VersionDirectory, List<UpdateItem>>(dir, items);
			}
		}

		internal IEnumerable<UpdateItem> PlanItems()
		{
			return Plan().SelectMany(p => p.Value);
		}

		/// <summary>
		/// Runs the plan: Pre, the versions in range, the sync points, Post. True when all ran.
		/// </summary>
		public bool Execute()
		{
			IsRunning = true;
			try
			{
				List<KeyValuePair<VersionDirectory, List<UpdateItem>>> plan = Plan().ToList();
				foreach (KeyValuePair<VersionDirectory, List<UpdateItem>> part in plan.Where(p => p.Key.DirType != VersionDirectoryType.Post))
				{
					if (!Run(part.Key, part.Value))
						return false;
				}
				if (!Synchronise())
					return false;
				return plan.Where(p => p.Key.DirType == VersionDirectoryType.Post).All(p => Run(p.Key, p.Value));
			}
			finally
			{
				IsRunning = false;
			}
		}

		private bool Synchronise()
		{
			foreach (SyncPoint sync in Syncmanager.SyncPoints)
			{
				if (CancelExecution)
					return false;
				Syncmanager.Status = TaskStatus.TaskRunning;
				Syncmanager.OnItemStarted("Synkroniserar med version " + sync.Version);
				Record("SYNC " + sync.Version);
				Syncmanager.Status = TaskStatus.TaskDone;
				Syncmanager.OnItemFinished("Synkroniserad med version " + sync.Version);
			}
			return true;
		}

		private void Record(string text)
		{
			if (!Settings.Simulate)
				OpenDatabase().Journal.Add(text);
		}

		private bool Run(VersionDirectory dir, List<UpdateItem> items)
		{
			dir.Status = TaskStatus.TaskRunning;
			dir.OnItemStarted("Kör " + dir.Name);
			for (int i = 0; i < items.Count; i++)
			{
				if (CancelExecution || !Run(items[i]))
				{
					dir.Status = TaskStatus.TaskError;
					dir.OnError("Fel vid körning av " + dir.Name, null);
					return false;
				}
				if (dir.DirType == VersionDirectoryType.Version && !Settings.Simulate)
					OpenDatabase().Versions.Insert(0, items[i].Version);
				dir.Progress = (i + 1.0) / items.Count;
				dir.OnProgressUpdate(items[i].File.Name);
			}
			dir.Status = TaskStatus.TaskDone;
			dir.OnItemFinished(dir.Name + " klar");
			return true;
		}

		private bool Run(UpdateItem item)
		{
			item.Status = TaskStatus.TaskRunning;
			item.OnItemStarted("Kör " + item.File.Name);
			item.OnInfo("Kör " + item.File.Name);
			UpdateScript script = item as UpdateScript;
			if (script == null)
				Record(item.File.Name);
			foreach (SqlStatement statement in script != null ? script.Statements : new List<SqlStatement>())
			{
				statement.Status = TaskStatus.TaskRunning;
				statement.OnItemStarted(statement.ToString());
				// On SQL Server, a RAISERROR of severity 10 or lower only sends a message and the
				// batch goes on, but this stub fails the script on every statement that begins
				// with RAISERROR and ignores one that comes later in a statement.
				if (statement.PreparedText.StartsWith("RAISERROR", StringComparison.OrdinalIgnoreCase))
				{
					statement.Status = item.Status = TaskStatus.TaskError;
					statement.OnError(statement.PreparedText, null);
					item.OnError("Fel i " + item.File.Name + ": " + statement.PreparedText, null);
					return false;
				}
				Record(statement.PreparedText);
				statement.Status = TaskStatus.TaskDone;
				statement.OnItemFinished(statement.ToString());
			}
			if (script != null && script.ScriptType != UpdateScriptType.New)
			{
				item.Status = TaskStatus.TaskOk;
				item.OnWarn(item.File.Name + " är inte av ny typ.");
			}
			else
				item.Status = TaskStatus.TaskDone;
			item.OnItemFinished(item.File.Name + " klar");
			return true;
		}
	}
}
