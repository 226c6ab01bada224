/*
 * Copies rows from an OLE DB source into Oracle, driven by XML import configurations. Each
 * configuration is read from a file and deserialized by CustomSerializer. Its input command runs
 * on the OLE DB connection and the result is loaded whole into a DataTable. The output stored
 * procedure is then called once per row, with parameters mapped from that row. ImportData_Single,
 * ImportData_List and ImportData_Multiple all repeat this load, read and write sequence for each
 * configuration and sum the rows written. RecordImported reports progress after every row, and
 * failures leave the class as a DALException.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using Oracle.DataAccess.Client;
using System.Data.Odbc;
using System.Collections.Generic;
using System.IO;

namespace DataTransfer.DAL
{
    public class Importer
    {
        public event DataImportEventHandler RecordImported;
        public string MdbConnectionString { get; set; }
        public string OracleConnectionString { get; set; }

        #region "Constructors"
        /// <summary>
        /// Reads both connection strings from the application config. If either named entry is
        /// absent, the indexer yields null and the constructor throws before any import can start.
        /// </summary>
        public Importer()
        {
            //LEGGI LE STRINGHE DI CONNESSIONE DAL CONFIG FILE
            MdbConnectionString = ConfigurationManager.ConnectionStrings["MdbLegacyImport_ConnectionString"].ConnectionString;
            OracleConnectionString = ConfigurationManager.ConnectionStrings["eiseage_constring"].ConnectionString;
        }

        /// <summary>
        /// Takes the connection strings directly, so no config file is consulted. They are only
        /// used when a connection is opened during import.
        /// </summary>
        public Importer(string mdbConnectionString, string oracleConnectionString)
        {
            //IMPOSTA LE STRINGHE DI CONNESSIONE DEFINITE DAGLI ARGOMENTI
            MdbConnectionString = mdbConnectionString;
            OracleConnectionString = oracleConnectionString;
        }
        #endregion

        #region "Import"
        /// <summary>
        /// Processes the paths in list order, and each one is fully loaded and written before the
        /// next is read. The result sums the per-configuration counts, so 10 and 5 rows give 15. An
        /// exception in any path stops the loop, and the partial total is not returned.
        /// </summary>
        public int ImportData_List(List<string> configurationPaths)
        {
            try
            {
                int rowsImported = 0;
                foreach (string path in configurationPaths)
                {
                    ImportConfiguration impConfig = LoadConfiguration(path);
                    DataTable inputData = loadInputData(impConfig);
                    rowsImported = rowsImported + importInputData(inputData, impConfig);
                }
                return rowsImported;
            }
            catch (DALException dalex)
            {
                // DALException keeps its text in MyMessage, not in the base Message, so both are
                // joined here. Each wrapping layer adds another prefix line.
                throw new DALException("Errore DAL!\r\n" + dalex.MyMessage + "\r\n" + dalex.Message);
            }
            catch (Exception ex)
            {
                throw new DALException("Errore DAL!\r\n" + ex.Message);
            };
        }

        public int ImportData_Single(string configurationPath)
        {
            try
            {
                ImportConfiguration impConfig = LoadConfiguration(configurationPath);
                DataTable inputData = loadInputData(impConfig);
                return importInputData(inputData, impConfig);
            }
            catch (DALException dalex)
            {
                throw new DALException("Errore DAL!\r\n" + dalex.MyMessage + "\r\n" + dalex.Message);
            }
            catch (Exception ex)
            {
                throw new DALException("Errore DAL!\r\n" + ex.Message);
            };
        }

        /// <summary>
        /// Every line of the file is taken as one configuration path, blank lines included. A blank
        /// line reaches File.ReadAllText and fails the whole run.
        /// </summary>
        public int ImportData_Multiple(string bulkConfigurationFile)
        {
            try
            {
                string[] paths = System.IO.File.ReadAllLines(bulkConfigurationFile);
                return ImportData_List(new List<string>(paths));
            }
            catch (DALException dalex)
            {
                // Errors from ImportData_List arrive already wrapped, so they are wrapped a second
                // time here.
                throw new DALException("Errore DAL!\r\n" + dalex.MyMessage + "\r\n" + dalex.Message);
            }
            catch (Exception ex)
            {
                throw new DALException("Errore DAL!\r\n" + ex.Message);
            };
        } 
        #endregion

        #region "IMPORT UTILITY FUNCTIONS"
        /// <summary>
        /// The file text must be XML whose element names match the ImportConfiguration property
        /// names, such as input, output, commandParameters and commandText.
        /// </summary>
        public ImportConfiguration LoadConfiguration(string configurationPath)
        {
            try
            {
                string configurationString = File.ReadAllText(configurationPath);
                CustomSerializer serializer = new CustomSerializer();
                return (ImportConfiguration)serializer.DeserializeObject(configurationString);
            }
            catch (DALException dalex)
            {
                throw new DALException("Errore DAL!\r\n" + dalex.MyMessage + "\r\n" + dalex.Message);
            }
            catch (Exception e)
            {
                throw new DALException("ERRORE DAL!\r\nErrore cercando di caricare la configurazione! \r\nNamespace: DataTransfer.DAL - Classe: Importer - Metodo: LoadConfiguration():\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Runs the configured input command and reads its whole result into memory before
        /// returning. As a result, the OLE DB connection is released before any Oracle work starts.
        /// </summary>
        public DataTable loadInputData(ImportConfiguration impConfig)
        {
            OleDbConnection msDbConn = null;
            try
            {
                //Crea la connessione al database MS Access
                msDbConn = new OleDbConnection(MdbConnectionString);

                //Crea il comando
                OleDbCommand cmd = msDbConn.CreateCommand();
                // CommandType stays at its default, so commandText is sent as given. No parameters
                // are added, so input.commandParameters only names the columns used by the later
                // mapping.
                cmd.CommandText = impConfig.input.commandText;

                //Apre la connessione
                msDbConn.Open();
                
                //Esegue la stored procedure e lega il risultato al recordset
                OleDbDataReader rstMdb = cmd.ExecuteReader();
                
                DataTable inputTable = new DataTable("InputTable");

                // Load builds the columns from the reader's schema. Those column names are what
                // importInputData looks up by input parameter name.
                inputTable.Load(rstMdb);
                rstMdb.Close();

                msDbConn.Close();
                return inputTable;
            }
            catch (DALException dalex)
            {
                throw new DALException("Errore DAL!\r\n" + dalex.MyMessage + "\r\n" + dalex.Message);
            }
            catch (Exception e)
            {
                throw new DALException("ERRORE DAL!\r\nErrore cercando di caricare i record di input! \r\nNamespace: Agenti.ProspettoRichieste.DataImporter.DAL - Classe: Importer! - Metodo: LoadInputData(ImportConfiguration impConfig) :\r\n" + e.Message);
            }
            finally
            {
                // Runs after both success and failure. The state check skips a second Close when
                // the try block has already closed the connection.
                if (msDbConn != null && msDbConn.State != System.Data.ConnectionState.Closed)
                    msDbConn.Close();
            }
        }

        /// <summary>
        /// Calls the output stored procedure once per input row over one open Oracle connection and
        /// returns the number of calls that completed. An empty table still opens the connection,
        /// raises no event and returns 0. A failure at row k leaves the k-1 earlier calls as
        /// executed and reports only the exception.
        /// </summary>
        private int importInputData(DataTable inputData, ImportConfiguration impConfig)
        {
            OracleConnection oracleConn = null;
            try
            {
                //Crea la connessione al database Oracle
                oracleConn = new OracleConnection(OracleConnectionString);

                //Crea il comando
                OracleCommand cmd = oracleConn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = impConfig.output.commandText;
                oracleConn.Open();

                //Esegui la stored procedure
                int importedRows = 0;
                // Output parameter i takes its value from the row column named by
                // input.commandParameters[i]. The two lists therefore pair by position, and the
                // input list needs at least as many entries. Each f.Type must be an OracleDbType
                // member name such as Varchar2, or Enum.Parse throws.
                foreach (DataRow dr in inputData.Rows)
                {
                    //Create command parameters
                    for (int i = 0; i < impConfig.output.commandParameters.Count; i++)
                    {
                        //Leggi i campi
                        Field f = impConfig.output.commandParameters[i];

                        //Determina il tipo di parametro
                        OracleDbType oracleDbType = (OracleDbType)Enum.Parse(typeof(OracleDbType), f.Type);

                        //Create il parametro
                        object value = dr[impConfig.input.commandParameters[i].Name];
                        // Length becomes the parameter size. Parameters are cleared after each
                        // execution, so the next row adds the same names afresh instead of adding
                        // duplicates.
                        cmd.Parameters.Add(f.Name, oracleDbType, f.Length, value, ParameterDirection.Input);
                    }

                    //Esegui il comando
                    cmd.ExecuteNonQuery();

                    //Pulisci la lista di parametri
                    cmd.Parameters.Clear();

                    //Notifica il nuovo record importato
                    importedRows++;
                    // Copying the delegate first means a subscriber removed between the null check
                    // and the call cannot cause a null invocation. With 3 rows, subscribers see
                    // (1, 3), (2, 3) and (3, 3).
                    DataImportEventHandler handler = RecordImported;
                    if (handler != null)
                        handler(this, new DataImportProgressEventArgs(importedRows, inputData.Rows.Count));
                }
                oracleConn.Close();
                return importedRows;
            }
            catch (DALException dalex)
            {
                throw new DALException("Errore DAL!\r\n" + dalex.MyMessage + "\r\n" + dalex.Message);
            }
            catch (Exception e)
            {
                throw new DALException("ERRORE DAL!\r\nErrore cercando di importare i dati dei prodotti delle richieste! \r\nNamespace: Agenti.ProspettoRichieste.DataImporter.DAL - Classe: Importer! - Metodo: ImportProdottiRichieste(Ds_LegacyImport.MercatoPotenzialeDataTable dtMercatoPotenziale, DS_PR.PR_RICHIESTEDataTable dtRichieste):\r\n" + e.Message);
            }
            finally
            {
                if (oracleConn != null && oracleConn.State != System.Data.ConnectionState.Closed)
                    oracleConn.Close();
            }
        }
        #endregion
    }

    #region "Import Classes"
    /// <summary>
    /// Carries the running count and the table's total so subscribers can compute progress; for
    /// example, 2 of 8 is 25 percent.
    /// </summary>
    public class DataImportProgressEventArgs : EventArgs
    {
        public int rowsImported { get; set; } 
        public int totalRows { get; set; }
        public DataImportProgressEventArgs(int rowsImported, int totalRows)
        {
            this.rowsImported = rowsImported;
            this.totalRows = totalRows;
        }
    }

    /// <summary>
    /// Root type for CustomSerializer. Its public settable properties give the XML element names
    /// input and output.
    /// </summary>
    public struct ImportConfiguration
    {
        public DatabaseConfig input { get; set; }
        public DatabaseConfig output { get; set; }
    }

    /// <summary>
    /// One parameter or column entry. Name is a column name on the input side and a parameter name
    /// on the output side, while Type is used only on the output side.
    /// </summary>
    public struct Field
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public int Length { get; set; }
    }

    /// <summary>
    /// commandText holds the query for input and the stored procedure name for output.
    /// </summary>
    public struct DatabaseConfig
    {
        public List<Field> commandParameters { get; set; }
        public string commandText { get; set; }
    }
    #endregion

    #region "Note"
    //Note: Why we need an event data argument and not just an integer? ==> for future developments. what if later we want to show a custom message
    #endregion
}
