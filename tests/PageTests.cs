/*
 * Tests the analyse page and the script base page as pages that can sit in any wizard, outside the
 * update wizard they normally belong to. Each test builds a form, puts the page under test and a
 * blank follower page into a Wizard through Show, and waits with the harness's Until for the page
 * to settle. It then asserts on the page's controls and the wizard's button states. The script
 * base test changes process-wide state: an environment variable, a key under the current user's
 * registry and the current directory.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ctrlsoft.Windows.Forms;
using Gui.Wizard;
using Microsoft.Win32;
using Xunit;
using static Plugin.UI.ScriptEngine.Tests.Harness;

namespace Plugin.UI.ScriptEngine.Tests
{
	/// <summary>
	/// The pages that a caller adds to a wizard of its own.
	/// </summary>
	public class PageTests
	{
		/// <summary>
		/// Adds both pages as child controls and as wizard pages in that order, so the page under
		/// test comes first and next is the page it moves on to. Showing the form is what starts
		/// the page's work.
		/// </summary>
		private static Wizard Show(Form form, WizardPage page, WizardPage next)
		{
			Wizard wizard = new Wizard { Dock = DockStyle.Fill };
			wizard.Controls.Add(page);
			wizard.Controls.Add(next);
			wizard.Pages.AddRange(new IWizardPage[] { page, next });
			form.Controls.Add(wizard);
			form.Show();
			return wizard;
		}

		[Fact]
		public void AnalysePageFollowsTheLoadOfTheScriptBaseAndMovesOn()
		{
			using (Harness h = new Harness())
			using (Form form = new Form())
			{
				h.Engine.Settings.ScriptBasePath = h.ScriptBase;
				WizardPage next = new WizardPage();
				WizardPageAnalyse page = new WizardPageAnalyse(form, new ScriptEngineUI(h.Host));
				Show(form, page, next);
				// The follower page becoming visible shows that the analyse page moved on by
				// itself after a successful load.
				Until(() => next.Visible);
				StatusItem item = (StatusItem)form.Controls.Find("statusItemScriptBase", true)[0];
				Assert.Equal(CurrentStatus.Successful, item.Status);
				Assert.Equal(100, item.Value);
				Assert.True(h.Engine.ScriptBase.IsInitialized);
			}
			using (Harness h = new Harness())
			using (Form form = new Form())
			{
				// The test expects no script base at this path under the harness root. The page
				// must then put the path into the status text, enable Back, keep Next disabled and
				// stay on its page.
				h.Engine.Settings.ScriptBasePath = Path.Combine(h.Root, "saknas");
				WizardPage next = new WizardPage();
				WizardPageAnalyse page = new WizardPageAnalyse(form, new ScriptEngineUI(h.Host));
				Wizard wizard = Show(form, page, next);
				// An enabled Back button is the signal that the analyse has ended in failure.
				Until(() => wizard.BackEnabled);
				Assert.Equal("Skriptbasen saknas: " + h.Engine.Settings.ScriptBasePath, form.Controls.Find("statusItemScriptBase", true)[0].Text);
				Assert.False(wizard.NextEnabled);
				Assert.False(next.Visible);
			}
		}

		[Fact]
		public void ScriptBasePageFindsTheDefaultFolderAndAllowsNextOnlyForAValidOne()
		{
			using (Harness h = new Harness())
			{
				// Clears the variable so the page cannot take the folder from it.
				Environment.SetEnvironmentVariable("AGDAROOT", null);
				// The product's key without its install folder is passed over.
				Registry.CurrentUser.CreateSubKey("Software\\Cydemex Lön AB\\Cydemex PS").Close();
				// The finally block removes the whole key tree created above, even when an
				// assertion fails, so the key does not outlive the test.
				try
				{
					using (Form form = new Form())
					{
						WizardPageScriptBase page = new WizardPageScriptBase(form, new ScriptEngineUI(h.Host));
						Wizard wizard = Show(form, page, new WizardPage());
						Until(() => page.Visible);
						Assert.Equal(h.ScriptBase, page.ScriptBasePath);
						Assert.True(wizard.NextEnabled);
					}
				}
				finally
				{
					Registry.CurrentUser.DeleteSubKeyTree("Software\\Cydemex Lön AB");
				}
				// With the temp folder as the current directory, the page is expected to find no
				// valid script base, so Next must stay disabled.
				Directory.SetCurrentDirectory(Path.GetTempPath());
				using (Form form = new Form())
				{
					WizardPageScriptBase page = new WizardPageScriptBase(form, new ScriptEngineUI(h.Host));
					Wizard wizard = Show(form, page, new WizardPage());
					Until(() => page.Visible);
					Assert.False(wizard.NextEnabled);
				}
			}
		}
	}
}
