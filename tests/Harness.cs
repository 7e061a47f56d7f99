/*
 * Sets up a plug-in test by writing a script base of SQL files and a version.xml under a fresh
 * temp folder, making that folder the current directory, registering the plug-ins with a
 * PluginHost, opening a database whose name is made unique per harness, and selecting its
 * connection. Tests then call Open, ToPlan or Run to show the wizard and press its buttons by
 * name, and Until pumps the message loop while they wait. Answer queues replies to modal dialogs
 * before the call that opens them. Dispose closes every form and deletes the folder; the current
 * directory is process-wide, which is why tests do not run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PluginInterface;
using Plugin.UI.ScriptEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.UI.ScriptEngine.Tests
{
	/// <summary>
	/// Joins the plug-in as the example host does, on a script base made in a temp folder, and
	/// drives the wizard as a user would.
	/// </summary>
	public sealed class Harness : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), "setest-" + Guid.NewGuid().ToString("N"));
		public readonly PluginHost Host = new PluginHost();
		public readonly Plugin.ScriptEngine.Main Engine;
		public readonly Plugin.Alias.Alias Alias;
		public readonly Plugin.Database.Database Db;
		public readonly Plugin.Alias.Connection Connection;
		public ScriptEngineWizard Wizard;

		public Harness(params string[] extraFiles)
		{
			Write("Pre/Kontroll.sql", "-- Type: New\nSELECT 1\nGO\n");
			Write("5.2/5.2.1 Gammal.sql", "-- Type: New\nSELECT 0\n");
			Write("5.2/5.2.2 Ny kolumn.sql", "-- Type: New\n-- Correction\nALTER TABLE A ADD y int\nGO\nUPDATE A SET y = 2\nGO\n");
			Write("5.2/5.2.3 Index.sql", "-- Type: Old\nCREATE INDEX ix ON A (x)\n");
			Write("5.2/5.2.8 Framtid.sql", "-- Type: New\nSELECT 8\n");
			Write("5.3/5.3.0 Nästa.sql", "-- Type: New\nSELECT 3\n");
			Write("Post/Omkompilera.sql", "-- Type: New\nEXEC sp_recompile\n");
			Write("version.xml", "<Versions><Release Version=\"5.2.7\"/><SyncPoint Version=\"5.2.7\"/></Versions>");
			// extraFiles are read as path and text pairs, written after the defaults so that a
			// pair can overwrite a default script; an odd last entry is skipped, so ("a.sql",
			// "SELECT 1", "b.sql") writes only a.sql.
			for (int i = 0; i + 1 < extraFiles.Length; i += 2)
				Write(extraFiles[i], extraFiles[i + 1]);
			Directory.SetCurrentDirectory(Root);
			// Mono's file dialog opens on the desktop folder when the folder it remembers is gone.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));

			Engine = Host.Register(new Plugin.ScriptEngine.Main(Host));
			Host.Register(new Plugin.CydemexInfo.CydemexInfo(Host));
			Host.Register(new Plugin.UI.QueryAnalyser.Main());
			Alias = Host.Register(new Plugin.Alias.Alias(Host));
			Connection = new Plugin.Alias.Connection { Server = "localhost", Database = "Kund" + Guid.NewGuid().ToString("N") };
			Connection.Authentication.User = "agda";
			Connection.Authentication.Password = "lösen";
			Db = Plugin.Database.Databases.Open(Connection.Server, Connection.Database);
			Db.Versions.Add(new Version(5, 2, 1));
			Alias.Select(Connection);
		}

		public string ScriptBase
		{
			get { return Path.Combine(Root, "Script_MSSQL"); }
		}

		public void Write(string file, string text)
		{
			string path = Path.Combine(ScriptBase, file);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
		}

		public ScriptEngineWizard Open()
		{
			Wizard = new ScriptEngineUI(Host).ShowWizard();
			// Open returns only once the first page shows, or fails after the Until timeout.
			Until(() => Get<Control>("pageIntro").Visible);
			return Wizard;
		}

		public T Get<T>(string name) where T : Control
		{
			// Single throws unless exactly one control in the wizard's whole tree has the name, so
			// the names looked up must be unique.
			return (T)Wizard.Controls.Find(name, true).Single();
		}

		public void Click(string name)
		{
			Get<Button>(name).PerformClick();
		}

		/// <summary>Opens the wizard and goes to step 2 once its plan is built.</summary>
		public void ToPlan()
		{
			Open();
			Click("buttonNext");
			Until(() => Get<Button>("buttonStart").Enabled);
		}

		/// <summary>Runs the update from step 2 and waits for its end.</summary>
		public void Run(Action start = null)
		{
			ToPlan();
			(start ?? (() => Click("buttonStart")))();
			Label message = Get<Label>("labelSqlServerMessage");
			// The run counts as ended once the message label has left the Info colour and Back is
			// enabled again; start lets a test begin the run some other way than with the Start
			// button.
			Until(() => message.BackColor != System.Drawing.SystemColors.Info && Get<Button>("buttonBack").Enabled);
		}

		/// <summary>
		/// Application.DoEvents lets UI-thread work, such as BeginInvoke calls and timer ticks, run
		/// while the test thread waits; a condition that is still false after milliseconds (15 s by
		/// default) fails the test.
		/// </summary>
		public static void Until(Func<bool> condition, int milliseconds = 15000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(watch.ElapsedMilliseconds < milliseconds, "timed out");
				Application.DoEvents();
				Thread.Sleep(5);
			}
		}

		public static IEnumerable<Control> All(Control parent)
		{
			// Yields each control before its children, depth first.
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}

		/// <summary>Answers the modal dialogs that open, one step each, from a timer.</summary>
		public static void Answer(params Func<Form, bool>[] steps)
		{
			// Returns at once; the timer ticks every 100 ms on the UI thread, which keeps running
			// under a dialog's modal loop. Each tick hands the topmost visible modal form to the
			// current step, and the next step is used only after that step returns true. Once all
			// steps are done the timer is disposed, so Answer() with no steps disposes it on its
			// first tick.
			int step = 0;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += delegate
			{
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
				if (step < steps.Length && top != null && steps[step](top))
					step++;
				if (step == steps.Length)
					timer.Dispose();
			};
			timer.Start();
		}

		public static Func<Form, bool> Press(string text)
		{
			return form =>
			{
				Button button = All(form).OfType<Button>().FirstOrDefault(b => b.Text == text);
				button?.PerformClick();
				return button != null;
			};
		}

		public static Func<Form, bool> SaveAs(string path)
		{
			return form =>
			{
				// The first combo box whose text holds a dot is taken as the file name box;
				// returning false makes the timer try again on the next tick.
				ComboBox name = All(form).OfType<ComboBox>().FirstOrDefault(c => c.Text.Contains("."));
				if (name == null)
					return false;
				name.Text = path;
				((Button)form.AcceptButton).PerformClick();
				return true;
			};
		}

		public static Func<Form, bool> Password(string password)
		{
			return form =>
			{
				// Other dialogs are passed over, and Single needs the login form to hold exactly
				// one text box.
				if (!(form is ElevationLoginForm))
					return false;
				All(form).OfType<TextBox>().Single().Text = password;
				return Press("OK")(form);
			};
		}

		public void Dispose()
		{
			if (Wizard != null && !Wizard.IsDisposed)
			{
				Engine.IsRunning = false;
				Wizard.Close();
			}
			// ToList copies the list first, because disposing a form removes it from OpenForms
			// while the loop runs.
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				form.Dispose();
			// Leaves Root before deleting it, so that it is not the current directory when it is
			// removed.
			Directory.SetCurrentDirectory(Path.GetTempPath());
			Directory.Delete(Root, true);
		}
	}
}
