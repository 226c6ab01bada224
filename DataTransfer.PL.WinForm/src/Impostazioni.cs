/*
 * A settings form that shows the parent MainForm's MDB data-source path, Oracle connection string
 * and favourite text editor, lets the user change them, and writes them back into the
 * application's configuration file. The constructor fills the text boxes from the parent. Each
 * "Cambia" button unlocks its box. The MDB and editor buttons also open the one shared file
 * dialog, whose FileOk handler uses openDialogOrigin to route the chosen file name. Saving edits
 * the XML file in place, then asks the parent to reload its configuration.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace DataTransfer.PL.WinForm
{
    public class Impostazioni : Form
    {
        #region Fields
        
        /// <summary>
        /// Shared between the two browse buttons and openFileDialog_FileOk. It must be set before
        /// ShowDialog, because FileOk fires while the dialog is still open.
        /// </summary>
        OpenFileOrigin openDialogOrigin;
        MainForm parentForm;

        #endregion Fields

        #region Constructors
        
        public Impostazioni(MainForm mForm)
        {
            InitializeComponent();
            parentForm = mForm;
            // Runs after InitializeComponent and the parentForm assignment, since it reads the
            // parent's values and writes into the text boxes.
            loadConfigurationData();
        }

        #endregion Constructors

        #region Methods (7)

        // Private Methods (7) 

        private void btnCambiaMdb_Click(object sender, EventArgs e)
        {
            txtConString_mdb.ReadOnly = false;
            this.openDialogOrigin = OpenFileOrigin.TrovaFileMdb;
            this.openFileDialog.Filter = "File MDB|*.mdb";
            openFileDialog.ShowDialog();
        }

        /// <summary>
        /// The Oracle string has no file to pick, so this only unlocks the box for typing.
        /// </summary>
        private void btnCambiaOracleConnection_Click(object sender, EventArgs e)
        {
            txtConString_oracle.ReadOnly = false;
        }

        private void btnCambiaTextEditor_Click(object sender, EventArgs e)
        {
            txtFavTextEditor.ReadOnly = false;
            this.openDialogOrigin = OpenFileOrigin.TrovaTextEditor;
            this.openFileDialog.Filter = "File exe|*.exe|File bat|*.bat|File jar|*.jar";
            openFileDialog.ShowDialog();
        }

        private void btnChiudi_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSalva_Click(object sender, EventArgs e)
        {
            try
            {
                string fileConfigurazione = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                XmlDocument doc = new XmlDocument();
                doc.Load(fileConfigurazione);
                // If any of these keys or names is absent, SelectSingleNode gives null and the
                // attribute access below throws; the general catch shows that error and nothing is
                // written.
                XmlNode favouriteTextEditor = doc.SelectSingleNode("/configuration/appSettings/add[@key='FavouriteTextEditor']");
                XmlNode mdbLegacyImport_ConnectionString = doc.SelectSingleNode("/configuration/connectionStrings/add[@name='MdbLegacyImport_ConnectionString']");
                XmlNode oracle_ConnectionString = doc.SelectSingleNode("/configuration/connectionStrings/add[@name='eiseage_constring']");

                string sInputMdbConectionString = mdbLegacyImport_ConnectionString.Attributes["connectionString"].Value;
                //sommando alla posizione dell'oggetto di ricerca la lunghezza dello stesso oggetto si ha la posizione del primo carattere del valore successivo alla keyword cercata
                string mdbcscheck = "Data Source="; 
                // Keeps everything up to and including "Data Source=", so only the path after it
                // is replaced. Example: "Provider=P;Data Source=C:\\db\\a.mdb" keeps
                // "Provider=P;Data Source=".
                string inputMdbConectionString = 
                    sInputMdbConectionString.Substring(0, sInputMdbConectionString.IndexOf(mdbcscheck) + mdbcscheck.Length); 

                favouriteTextEditor.Attributes["value"].Value = txtFavTextEditor.Text;
                // Backslashes are doubled here and halved again in loadConfigurationData, so the
                // box always shows a plain path. C:\db\a.mdb is stored as C:\\db\\a.mdb.
                mdbLegacyImport_ConnectionString.Attributes["connectionString"].Value = inputMdbConectionString + txtConString_mdb.Text.Replace("\\", "\\\\");
                oracle_ConnectionString.Attributes["connectionString"].Value = txtConString_oracle.Text;

                // Overwrites the whole config file with the edited document.
                File.WriteAllText(fileConfigurazione, doc.InnerXml);
                // The parent reloads after the write so that its fields match the file. The boxes
                // are locked again only when the save succeeds.
                this.parentForm.loadGeneralConfiguration();
                txtConString_mdb.ReadOnly = true;
                txtConString_oracle.ReadOnly = true;
                txtFavTextEditor.ReadOnly = true;
                MessageBox.Show("Configurazione salvata con successo", "Messaggio salvataggio configurazione", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (PLException ex)
            {
                // PLException is handled before the general case so that its extra MyMessage text
                // is shown as well.
                MessageBox.Show("Errore!\r\n" + ex.MyMessage + "\r\n" + ex.Message, "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore!\r\n" + ex.Message, "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void loadConfigurationData()
        {
            //giving for granted that the consta string is valid:
            string mdbConnectionString = this.parentForm.mdbConnectionString;
            //sommando alla posizione dell'oggetto di ricerca la lunghezza dello stesso oggetto si ha la posizione del primo carattere del valore successivo alla keyword cercata
            string mdbcscheck = "Data Source=";
            string sConStringSubstring = mdbConnectionString.Substring(0, mdbConnectionString.IndexOf(mdbcscheck) +  mdbcscheck.Length );
            
            string oraConnectionString = this.parentForm.oracleConnectionString;
            string favouriteTextEditor = this.parentForm.favouriteTextEditor;

            // Strips the prefix computed above, then undoes the doubling done when saving, leaving
            // only the file path.
            txtConString_mdb.Text = mdbConnectionString.Replace(sConStringSubstring, "").Replace("\\\\", "\\");
            txtConString_oracle.Text = oraConnectionString;
            txtFavTextEditor.Text = favouriteTextEditor;
        }

        /// <summary>
        /// Fires only when the user confirms a file. Cancelling the dialog leaves both boxes
        /// unchanged, though the box stays unlocked.
        /// </summary>
        private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.openDialogOrigin == OpenFileOrigin.TrovaFileMdb)
            {
                txtConString_mdb.Text = this.openFileDialog.FileName;
            }
            else if (this.openDialogOrigin == OpenFileOrigin.TrovaTextEditor)
            {
                txtFavTextEditor.Text = this.openFileDialog.FileName;
            }
        }

        #endregion Methods

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private TextBox txtConString_mdb;
        private OpenFileDialog openFileDialog;
        private Label label1;
        private Button btnCambiaMdb;
        private Button btnCambiaOracleConnection;
        private Label label2;
        private TextBox txtConString_oracle;
        private Button btnCambiaTextEditor;
        private Label label3;
        private TextBox txtFavTextEditor;
        private Button btnSalva;
        private Button btnChiudi;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three text boxes start ReadOnly. Because btnSalva carries DialogResult.OK, a modally
        /// shown form also closes after its Click handler runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtConString_mdb = new System.Windows.Forms.TextBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCambiaMdb = new System.Windows.Forms.Button();
            this.btnCambiaOracleConnection = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtConString_oracle = new System.Windows.Forms.TextBox();
            this.btnCambiaTextEditor = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtFavTextEditor = new System.Windows.Forms.TextBox();
            this.btnSalva = new System.Windows.Forms.Button();
            this.btnChiudi = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtConString_mdb
            // 
            this.txtConString_mdb.Location = new System.Drawing.Point(12, 43);
            this.txtConString_mdb.Multiline = true;
            this.txtConString_mdb.Name = "txtConString_mdb";
            this.txtConString_mdb.ReadOnly = true;
            this.txtConString_mdb.Size = new System.Drawing.Size(471, 49);
            this.txtConString_mdb.TabIndex = 0;
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "File MDB:";
            // 
            // btnCambiaMdb
            // 
            this.btnCambiaMdb.Location = new System.Drawing.Point(490, 43);
            this.btnCambiaMdb.Name = "btnCambiaMdb";
            this.btnCambiaMdb.Size = new System.Drawing.Size(100, 49);
            this.btnCambiaMdb.TabIndex = 2;
            this.btnCambiaMdb.Text = "Cambia";
            this.btnCambiaMdb.UseVisualStyleBackColor = true;
            this.btnCambiaMdb.Click += new System.EventHandler(this.btnCambiaMdb_Click);
            // 
            // btnCambiaOracleConnection
            // 
            this.btnCambiaOracleConnection.Location = new System.Drawing.Point(490, 125);
            this.btnCambiaOracleConnection.Name = "btnCambiaOracleConnection";
            this.btnCambiaOracleConnection.Size = new System.Drawing.Size(100, 49);
            this.btnCambiaOracleConnection.TabIndex = 5;
            this.btnCambiaOracleConnection.Text = "Cambia";
            this.btnCambiaOracleConnection.UseVisualStyleBackColor = true;
            this.btnCambiaOracleConnection.Click += new System.EventHandler(this.btnCambiaOracleConnection_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 106);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Connessione a Oracle:";
            // 
            // txtConString_oracle
            // 
            this.txtConString_oracle.Location = new System.Drawing.Point(12, 125);
            this.txtConString_oracle.Multiline = true;
            this.txtConString_oracle.Name = "txtConString_oracle";
            this.txtConString_oracle.ReadOnly = true;
            this.txtConString_oracle.Size = new System.Drawing.Size(471, 49);
            this.txtConString_oracle.TabIndex = 3;
            // 
            // btnCambiaTextEditor
            // 
            this.btnCambiaTextEditor.Location = new System.Drawing.Point(490, 216);
            this.btnCambiaTextEditor.Name = "btnCambiaTextEditor";
            this.btnCambiaTextEditor.Size = new System.Drawing.Size(100, 26);
            this.btnCambiaTextEditor.TabIndex = 8;
            this.btnCambiaTextEditor.Text = "Cambia";
            this.btnCambiaTextEditor.UseVisualStyleBackColor = true;
            this.btnCambiaTextEditor.Click += new System.EventHandler(this.btnCambiaTextEditor_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 197);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(115, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Editor di testo preferito:";
            // 
            // txtFavTextEditor
            // 
            this.txtFavTextEditor.Location = new System.Drawing.Point(12, 216);
            this.txtFavTextEditor.Multiline = true;
            this.txtFavTextEditor.Name = "txtFavTextEditor";
            this.txtFavTextEditor.ReadOnly = true;
            this.txtFavTextEditor.Size = new System.Drawing.Size(471, 26);
            this.txtFavTextEditor.TabIndex = 6;
            // 
            // btnSalva
            // 
            this.btnSalva.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSalva.Location = new System.Drawing.Point(205, 255);
            this.btnSalva.Name = "btnSalva";
            this.btnSalva.Size = new System.Drawing.Size(75, 23);
            this.btnSalva.TabIndex = 9;
            this.btnSalva.Text = "Salva";
            this.btnSalva.UseVisualStyleBackColor = true;
            this.btnSalva.Click += new System.EventHandler(this.btnSalva_Click);
            // 
            // btnChiudi
            // 
            this.btnChiudi.Location = new System.Drawing.Point(286, 255);
            this.btnChiudi.Name = "btnChiudi";
            this.btnChiudi.Size = new System.Drawing.Size(75, 23);
            this.btnChiudi.TabIndex = 10;
            this.btnChiudi.Text = "Chiudi";
            this.btnChiudi.UseVisualStyleBackColor = true;
            this.btnChiudi.Click += new System.EventHandler(this.btnChiudi_Click);
            // 
            // Impostazioni
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(602, 290);
            this.Controls.Add(this.btnChiudi);
            this.Controls.Add(this.btnSalva);
            this.Controls.Add(this.btnCambiaTextEditor);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtFavTextEditor);
            this.Controls.Add(this.btnCambiaOracleConnection);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtConString_oracle);
            this.Controls.Add(this.btnCambiaMdb);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtConString_mdb);
            this.Name = "Impostazioni";
            this.Text = "SELLAVAN - Access2Oracle data transfer - Impostazioni";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
