// Stand-in for the customer's SQL Server database, which can't be had here: in memory, one
// database per server and database name, with its version rows and a journal of what was run.
using System;
using System.Collections.Generic;

namespace Plugin.Database
{
	public class Database
	{
		/// <summary>The version rows; the first is the database's version.</summary>
		public List<Version> Versions { get; } = new List<Version>();
		/// <summary>What was run on the database, in order.</summary>
		public List<string> Journal { get; } = new List<string>();
	}

	public static class Databases
	{
		private static readonly Dictionary<string, Database> m_Databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The database of that server and name; an empty one the first time.
		/// </summary>
		public static Database Open(string server, string database)
		{
			lock (m_Databases)
			{
				string key = server + "\\" + database;
				Database db;
				if (!m_Databases.TryGetValue(key, out db))
					m_Databases[key] = db = new Database();
				return db;
			}
		}
	}
}
