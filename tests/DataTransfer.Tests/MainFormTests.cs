/*
 * UI tests that build MainForm and the settings dialog directly and call the FileOk handlers with
 * a never-shown dialog that carries only a file name. A Windows Forms timer ticks every 100 ms on
 * the UI thread, also while a modal box runs its own loop. On each tick it records each modal
 * form's caption and closes it, so the code under test goes on and its boxes can be checked in
 * order. The constructor keeps the config file's text and Dispose writes it back, because the
 * settings and missing-entry tests rewrite that file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.PL.WinForm;
using Xunit;

namespace DataTransfer.Tests
{
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// This is the same file that loadGeneralConfiguration maps.
        /// </summary>
        private readonly string config = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
        private readonly string originalConfig;
        private readonly List<string> messageBoxes = new List<string>();
        private readonly Timer closer = new Timer();

        public MainFormTests()
        {
            originalConfig = File.ReadAllText(config);
            Databases.PrepareTarget();
            // Closes each message box that the forms open, keeping its caption.
            closer.Interval = 100;
            closer.Tick += delegate
            {
                // ToList takes a copy first, because closing a form changes Application.OpenForms
                // during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    if (form.Modal)
                    {
                        messageBoxes.Add(form.Text);
                        form.Close();
                    }
            };
            closer.Start();
        }

        public void Dispose()
        {
            closer.Dispose();
            File.WriteAllText(config, originalConfig);
        }

        private MainForm ShowMainForm()
        {
            MainForm form = new MainForm();
            form.Show();
            // Set after the constructor has read the config, so the next import reads this new
            // input, while oracleConnectionString still comes from the config file.
            form.mdbConnectionString = Databases.CreateInput(
                new object[] { "Mario", "Rossi", 40 },
                new object[] { "Anna", "Bianchi", 25 },
                new object[] { "Luca", "Verdi", 33 });
            return form;
        }

        [Fact]
        public void ImportaConfigurazione_ImportsTheJobAndFillsTheProgressBar()
        {
            MainForm form = ShowMainForm();
            form.openFileDialogConfigurazione_FileOk(new OpenFileDialog { FileName = Databases.Job }, new CancelEventArgs());

            Assert.Equal(new[] { "Anna Bianchi 25", "Luca Verdi 33", "Mario Rossi 40" }, Databases.ReadTarget());
            ProgressBar progressBar = (ProgressBar)form.Controls["progressBar"];
            Assert.Equal(3, progressBar.Maximum);
            Assert.Equal(3, progressBar.Value);
            Assert.Equal("3 di 3", form.Controls["lblProgresso"].Text);
            // Exactly one box, the success message, was shown and closed during the import.
            Assert.Equal(new[] { "Messaggio importazione" }, messageBoxes);
            form.Close();
        }

        [Fact]
        public void ImportaLista_ImportsEachJobAndShowsADalError()
        {
            MainForm form = ShowMainForm();
            string list = Path.GetTempFileName();
            File.WriteAllLines(list, new[] { Databases.Job, Databases.Job });
            form.openFileDialogLista_FileOk(new OpenFileDialog { FileName = list }, new CancelEventArgs());
            Assert.Equal(6, Databases.ReadTarget().Count);
            Assert.Equal(new[] { "Messaggio importazione" }, messageBoxes);

            // A job file that does not exist ends in a DALException, which importa shows under the
            // caption ERRORE! instead of throwing.
            File.WriteAllLines(list, new[] { Databases.Job + ".mancante" });
            form.openFileDialogLista_FileOk(new OpenFileDialog { FileName = list }, new CancelEventArgs());
            Assert.Equal(new[] { "Messaggio importazione", "ERRORE!" }, messageBoxes);
            form.Close();
        }

        [Fact]
        public void Impostazioni_SavesTheSettingsAndTheMainFormReadsThemBack()
        {
            MainForm form = new MainForm();
            Impostazioni impostazioni = new Impostazioni(form);
            impostazioni.Show();
            impostazioni.Controls["txtConString_mdb"].Text = @"C:\dati\nuovo.mdb";
            impostazioni.Controls["txtConString_oracle"].Text = Databases.Oracle + ";Timeout=30";
            impostazioni.Controls["txtFavTextEditor"].Text = "/usr/bin/xedit";
            ((Button)impostazioni.Controls["btnSalva"]).PerformClick();

            Assert.Equal(new[] { "Messaggio salvataggio configurazione" }, messageBoxes);
            // The form ends up with the path wrapped in a Jet connection string and each backslash
            // doubled.
            Assert.Equal(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\\dati\\nuovo.mdb", form.mdbConnectionString);
            Assert.Equal(Databases.Oracle + ";Timeout=30", form.oracleConnectionString);
            Assert.Equal("/usr/bin/xedit", form.favouriteTextEditor);
            // A new dialog over a new MainForm, which reads the rewritten config, shows the path
            // with single backslashes.
            Assert.Equal(@"C:\dati\nuovo.mdb", new Impostazioni(new MainForm()).Controls["txtConString_mdb"].Text);
            impostazioni.Close();
        }

        [Fact]
        public void MainForm_ThrowsPLExceptionForAConfigLackingAnEntry()
        {
            // Renaming the key leaves the Oracle lookup without an entry, so the constructor
            // throws; Dispose restores the file.
            File.WriteAllText(config, originalConfig.Replace("eiseage_constring", "altra_constring"));
            PLException ex = Assert.Throws<PLException>(() => new MainForm());
            Assert.Contains("configurazione", ex.MyMessage);
        }
    }
}
