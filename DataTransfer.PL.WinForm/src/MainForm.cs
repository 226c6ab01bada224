/*
 * A Windows Forms window that reads two connection strings and a text editor path from the
 * application's own config file when it is built, and runs imports through the DAL Importer. Each
 * import button only opens a file dialog. Its FileOk handler takes the chosen path and hands
 * importa a delegate that calls the single or the multiple import. importa builds a new Importer
 * from the current field values and hooks importer_RecordImported to redraw the progress bar and
 * label as rows arrive. It then shows the returned count or a DALException in a message box. The
 * fields are public and read at each import, so values set after construction take effect on the
 * next run.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Forms;
using DataTransfer.DAL;

namespace DataTransfer.PL.WinForm
{
    /// <summary>
    /// Main window: imports one job file or a list of job files, opens a job file in the favourite
    /// text editor and opens the settings dialog.
    /// </summary>
    public class MainForm : Form
    {
        #region Fields

        public string mdbConnectionString;
        public string oracleConnectionString;
        public string favouriteTextEditor;

        #endregion Fields

        #region Constructors

        public MainForm()
        {
            InitializeComponent();
            // Runs in the constructor, so a missing entry throws PLException out of new MainForm()
            // before any window exists; Program.Main catches it there.
            loadGeneralConfiguration();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Reads the settings anew from the configuration file, which the settings dialog may just
        /// have rewritten; the configuration loaded at start is not read again.
        /// </summary>
        public void loadGeneralConfiguration()
        {
            try
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                // A missing entry makes the indexer return null, so reading .ConnectionString or
                // .Value throws NullReferenceException, which the catch turns into PLException.
                mdbConnectionString = config.ConnectionStrings.ConnectionStrings["MdbLegacyImport_ConnectionString"].ConnectionString;
                oracleConnectionString = config.ConnectionStrings.ConnectionStrings["eiseage_constring"].ConnectionString;
                favouriteTextEditor = config.AppSettings.Settings["FavouriteTextEditor"].Value;
            }
            catch (Exception e)
            {
                throw new PLException("ERRORE PL!\r\nErrore cercando di caricare la configurazione! \r\nNamespace: DataTransfer.PL.WinForm - Classe: MainForm - Metodo: loadGeneralConfiguration():\r\n" + e.Message);
            }
        }

        private void btnImportaConfigurazione_Click(object sender, EventArgs e)
        {
            // The result is ignored: the import starts from the FileOk handler, which fires only
            // when the user confirms a file.
            openFileDialogConfigurazione.ShowDialog();
        }

        private void btnImportaLista_Click(object sender, EventArgs e)
        {
            openFileDialogLista.ShowDialog();
        }

        private void btnApriConfigurazione_Click(object sender, EventArgs e)
        {
            openFileDialogEditor.ShowDialog();
        }

        private void btnImpostazioni_Click(object sender, EventArgs e)
        {
            new Impostazioni(this).ShowDialog();
        }

        internal void openFileDialogConfigurazione_FileOk(object sender, CancelEventArgs e)
        {
            string path = ((OpenFileDialog)sender).FileName;
            importa(delegate(Importer importer) { return importer.ImportData_Single(path); });
        }

        internal void openFileDialogLista_FileOk(object sender, CancelEventArgs e)
        {
            string path = ((OpenFileDialog)sender).FileName;
            importa(delegate(Importer importer) { return importer.ImportData_Multiple(path); });
        }

        private void openFileDialogEditor_FileOk(object sender, CancelEventArgs e)
        {
            // The quotes keep a path with spaces as a single argument for the editor.
            Process.Start(favouriteTextEditor, "\"" + ((OpenFileDialog)sender).FileName + "\"");
        }

        /// <summary>
        /// Only DALException is caught here; any other exception leaves importa and reaches the
        /// caller of the FileOk handler.
        /// </summary>
        private void importa(Func<Importer, int> lavoro)
        {
            try
            {
                Importer importer = new Importer(mdbConnectionString, oracleConnectionString);
                importer.RecordImported += new DataImportEventHandler(importer_RecordImported);
                int recordImportati = lavoro(importer);
                MessageBox.Show("Record importati: " + recordImportati, "Messaggio importazione", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (DALException ex)
            {
                MessageBox.Show("Errore!\r\n" + ex.MyMessage + "\r\n" + ex.Message, "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void importer_RecordImported(object sender, DataImportProgressEventArgs e)
        {
            // Maximum is set before Value, since a Value above the old Maximum throws. For
            // example, the last event of a three-row job sets 3, then 3, and the label reads 3 di
            // 3.
            progressBar.Maximum = e.totalRows;
            progressBar.Value = e.rowsImported;
            lblProgresso.Text = e.rowsImported + " di " + e.totalRows;
            // The import runs on this thread, so the window is repainted here or not until the end.
            this.Refresh();
        }

        #endregion Methods

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Button btnImportaConfigurazione;
        private Button btnImportaLista;
        private Button btnApriConfigurazione;
        private Button btnImpostazioni;
        private ProgressBar progressBar;
        private Label lblProgresso;
        private OpenFileDialog openFileDialogConfigurazione;
        private OpenFileDialog openFileDialogLista;
        private OpenFileDialog openFileDialogEditor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The filters limit the single-job and editor dialogs to .xml files and the list dialog to
        /// .txt files.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnImportaConfigurazione = new System.Windows.Forms.Button();
            this.btnImportaLista = new System.Windows.Forms.Button();
            this.btnApriConfigurazione = new System.Windows.Forms.Button();
            this.btnImpostazioni = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblProgresso = new System.Windows.Forms.Label();
            this.openFileDialogConfigurazione = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogLista = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogEditor = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // btnImportaConfigurazione
            // 
            this.btnImportaConfigurazione.Location = new System.Drawing.Point(12, 12);
            this.btnImportaConfigurazione.Name = "btnImportaConfigurazione";
            this.btnImportaConfigurazione.Size = new System.Drawing.Size(220, 30);
            this.btnImportaConfigurazione.TabIndex = 0;
            this.btnImportaConfigurazione.Text = "Importa file di configurazione";
            this.btnImportaConfigurazione.UseVisualStyleBackColor = true;
            this.btnImportaConfigurazione.Click += new System.EventHandler(this.btnImportaConfigurazione_Click);
            // 
            // btnImportaLista
            // 
            this.btnImportaLista.Location = new System.Drawing.Point(12, 48);
            this.btnImportaLista.Name = "btnImportaLista";
            this.btnImportaLista.Size = new System.Drawing.Size(220, 30);
            this.btnImportaLista.TabIndex = 1;
            this.btnImportaLista.Text = "Importa lista di configurazioni";
            this.btnImportaLista.UseVisualStyleBackColor = true;
            this.btnImportaLista.Click += new System.EventHandler(this.btnImportaLista_Click);
            // 
            // btnApriConfigurazione
            // 
            this.btnApriConfigurazione.Location = new System.Drawing.Point(238, 12);
            this.btnApriConfigurazione.Name = "btnApriConfigurazione";
            this.btnApriConfigurazione.Size = new System.Drawing.Size(220, 30);
            this.btnApriConfigurazione.TabIndex = 2;
            this.btnApriConfigurazione.Text = "Apri configurazione con l'editor";
            this.btnApriConfigurazione.UseVisualStyleBackColor = true;
            this.btnApriConfigurazione.Click += new System.EventHandler(this.btnApriConfigurazione_Click);
            // 
            // btnImpostazioni
            // 
            this.btnImpostazioni.Location = new System.Drawing.Point(238, 48);
            this.btnImpostazioni.Name = "btnImpostazioni";
            this.btnImpostazioni.Size = new System.Drawing.Size(220, 30);
            this.btnImpostazioni.TabIndex = 3;
            this.btnImpostazioni.Text = "Impostazioni";
            this.btnImpostazioni.UseVisualStyleBackColor = true;
            this.btnImpostazioni.Click += new System.EventHandler(this.btnImpostazioni_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 94);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(446, 23);
            this.progressBar.TabIndex = 4;
            // 
            // lblProgresso
            // 
            this.lblProgresso.AutoSize = true;
            this.lblProgresso.Location = new System.Drawing.Point(12, 124);
            this.lblProgresso.Name = "lblProgresso";
            this.lblProgresso.Size = new System.Drawing.Size(0, 13);
            this.lblProgresso.TabIndex = 5;
            // 
            // openFileDialogConfigurazione
            // 
            this.openFileDialogConfigurazione.Filter = "File XML|*.xml";
            this.openFileDialogConfigurazione.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialogConfigurazione_FileOk);
            // 
            // openFileDialogLista
            // 
            this.openFileDialogLista.Filter = "File TXT|*.txt";
            this.openFileDialogLista.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialogLista_FileOk);
            // 
            // openFileDialogEditor
            // 
            this.openFileDialogEditor.Filter = "File XML|*.xml";
            this.openFileDialogEditor.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialogEditor_FileOk);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(470, 146);
            this.Controls.Add(this.lblProgresso);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnImpostazioni);
            this.Controls.Add(this.btnApriConfigurazione);
            this.Controls.Add(this.btnImportaLista);
            this.Controls.Add(this.btnImportaConfigurazione);
            this.Name = "MainForm";
            this.Text = "SELLAVAN - Access2Oracle data transfer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
