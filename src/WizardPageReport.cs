using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Plugin.CydemexInfo;
using Plugin.ScriptEngine;
using Plugin.Database;


namespace Plugin.UI.ScriptEngine
{
    public partial class WizardPageReport : ScriptEngineWizardPage
    {
        public WizardPageReport(Form parent, ScriptEngineUI ScriptEngineUI)
            : base(parent, ScriptEngineUI)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Oppnas denna sida skall information om aktuell version visas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardPageReport_ShowFromNext(object sender, EventArgs e)
        {
            try
            {
                // Only the first entry of CydemexDBVersion is shown; with an empty list the label
                // keeps its designer text "(okänd)".
                List<Version> versions = this.CydemexInfo.CydemexDBVersion;
                if (versions.Count > 0)
                    labelVersionAfter.Text = versions[0].ToString();
            }
            catch (Exception ex)
            {
                // Any failure while reading the version is only logged, so opening the page never
                // throws.
                log.Error("Kunde inte hämta versionsinformation.", ex);
            }
        }

        /// <summary> 
        /// Spar rapport och ladda och visa rapporten i webbläsare
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonShowReport_Click(object sender, EventArgs e)
        {
            // The same SaveFileDialog serves the snapshot button, which overwrites title, name and
            // filter, so all three are reset here before each use.
            saveFileDialog.Title = "Spara rapport";
            saveFileDialog.FileName = "Uppdateringsrapport.html";
            saveFileDialog.Filter = "Rapportfiler|*.html";

            //if no filename specified skip evrything
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            string filename = saveFileDialog.FileName;

            try
            {
                // The report is written to disk first; the viewer is only offered once the file
                // exists.
                ScriptEngine.Report.GenerateReport(filename);

                if (System.Windows.Forms.MessageBox.Show("Rapporten är genererad, vill du granska den nu?", "Granska rapport?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    Process reportViewer = new Process();
                    reportViewer.StartInfo.FileName = filename;
                    // UseShellExecute opens the .html file with whatever program the shell has
                    // registered for it, not a fixed browser.
                    reportViewer.StartInfo.UseShellExecute = true;
                    reportViewer.Start();
                }
                log.Info("Rapport genererad och sparad till [" + filename + "]");
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the user sees no dialog when generation
                // fails.
                log.Error("Kunde inte generera och spara rapport. " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Skaapa filer och skicka till Cydemex med standard e-post
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSendReport_Click(object sender, EventArgs e)
        {
            string message = "Rapporten över databasuppdateringen kommer nu att skickas till Cydemex genom att använda din epost klient. Du måste i vissa fall tillåta Systemhanteraren att få använda din klient om en säkerhetsdialog visas. " +
                "Har du ingen klient installerad så spara rapporten och avbilden på knapparna ovan och levera filerna till Agdas support på bästa möjliga sätt.\n\nVill du fortsätta?";
            if (System.Windows.Forms.MessageBox.Show(message, "Skicka rapport", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question)
                != System.Windows.Forms.DialogResult.Yes)
                return;

            // This runs only after an explicit Yes; an exception that SendReportToCydemex
            // rethrows is shown to the user here.
            try
            {
                SendReportToCydemex();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Kunde inte generera och skicka rapportfiler.\n\n" + ex.Message, "Skicka rapport", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private string ElevationTextMessage
        {
            get { return "För att skapa databasavbild krävs förhöjda rättigheter\nAnge lösenord för sa (systemadministratör)"; }
        }

        /// <summary>
        /// Spara en avbild av databasen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSavesnapshot_Click(object sender, EventArgs e)
        {
            // The dialog is shared with the report button, so title, name and filter are all set
            // again here.
            saveFileDialog.Title = "Spara databasavbildning";
            saveFileDialog.FileName = "Databasavbildning.snp";
            saveFileDialog.Filter = "Avbildningsfiler|*.snp";

            //if no filename specified skip evrything
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            string filename = saveFileDialog.FileName;

            try
            {
                log.Info("Genererar databasavbildning...");
                if (System.Windows.Forms.MessageBox.Show("Skapandet av en databasavbildning kan ta nån minut, vill du fortsätta?", "Spara databasavbildning", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk)
                    == System.Windows.Forms.DialogResult.Yes)
                {
                    // The elevation provider is set just for this call and cleared in finally, so
                    // it never outlives the snapshot even if saving throws.
                    try
                    {
                        // Provide a delegate for the plugin to use when asking for passwords.
                        ScriptEngine.ElevationProvider = ElevationLoginFormHelper.GetElevationProvider(this, ElevationTextMessage);

                        ScriptEngine.Report.SaveSnapshotFile(filename);
                    }
                    finally
                    {
                        ScriptEngine.ElevationProvider = null;
                    }
                    log.Info("Avbild genererad.");
                }
            }
            catch (Exception ex)
            {
                log.Error("Kunde inte generera och spara avbildning till fil [" + filename + "].", ex);
            }
        }
        /// <summary> 
        /// Inventera och skapa en ZIP fil av anpassade skript
        /// samt skicka till Cydemex med standard e-post
        /// </summary>
        public void SendReportToCydemex()
        {
            // Kör rapportgenerering och packa samt använd e-post klient
            string reportPath = Path.Combine(Path.GetTempPath(), "CydemexUppdateringsRapport");

            // The temp folder and the old zip are deleted first so the zip holds only files from
            // this run; a leftover snapshot would otherwise be packed again when the box is
            // unchecked.
            CleanUp(reportPath);

            if (!Directory.Exists(reportPath))
                Directory.CreateDirectory(reportPath);

            string reportFile = Path.Combine(reportPath, "Uppdateringsrapport.html");
            // The zip goes in the temp root, not inside reportPath, so CreateZipFile never packs
            // the archive into itself.
            string zipedFile = Path.Combine(Path.GetTempPath(), "Uppdateringsrapport.zip");

            try
            {
                log.Info("Skapar rapport över uppdatering.");
                ScriptEngine.Report.GenerateReport(reportFile);
                if (checkIncludeSnapshot.Checked)
                {
                    log.Info("Skapar databasavbild...");
                    // Pumps pending messages so the log line can be shown before the possibly long
                    // snapshot blocks the UI thread.
                    System.Windows.Forms.Application.DoEvents();

                    try
                    {
                        ScriptEngine.ElevationProvider = ElevationLoginFormHelper.GetElevationProvider(this, ElevationTextMessage);

                        ScriptEngine.Report.SaveSnapshotFile(Path.Combine(reportPath, "Databasavbildning.snp"));
                    }
                    finally
                    {
                        ScriptEngine.ElevationProvider = null;
                    }
                }
                log.Info("Komprimerar filer.");
                // CreateZipFile returns an empty string on failure instead of throwing, so the
                // mail is only sent with an archive that was written.
                if (CreateZipFile(zipedFile, reportPath).Length == 0)
                    throw new IOException("Kunde inte komprimera rapportfilerna.");
                log.Info("Skickar filer till [" + textEmail.Text + "]");
                SendZipByMail(zipedFile);
            }
            catch (Exception ex)
            {
                log.Error("Kunde inte generera och skicka rapportfiler.", ex);
                throw;
            }
        }

        /// <summary>
        /// Radera temporär rapportmapp
        /// </summary>
        /// <param name="path">Sökväg som skall raderas</param>
        void CleanUp(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    // Kontrollera att aktuell fil är borttagen
                    Directory.Delete(path, true);
                }
                // This path must match zipedFile in SendReportToCydemex for the old archive to be
                // removed.
                string file = Path.Combine(Path.GetTempPath(), "Uppdateringsrapport.zip");
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch { }
        }

        /// <summary>
        /// Skapa anpassat epost meddelande med filen som parameter och öppna meddelandet som dialog
        /// </summary>
        void SendZipByMail(string zipFile)
        {
            log.Info("Startar e-post klient...");
            MapiMailMessage mail = new MapiMailMessage("Uppdateringsrapport för " + ScriptEngine.Settings.Database,
                "Rapport genererad " + System.DateTime.Now);
            mail.Recipients.Add(textEmail.Text);
            mail.Files.Add(zipFile);
            // The message is opened for the user to review and send; nothing is mailed without
            // that step.
            mail.ShowDialog();
        }

        /// <summary>
        /// Komprimera en fil
        /// </summary>
        /// <param name="zipFile">Resulterande zip fil som skapas</param>
        /// <param name="sourceFile">Den fil som skall komprimeras</param>
        /// <returns>Sökväg till den skapade zip filen</returns>
        string CreateZipFile(string zipFile, string sourceFile)
        {
            try
            {
                FastZip fzip = new FastZip();
                fzip.CreateEmptyDirectories = true;
                // Recursive is true and the file filter is empty, so everything under the folder,
                // including the snapshot when present, goes into the archive.
                fzip.CreateZip(zipFile, sourceFile, true, "");
                return zipFile;
            }
            catch (Exception e1)
            {
                log.Error("Fel vid komprimering av rapport.", e1);
            }
            return string.Empty;
        }

    }
}
