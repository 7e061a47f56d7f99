/*
 * Drives the three-step database update wizard through the Harness, as a user would. Tests open
 * it, read the connection and settings, inspect the execution plan tree, run, simulate or fail the
 * update, and produce the report, snapshot and mail on the last page. Each test makes its own
 * Harness, whose database object h.Db exposes a Versions list (newest first) and a Journal of
 * executed statements. The harness also provides Open, ToPlan and Run to reach each step and Click
 * to press buttons. Answer is called before a click to queue replies to the dialogs it raises, and
 * Until waits for background work.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Gui.Wizard;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using static Plugin.UI.ScriptEngine.Tests.Harness;

namespace Plugin.UI.ScriptEngine.Tests
{
	/// <summary>
	/// The jobs of the wizard "Databasuppdatering", each started as a user starts it.
	/// </summary>
	public class WizardTests
	{
		/// <summary>
		/// Each tree row carries in its Tag the TaskTreeNode it displays, so a row with any other
		/// tag fails the cast.
		/// </summary>
		private static TaskTreeNode Model(TreeNodeAdv row)
		{
			return (TaskTreeNode)row.Tag;
		}

		/// <summary>
		/// Walks down from the root one level per path element, matching children by their model's
		/// Text. Single throws when a level has no match or several, so a renamed or duplicated row
		/// fails the test at once. Example: Row(tree, "Uppdateringar", "5.2") returns the 5.2 group
		/// under the updates section.
		/// </summary>
		private static TreeNodeAdv Row(TreeViewAdv tree, params string[] path)
		{
			TreeNodeAdv row = tree.Root;
			foreach (string text in path)
				row = row.Children.Single(r => Model(r).Text == text);
			return row;
		}

		[Fact]
		public void PluginOpensTheWizardOnItsFirstPage()
		{
			using (Harness h = new Harness())
			{
				h.Open();
				Assert.Equal("Databasuppdatering", h.Wizard.Text);
				Assert.Equal("Databasuppdatering steg 1/3: Inställningar", h.Get<CydemexWizardPage>("pageIntro").Title);
				Assert.False(h.Get<Control>("pageShowPlan").Visible);
			}
		}

		[Fact]
		public void ChosenConnectionIsShownAndCopiedIntoTheSettings()
		{
			using (Harness h = new Harness())
			{
				h.Open();
				Assert.Equal(h.Connection.Database + " på localhost", h.Get<Label>("labelAlias").Text);
				Assert.Equal("5.2.1", h.Get<Label>("labelDbVersion").Text);
				Assert.Equal(h.Connection.Database, h.Engine.Settings.Database);
				Assert.Equal("localhost", h.Engine.Settings.Server);
				Assert.Equal("agda", h.Engine.Settings.Username);
				Assert.Equal("lösen", h.Engine.Settings.Password);
				Assert.True(h.Engine.Settings.CheckLastBackupDate);
				Assert.True(h.Get<Button>("buttonNext").Enabled);
				Assert.True(h.Get<LinkLabel>("labelVersionDetails").Enabled);

				// Clearing the selected alias leaves no connection, so both the details link and
				// Next must become disabled.
				h.Alias.Select(null);
				Assert.False(h.Get<LinkLabel>("labelVersionDetails").Enabled);
				Assert.False(h.Get<Button>("buttonNext").Enabled);
			}
		}

		[Fact]
		public void SettingsAreFoundAndNextStaysWhileTheyDoNotValidate()
		{
			using (Harness h = new Harness())
			{
				h.Open();
				Assert.Equal(h.ScriptBase, h.Engine.Settings.ScriptBasePath);
				Assert.Equal(Path.Combine(h.ScriptBase, "version.xml"), h.Engine.Settings.VersionFilePath);

				// Next validates the settings: a missing script base and then an empty server each
				// keep the wizard on the intro page. Only when both are valid does it reach the
				// plan page.
				h.Engine.Settings.ScriptBasePath = Path.Combine(h.Root, "saknas");
				h.Click("buttonNext");
				Assert.True(h.Get<Control>("pageIntro").Visible);

				h.Engine.Settings.ScriptBasePath = h.ScriptBase;
				h.Engine.Settings.Server = "";
				h.Click("buttonNext");
				Assert.True(h.Get<Control>("pageIntro").Visible);

				h.Engine.Settings.Server = "localhost";
				h.Click("buttonNext");
				Assert.True(h.Get<Control>("pageShowPlan").Visible);
			}
		}

		[Fact]
		public void DetailsLinkShowsAndHidesTheVersionRows()
		{
			using (Harness h = new Harness())
			{
				// Puts 5.2.2 in front of the default 5.2.1, so the grid must list two rows, newest
				// first.
				h.Db.Versions.Insert(0, new Version(5, 2, 2));
				h.Open();
				DataGridView grid = h.Get<DataGridView>("dataGridVersionInfo");
				Until(() => grid.DataSource != null);
				LinkLabel link = h.Get<LinkLabel>("labelVersionDetails");
				// OnLinkClicked is not public, so a click is simulated by reflection. The first
				// call shows the grid and the second hides it again.
				MethodInfo click = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic);
				click.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
				Assert.True(grid.Visible);
				Assert.Equal(new[] { "5.2.2", "5.2.1" }, ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => r[0]));
				click.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
				Assert.False(grid.Visible);
			}
		}

		[Fact]
		public void PlanShowsTheSectionsAndOnlyTheItemsInRange()
		{
			using (Harness h = new Harness())
			{
				// The plan must hold four sections in a fixed order. Only scripts above the
				// database's 5.2.1 are listed, 5.2.2 and 5.2.3, under one 5.2 group that runs up
				// to 5.2.7, with 5.2.7 as the only synchronisation point.
				h.ToPlan();
				TreeViewAdv tree = h.Get<TreeViewAdv>("treePlan");
				Assert.Equal(new[] { "Förbehandling", "Uppdateringar", "Synkroniseringspunkter", "Efterbehandling" }, tree.Root.Children.Select(r => Model(r).Text));
				Assert.Equal(new[] { "5.2" }, Row(tree, "Uppdateringar").Children.Select(r => Model(r).Text));
				Assert.Equal("Uppdatering från 5.2.2 till 5.2.7", Model(Row(tree, "Uppdateringar", "5.2")).Information);
				Assert.Equal(new[] { "5.2.2 Ny kolumn.sql", "5.2.3 Index.sql" }, Row(tree, "Uppdateringar", "5.2").Children.Select(r => Model(r).Text));
				TaskTreeNode script = Model(Row(tree, "Uppdateringar", "5.2", "5.2.2 Ny kolumn.sql"));
				Assert.Equal("2 statements.  Skriptet är en rättning.", script.Information);
				Assert.Equal("1 statements. Skriptet är av gammal typ och bör konverteras.", Model(Row(tree, "Uppdateringar", "5.2", "5.2.3 Index.sql")).Information);
				// A script's statements appear as children named "Statement n" in file order, each
				// holding its statement text as Information.
				Assert.Equal("UPDATE A SET y = 2", Model(Row(tree, "Uppdateringar", "5.2", "5.2.2 Ny kolumn.sql", "Statement 2")).Information);
				Assert.Equal(new[] { "5.2.7" }, Row(tree, "Synkroniseringspunkter").Children.Select(r => Model(r).Text));
				Assert.Equal("Ej påbörjad", script.Status);
			}
		}

		[Fact]
		public void PlanThatCannotBeBuiltShowsWhyAndLetsTheUserGoBack()
		{
			// Replaces version.xml with an unclosed root element, so building the plan fails.
			using (Harness h = new Harness("version.xml", "<Versions>"))
			{
				h.Open();
				h.Click("buttonNext");
				// Back being enabled marks the end of the failed build, and Start must stay
				// disabled.
				Until(() => h.Get<Button>("buttonBack").Enabled);
				Assert.StartsWith("Ett fel inträffade vid initiering av exekveringsplans trädet.", h.Get<Label>("labelSqlServerMessage").Text);
				Assert.False(h.Get<Button>("buttonStart").Enabled);

				// After a valid version file is written, going Back and then Next rebuilds the
				// plan, so the earlier failure is not kept.
				h.Write("version.xml", "<Versions><Release Version=\"5.2.7\"/></Versions>");
				h.Click("buttonBack");
				h.Click("buttonNext");
				Until(() => h.Get<Button>("buttonStart").Enabled);
			}
		}

		[Fact]
		public void StatementTooltipShowsItsLineAndPreparedText()
		{
			using (Harness h = new Harness())
			{
				h.ToPlan();
				TreeViewAdv tree = h.Get<TreeViewAdv>("treePlan");
				// The tooltip comes from the node control bound to Information. A statement row
				// gets its line in the file, a separator and the statement text, while a script
				// row gets none.
				var info = tree.NodeControls.Single(c => c.DataPropertyName == "Information");
				string tip = info.ToolTipProvider.GetToolTip(Row(tree, "Uppdateringar", "5.2", "5.2.2 Ny kolumn.sql", "Statement 2"), info);
				Assert.StartsWith("Rad: 5" + Environment.NewLine + "=====", tip);
				Assert.EndsWith(Environment.NewLine + "UPDATE A SET y = 2", tip);
				Assert.Null(info.ToolTipProvider.GetToolTip(Row(tree, "Uppdateringar", "5.2", "5.2.2 Ny kolumn.sql"), info));
			}
		}

		[Fact]
		public void StartRunsTheUpdateToGreen()
		{
			using (Harness h = new Harness())
			{
				// After a full run: a green message, full progress, Ok for the new-type script and
				// a warning for the old-type one, and the database at 5.2.3, the last script's
				// version. The journal must hold the statements in section order.
				h.Run();
				Label message = h.Get<Label>("labelSqlServerMessage");
				Assert.Equal(Color.Green, message.BackColor);
				Assert.Equal("Uppdatering av databasen genomförd utan problem. Ändringar sparade.", message.Text);
				Assert.Equal(100, h.Get<ProgressBar>("progressBar").Value);
				TreeViewAdv tree = h.Get<TreeViewAdv>("treePlan");
				Assert.Equal("Ok", Model(Row(tree, "Uppdateringar", "5.2", "5.2.2 Ny kolumn.sql")).Status);
				Assert.Equal("Varning", Model(Row(tree, "Uppdateringar", "5.2", "5.2.3 Index.sql")).Status);
				Assert.Equal(new Version(5, 2, 3), h.Db.Versions[0]);
				// A journal entry may span several lines, so only its trimmed last line is
				// compared.
				Assert.Equal(new[] { "SELECT 1", "ALTER TABLE A ADD y int", "UPDATE A SET y = 2", "CREATE INDEX ix ON A (x)", "SYNC 5.2.7", "EXEC sp_recompile" },
					h.Db.Journal.Select(s => s.Split('\n').Last().Trim()));
				Assert.True(h.Get<Button>("buttonNext").Enabled);
			}
		}

		[Fact]
		public void SimulatedRunEndsGreenWithTheSimulationTextAndChangesNothing()
		{
			using (Harness h = new Harness())
			{
				h.Engine.Settings.Simulate = true;
				// With Simulate set, the run is started from the tree's context menu. It must end
				// green while writing nothing: only 5.2.1 remains and the journal stays empty.
				h.Run(() => h.Get<TreeViewAdv>("treePlan").ContextMenuStrip.Items["runToolStripMenuItem"].PerformClick());
				Label message = h.Get<Label>("labelSqlServerMessage");
				Assert.Equal(Color.Green, message.BackColor);
				Assert.Equal("Simulering av uppdatering av databasen genomförd utan problem. Inga ändringar sparade till databasen.", message.Text);
				Assert.Equal(new Version(5, 2, 1), h.Db.Versions.Single());
				Assert.Empty(h.Db.Journal);
			}
		}

		[Fact]
		public void RefusedStatementEndsTheRunRed()
		{
			// Replaces the 5.2.3 script with a new-type script whose second statement raises an
			// error at severity 16. The run must end red and mark that script as failed. The
			// version must stay at 5.2.2, from the script that did succeed, and SELECT 4 must be
			// the last journal entry.
			using (Harness h = new Harness("5.2/5.2.3 Index.sql", "-- Type: New\nSELECT 4\nGO\nRAISERROR('nej', 16, 1)\n"))
			{
				h.Run();
				Assert.Equal(Color.Red, h.Get<Label>("labelSqlServerMessage").BackColor);
				Assert.Equal("FEL", h.Get<Label>("labelProgress").Text);
				Assert.Equal("Fel", Model(Row(h.Get<TreeViewAdv>("treePlan"), "Uppdateringar", "5.2", "5.2.3 Index.sql")).Status);
				Assert.Equal(new Version(5, 2, 2), h.Db.Versions[0]);
				Assert.EndsWith("SELECT 4", h.Db.Journal.Last());
				Assert.True(h.Get<Button>("buttonBack").Enabled);
			}
		}
	
		[Fact]
		public void RunThatThrowsEndsRedWithItsMessage()
		{
			using (Harness h = new Harness())
			{
				// A handler on the first pre-processing item throws when that item starts. The run
				// must end red with the exception's message at the end of the status text.
				h.Run(() =>
				{
					((ScriptEngineInterface.Reportable)h.Engine.ScriptBase.Pre.UpdateItems[0]).ItemStarted +=
						delegate { throw new InvalidOperationException("Anslutningen bröts"); };
					h.Click("buttonStart");
				});
				Assert.Equal(Color.Red, h.Get<Label>("labelSqlServerMessage").BackColor);
				Assert.EndsWith("Anslutningen bröts", h.Get<Label>("labelSqlServerMessage").Text);
				Assert.Equal("FEL", h.Get<Label>("labelProgress").Text);
			}
		}

		[Fact]
		public void CancelDuringARunStopsItAndKeepsTheWindowElseCloses()
		{
			using (Harness h = new Harness())
			{
				// Cancel is pressed from inside the first item's start event, marshalled onto the
				// UI thread with Invoke. The run must stop after one journal entry and keep the
				// window open. A second Cancel, outside a run, must close or dispose the wizard.
				h.Run(() =>
				{
					((ScriptEngineInterface.Reportable)h.Engine.ScriptBase.Pre.UpdateItems[0]).ItemStarted +=
						delegate { h.Wizard.Invoke(new MethodInvoker(() => h.Click("buttonCancel"))); };
					h.Click("buttonStart");
				});
				Assert.True(h.Wizard.Visible);
				Assert.Equal(Color.Red, h.Get<Label>("labelSqlServerMessage").BackColor);
				Assert.Single(h.Db.Journal);

				h.Click("buttonCancel");
				Assert.True(h.Wizard.IsDisposed || !h.Wizard.Visible);
			}
		}

		[Fact]
		public void CheckPrerequisitesShowsWhyItFailsWithoutASqlServer()
		{
			using (Harness h = new Harness())
			{
				// The prerequisite check is expected to fail here. It must replace the message
				// label's text with a non-empty reason and leave the wizard open.
				h.ToPlan();
				Label message = h.Get<Label>("labelSqlServerMessage");
				string before = message.Text;
				h.Click("buttonCheckPreRequisities");
				Assert.True(h.Wizard.Visible);
				Assert.NotEqual(before, message.Text);
				Assert.NotEmpty(message.Text);
			}
		}

		[Fact]
		public void DoubleClickOpensAScriptOrAStatementInTheQueryAnalyser()
		{
			using (Harness h = new Harness())
			{
				h.ToPlan();
				TreeViewAdv tree = h.Get<TreeViewAdv>("treePlan");
				// The double-click handler is not public, so it is invoked by reflection for a
				// given row. The analyser is taken to be the last open form, and its title names
				// the script. A script row opens the whole file, while a statement row selects
				// just that statement in the single TextBox.
				MethodInfo doubleClick = typeof(WizardPageExecutionPlan).GetMethod("OnClickTreeDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic);
				Func<TreeNodeAdv, TextBox> open = row =>
				{
					doubleClick.Invoke(h.Get<Control>("pageShowPlan"), new object[] { tree, new TreeNodeAdvMouseEventArgs(new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0), row) });
					Form analyser = Application.OpenForms.Cast<Form>().Last();
					Assert.Equal("Frågeanalys - 5.2.2 Ny kolumn.sql", analyser.Text);
					return All(analyser).OfType<TextBox>().Single();
				};
				Assert.StartsWith("-- Type: New", open(Row(tree, "Uppdateringar", "5.2", "5.2.2 Ny kolumn.sql")).Text);
				Assert.Equal("UPDATE A SET y = 2", open(Row(tree, "Uppdateringar", "5.2", "5.2.2 Ny kolumn.sql", "Statement 2")).SelectedText.Trim());
			}
		}

		/// <summary>Runs the update and goes on to step 3.</summary>
		private static void ToReport(Harness h)
		{
			h.Run();
			h.Click("buttonNext");
			// Checking the page here makes later assertions fail early if the run did not reach
			// step 3.
			Assert.True(h.Get<Control>("pageShowReport").Visible);
		}

		[Fact]
		public void ReportPageShowsTheVersionAfterTheUpdate()
		{
			using (Harness h = new Harness())
			{
				ToReport(h);
				// Shows the database version after the run, 5.2.3 from the last script.
				Assert.Equal("5.2.3", h.Get<Label>("labelVersionAfter").Text);
			}
		}

		[Fact]
		public void GenerateReportWritesTheChosenFile()
		{
			using (Harness h = new Harness())
			{
				ToReport(h);
				string file = Path.Combine(h.Root, "rapport.html");
				// Replies are queued in the order the dialogs appear: the save dialog gets the
				// file, then the next prompt gets No. The report must name the database and the
				// script that ran, but not 5.2.8, which lies outside the plan.
				Answer(SaveAs(file), Press("No"));
				h.Click("buttonShowReport");
				string report = File.ReadAllText(file);
				Assert.Contains(h.Connection.Database, report);
				Assert.Contains("5.2.2 Ny kolumn.sql", report);
				Assert.DoesNotContain("5.2.8", report);
			}
		}

		[Fact]
		public void SaveSnapshotAsksForThePasswordAndWritesNoneWhenCancelled()
		{
			using (Harness h = new Harness())
			{
				ToReport(h);
				string file = Path.Combine(h.Root, "avbild.snp");
				// On the first try the elevation login form is cancelled, so no snapshot may be
				// written. On the second try a password is supplied, and the file must start with
				// the version line. The engine's ElevationProvider must be null again afterwards.
				Answer(SaveAs(file), Press("Yes"), f => f is ElevationLoginForm && Press("Avbryt")(f));
				h.Click("buttonSavesnapshot");
				Assert.False(File.Exists(file));

				Answer(SaveAs(file), Press("Yes"), Password("sa-lösen"));
				h.Click("buttonSavesnapshot");
				Assert.Equal("Version 5.2.3", File.ReadLines(file).First());
				Assert.Null(h.Engine.ElevationProvider);
			}
		}

		[Fact]
		public void SendToCydemexMailsTheZippedReportAndSnapshot()
		{
			using (Harness h = new Harness())
			{
				ToReport(h);
				h.Get<TextBox>("textEmail").Text = "test@support.example";
				// Starting one second early keeps a message written within the current second
				// among the new files.
				DateTime start = DateTime.Now.AddSeconds(-1);
				// The outbox is created first so that listing it cannot fail when no message has
				// been written yet.
				Directory.CreateDirectory(Plugin.CydemexInfo.MapiMailMessage.OutboxPath);
				// Cancelling elevation must leave no new outbox message, with the final reply
				// answering the dialog that follows.
				Answer(Press("Yes"), f => f is ElevationLoginForm && Press("Avbryt")(f), Press("OK"));
				h.Click("buttonSend");
				Assert.DoesNotContain(Directory.GetFiles(Plugin.CydemexInfo.MapiMailMessage.OutboxPath), f => File.GetLastWriteTime(f) >= start);

				Answer(Press("Yes"), Password("sa-lösen"));
				h.Click("buttonSend");
				// With a password, exactly one new message must appear. Its first line names the
				// recipient, and its last line names a zip holding the snapshot and the HTML
				// report.
				string message = Directory.GetFiles(Plugin.CydemexInfo.MapiMailMessage.OutboxPath).Where(f => File.GetLastWriteTime(f) >= start).Single();
				string[] lines = File.ReadAllLines(message);
				Assert.Equal("Till: test@support.example", lines[0]);
				string zip = lines.Last().Substring("Bilagor: ".Length);
				using (ZipFile archive = new ZipFile(zip))
					Assert.Equal(new[] { "Databasavbildning.snp", "Uppdateringsrapport.html" }, archive.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n));
			}
		}
	}
}
