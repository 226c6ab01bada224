/*
 * Fixtures shared by both test classes. CreateInput writes a new SQLite file on each call and
 * returns a Jet-form connection string for it. PrepareTarget runs target.sql on the local
 * PostgreSQL server, and ReadTarget reads back the written rows; both use Npgsql directly. The
 * assembly attribute turns off parallel test runs, so tests that reset and read the one persone
 * table do not overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataTransfer.Tests
{
    /// <summary>
    /// The test's own input file (SQLite, read through the Jet stand-in) and the target table and
    /// procedure in the local PostgreSQL (reached through the Oracle stand-in).
    /// </summary>
    public static class Databases
    {
        public const string Oracle = "Server=127.0.0.1;Port=5432;Database=datatransfer;User Id=datatransfer;Password=datatransfer";
        public static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        public static readonly string Job = Path.Combine(Data, "job.xml");

        /// <summary>Writes the rows to a new input file and returns its connection string.</summary>
        public static string CreateInput(params object[][] persone)
        {
            // The GUID name gives each call its own file; only the extension says mdb, while the
            // content is SQLite.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + file))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = "CREATE TABLE persone (nome TEXT, cognome TEXT, eta INTEGER)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO persone VALUES (@nome, @cognome, @eta)";
                foreach (object[] persona in persone)
                {
                    cmd.Parameters.Clear();
                    // Each row is positional: index 0 is nome, 1 is cognome, 2 is eta.
                    cmd.Parameters.AddWithValue("@nome", persona[0]);
                    cmd.Parameters.AddWithValue("@cognome", persona[1]);
                    cmd.Parameters.AddWithValue("@eta", persona[2]);
                    cmd.ExecuteNonQuery();
                }
            }
            // The OleDbConnection that the Importer opens reads only the Data Source part of this
            // string.
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file;
        }

        /// <summary>Creates the target table and procedure, leaving the table empty.</summary>
        public static void PrepareTarget()
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(Oracle))
            {
                conn.Open();
                // The whole script runs as one command, and every test starts from the state it
                // leaves.
                new NpgsqlCommand(File.ReadAllText(Path.Combine(Data, "target.sql")), conn).ExecuteNonQuery();
            }
        }

        public static List<string> ReadTarget()
        {
            List<string> rows = new List<string>();
            using (NpgsqlConnection conn = new NpgsqlConnection(Oracle))
            {
                conn.Open();
                // Ordering by eta fixes the order the tests compare against, e.g. the ages 25, 33,
                // 40 for the three input rows.
                NpgsqlCommand cmd = new NpgsqlCommand("SELECT nome, cognome, eta FROM persone ORDER BY eta", conn);
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    while (reader.Read())
                        rows.Add(reader.GetString(0) + " " + reader.GetString(1) + " " + reader.GetInt32(2));
            }
            return rows;
        }
    }
}
