// Stand-in for the script engine's script base (Plugin.ScriptEngine): reads a script-base folder
// (Pre, Post and one folder per major.minor holding *.sql, *.dll and *.xml items) as README.md
// describes. The real engine can't be had here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ScriptEngineInterface;
using Plugin.ScriptEngine.Interfaces;

namespace Plugin.ScriptEngine.Interfaces
{
	public interface IUpdateItem
	{
		FileInfo File { get; }
	}

	public interface ISqlExecutable
	{
		/// <summary>The leading major.minor.build of the file name, 0.0.0 when there is none.</summary>
		Version Version { get; }
		string Name { get; }
	}
}

namespace Plugin.ScriptEngine
{
	public enum VersionDirectoryType { Pre, Version, Post }

	public enum UpdateScriptType { Unknown, New, Old }

	/// <summary>
	/// An item of a script-base folder; items sort by version, then file name.
	/// </summary>
	public abstract class UpdateItem : Reportable, IUpdateItem, ISqlExecutable, IComparable
	{
		private static readonly Regex VersionPrefix = new Regex(@"^(\d+)\.(\d+)\.(\d+)");

		protected UpdateItem(FileInfo file)
		{
			File = file;
			Name = Path.GetFileNameWithoutExtension(file.Name);
			Match match = VersionPrefix.Match(file.Name);
			Version = match.Success ? new Version(match.Groups[1].Value + "." + match.Groups[2].Value + "." + match.Groups[3].Value) : new Version(0, 0, 0);
		}

		public FileInfo File { get; private set; }
		public Version Version { get; private set; }

		public int CompareTo(object obj)
		{
			UpdateItem other = (UpdateItem)obj;
			int result = Version.CompareTo(other.Version);
			return result != 0 ? result : string.Compare(File.Name, other.File.Name, StringComparison.OrdinalIgnoreCase);
		}
	}

	public class UpdateDll : UpdateItem
	{
		public UpdateDll(FileInfo file) : base(file) { }
	}

	public class UpdateDatadefinition : UpdateItem
	{
		public UpdateDatadefinition(FileInfo file) : base(file) { }

		public string FileName
		{
			get { return File.Name; }
		}
	}

	/// <summary>
	/// One statement of a script: the lines between two GO lines.
	/// </summary>
	public class SqlStatement : Reportable
	{
		public SqlStatement(UpdateScript parent, int startLine, int endLine, string text)
		{
			ParentScript = parent;
			StartLine = startLine;
			EndLine = endLine;
			OriginalText = text;
			Name = ToString();
		}

		public UpdateScript ParentScript { get; private set; }
		/// <summary>1-based lines in the file.</summary>
		public int StartLine { get; private set; }
		public int EndLine { get; private set; }
		public string OriginalText { get; private set; }

		/// <summary>The text as it is sent.</summary>
		public string PreparedText
		{
			get { return OriginalText.Trim(); }
		}

		public override string ToString()
		{
			return PreparedText.Split('\n')[0].Trim();
		}
	}

	public class UpdateScript : UpdateItem
	{
		public UpdateScript(FileInfo file) : base(file)
		{
			string[] lines = System.IO.File.ReadAllLines(file.FullName);
			string first = lines.Length > 0 ? lines[0].Trim() : string.Empty;
			ScriptType = first.Equals("-- Type: New", StringComparison.OrdinalIgnoreCase) ? UpdateScriptType.New :
				first.Equals("-- Type: Old", StringComparison.OrdinalIgnoreCase) ? UpdateScriptType.Old : UpdateScriptType.Unknown;
			for (int i = 0; i < lines.Length && lines[i].TrimStart().StartsWith("--"); i++)
				IsCorrection |= lines[i].Trim().Equals("-- Correction", StringComparison.OrdinalIgnoreCase);

			int start = 0;
			for (int i = 0; i <= lines.Length; i++)
			{
				if (i < lines.Length && !lines[i].Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
					continue;
				string text = string.Join(Environment.NewLine, lines, start, i - start);
				if (text.Trim().Length > 0)
					Statements.Add(new SqlStatement(this, start + 1, i, text));
				start = i + 1;
			}
		}

		public List<SqlStatement> Statements { get; } = new List<SqlStatement>();
		public UpdateScriptType ScriptType { get; private set; }
		public bool IsCorrection { get; private set; }
	}

	/// <summary>
	/// A folder of the script base: Pre, Post or one major.minor.
	/// </summary>
	public class VersionDirectory : Reportable
	{
		public VersionDirectory(DirectoryInfo dir, VersionDirectoryType type)
		{
			Name = dir.Name;
			DirType = type;
			foreach (FileInfo file in dir.GetFiles())
			{
				switch (file.Extension.ToLowerInvariant())
				{
					case ".sql": UpdateItems.Add(new UpdateScript(file)); break;
					case ".dll": UpdateItems.Add(new UpdateDll(file)); break;
					case ".xml": UpdateItems.Add(new UpdateDatadefinition(file)); break;
				}
			}
		}

		public VersionDirectoryType DirType { get; private set; }
		public List<IUpdateItem> UpdateItems { get; } = new List<IUpdateItem>();
	}

	public class ScriptBase : Reportable
	{
		private static readonly Regex MajorMinor = new Regex(@"^\d+\.\d+$");

		public ScriptBase()
		{
			Name = "Skriptbas";
		}

		public bool IsInitialized { get; private set; }
		public VersionDirectory Pre { get; private set; }
		public VersionDirectory Post { get; private set; }
		public List<VersionDirectory> VersionDirectories { get; private set; } = new List<VersionDirectory>();

		public bool HasPre
		{
			get { return Pre != null; }
		}

		public bool HasPost
		{
			get { return Post != null; }
		}

		/// <summary>
		/// The folder exists and holds Pre, Post or a major.minor folder.
		/// </summary>
		public static bool ValidateScriptBase(string path)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
				return false;
			foreach (DirectoryInfo dir in new DirectoryInfo(path).GetDirectories())
			{
				if (dir.Name == "Pre" || dir.Name == "Post" || MajorMinor.IsMatch(dir.Name))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Script_MSSQL in the current folder when it is valid, else empty.
		/// </summary>
		public static string TryLocateScriptBaseDir()
		{
			string path = Path.Combine(Directory.GetCurrentDirectory(), "Script_MSSQL");
			return ValidateScriptBase(path) ? path : string.Empty;
		}

		private void Report(TaskStatus status, double progress, string message)
		{
			Status = status;
			Progress = progress;
			OnProgressUpdate(message);
		}

		/// <summary>
		/// Reads the script base anew; throws when the folder is not a script base.
		/// </summary>
		public void InitScriptBase(string path)
		{
			IsInitialized = false;
			Pre = Post = null;
			VersionDirectories = new List<VersionDirectory>();
			Report(TaskStatus.Starting, 0, "Läser skriptbasen " + path);
			if (!ValidateScriptBase(path))
			{
				Report(TaskStatus.Failed, 0, "Skriptbasen saknas: " + path);
				throw new DirectoryNotFoundException("Skriptbasen saknas: " + path);
			}
			DirectoryInfo[] dirs = new DirectoryInfo(path).GetDirectories();
			for (int i = 0; i < dirs.Length; i++)
			{
				if (dirs[i].Name == "Pre")
					Pre = new VersionDirectory(dirs[i], VersionDirectoryType.Pre);
				else if (dirs[i].Name == "Post")
					Post = new VersionDirectory(dirs[i], VersionDirectoryType.Post);
				else if (MajorMinor.IsMatch(dirs[i].Name))
					VersionDirectories.Add(new VersionDirectory(dirs[i], VersionDirectoryType.Version));
				Report(TaskStatus.Running, (i + 1.0) / dirs.Length, "Läser " + dirs[i].Name);
			}
			VersionDirectories.Sort((a, b) => new Version(a.Name).CompareTo(new Version(b.Name)));
			IsInitialized = true;
			Report(TaskStatus.Completed, 1, "Skriptbasen är inläst.");
		}
	}
}
