// Stand-ins for the host program's other plug-ins (Alias, CydemexInfo, the query analyser), its
// sign-in (Security), the mail client (MapiMailMessage) and a SQL tool's event type. None of them
// can be had here; each does the little that this plug-in asks of it.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using PluginInterface;

namespace Plugin.Alias
{
	/// <summary>
	/// Login of a connection.
	/// </summary>
	public class Authentication
	{
		public string User { get; set; }
		public string Password { get; set; }
	}

	/// <summary>
	/// A connection to a customer database.
	/// </summary>
	public class Connection
	{
		public string Server { get; set; }
		public string Database { get; set; }
		public Authentication Authentication { get; set; } = new Authentication();
	}

	/// <summary>
	/// Raised through the host when another connection (or none) is chosen.
	/// </summary>
	public class SelectedConnectionChangedEvent : PluginEventArgs
	{
		public SelectedConnectionChangedEvent(Connection newSelection)
		{
			NewSelection = newSelection;
		}

		public Connection NewSelection { get; private set; }
	}

	/// <summary>
	/// The connection chooser.
	/// </summary>
	public class Alias
	{
		private readonly PluginHost m_Host;

		public Alias(PluginHost host)
		{
			m_Host = host;
		}

		public Connection SelectedConnection { get; private set; }

		public bool HasSelection
		{
			get { return SelectedConnection != null; }
		}

		/// <summary>
		/// Chooses a connection (null for none) and tells every plug-in through the host.
		/// </summary>
		public void Select(Connection connection)
		{
			SelectedConnection = connection;
			m_Host.RaisePluginEvent(this, new SelectedConnectionChangedEvent(connection));
		}
	}
}

namespace Plugin.CydemexInfo
{
	/// <summary>
	/// Reads the version rows of the chosen connection's database.
	/// </summary>
	public class CydemexInfo
	{
		private readonly PluginHost m_Host;

		public CydemexInfo(PluginHost host)
		{
			m_Host = host;
		}

		/// <summary>
		/// The database's version rows, the first being its version.
		/// </summary>
		public List<Version> CydemexDBVersion { get; private set; }

		private List<Version> ReadVersionRows()
		{
			Plugin.Alias.Connection connection = ((Plugin.Alias.Alias)m_Host.GetInstance(typeof(Plugin.Alias.Alias))).SelectedConnection;
			return new List<Version>(Plugin.Database.Databases.Open(connection.Server, connection.Database).Versions);
		}

		public void ReadCydemexDBVersion()
		{
			CydemexDBVersion = ReadVersionRows();
		}

		/// <summary>
		/// Fills the table with one row per version row.
		/// </summary>
		public void GetVersionInformation(ref DataTable table)
		{
			table.Columns.Add("Version", typeof(string));
			foreach (Version version in ReadVersionRows())
				table.Rows.Add(version.ToString());
		}
	}

	/// <summary>
	/// The mail client: the message that it would open is written to a text file in an outbox folder
	/// under the temp folder.
	/// </summary>
	public class MapiMailMessage
	{
		private readonly string m_Subject;
		private readonly string m_Body;

		public MapiMailMessage(string subject, string body)
		{
			m_Subject = subject;
			m_Body = body;
		}

		public List<string> Recipients { get; } = new List<string>();
		public List<string> Files { get; } = new List<string>();

		public static string OutboxPath
		{
			get { return Path.Combine(Path.GetTempPath(), "MapiOutbox"); }
		}

		public void ShowDialog()
		{
			Directory.CreateDirectory(OutboxPath);
			string file = Path.Combine(OutboxPath, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".txt");
			File.WriteAllText(file, "Till: " + string.Join("; ", Recipients) + Environment.NewLine +
				"Ämne: " + m_Subject + Environment.NewLine + Environment.NewLine + m_Body + Environment.NewLine +
				"Bilagor: " + string.Join("; ", Files) + Environment.NewLine);
			log4net.LogManager.GetLogger(typeof(MapiMailMessage)).Info("E-postmeddelandet lades i [" + file + "]");
		}
	}
}

namespace Plugin.UI.QueryAnalyser
{
	/// <summary>
	/// The query analyser: a plain window with the file's text.
	/// </summary>
	public class Main
	{
		public void OpenFile(string path)
		{
			OpenFile(path, 0, 0);
		}

		/// <summary>
		/// Opens the file with the lines from fromLine (0-based) up to toLine selected.
		/// </summary>
		public void OpenFile(string path, int fromLine, int toLine)
		{
			string[] lines = File.ReadAllLines(path);
			TextBox text = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, HideSelection = false, Name = "textQuery" };
			text.Text = string.Join(Environment.NewLine, lines);
			int start = 0, end = 0;
			for (int i = 0; i < Math.Min(toLine, lines.Length); i++)
			{
				if (i == fromLine) start = end;
				end += lines[i].Length + Environment.NewLine.Length;
			}
			Form form = new Form { Text = "Frågeanalys - " + Path.GetFileName(path), Size = new System.Drawing.Size(600, 400) };
			form.Controls.Add(text);
			form.Show();
			text.Select(start, Math.Max(Math.Min(end, text.TextLength) - start, 0));
		}
	}
}

namespace Cydemex.CydemexPS.Security
{
	/// <summary>
	/// Sign-in is not rebuilt: nobody is authorized as internal.
	/// </summary>
	public class Security
	{
		public static Security Instance { get; } = new Security();

		public bool AuthorizedInternal
		{
			get { return false; }
		}
	}
}

namespace RedGate.SQL.Shared
{
	/// <summary>
	/// Event arguments that a delegate declaration names.
	/// </summary>
	public class StatusEventArgs : EventArgs
	{
	}
}
