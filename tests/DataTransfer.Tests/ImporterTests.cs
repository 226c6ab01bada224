/*
 * xUnit tests of Importer over three input rows and a freshly reset target. xUnit builds a new
 * instance for each test, so each test gets its own reset and its own input file. They check the
 * returned count, the rows the procedure writes, the progress events, job lists with and without a
 * blank line, and loading of the XML job file.
 */
using System.Collections.Generic;
using System.IO;
using DataTransfer.DAL;
using Xunit;

namespace DataTransfer.Tests
{
    public class ImporterTests
    {
        private readonly Importer importer;

        public ImporterTests()
        {
            Databases.PrepareTarget();
            importer = new Importer(Databases.CreateInput(
                new object[] { "Mario", "Rossi", 40 },
                new object[] { "Anna", "Bianchi", 25 },
                new object[] { "Luca", "Verdi", 33 }), Databases.Oracle);
        }

        [Fact]
        public void ImportData_Single_CallsTheProcedureOncePerRowAndReportsEachRow()
        {
            List<string> progress = new List<string>();
            // The handler runs during the import call, so the list is complete once
            // ImportData_Single returns.
            importer.RecordImported += (sender, e) => progress.Add(e.rowsImported + " di " + e.totalRows);

            Assert.Equal(3, importer.ImportData_Single(Databases.Job));

            Assert.Equal(new[] { "Anna Bianchi 25", "Luca Verdi 33", "Mario Rossi 40" }, Databases.ReadTarget());
            // rowsImported counts up from 1 while totalRows stays at the row count.
            Assert.Equal(new[] { "1 di 3", "2 di 3", "3 di 3" }, progress);
        }

        [Fact]
        public void ImportData_Multiple_ReturnsTheTotalAndABlankLineEndsTheBatch()
        {
            string list = Path.GetTempFileName();
            File.WriteAllLines(list, new[] { Databases.Job, Databases.Job });
            // The same job listed twice imports its three rows twice: 3 + 3 = 6.
            Assert.Equal(6, importer.ImportData_Multiple(list));
            Assert.Equal(6, Databases.ReadTarget().Count);

            Databases.PrepareTarget();
            File.WriteAllLines(list, new[] { Databases.Job, "", Databases.Job });
            // A blank line makes the whole call throw DALException rather than return a partial
            // total.
            Assert.Throws<DALException>(() => importer.ImportData_Multiple(list));
            // The job before the blank line stays written.
            Assert.Equal(3, Databases.ReadTarget().Count);
        }

        [Fact]
        public void LoadConfiguration_ReadsTheJobThatSerializeObjectWritesBack()
        {
            ImportConfiguration job = importer.LoadConfiguration(Databases.Job);
            Assert.Equal("importa_persona", job.output.commandText);
            Assert.Equal("p_eta", job.output.commandParameters[2].Name);
            // Type holds the type name as a string, not a Type object.
            Assert.Equal("Int32", job.output.commandParameters[2].Type);
            Assert.Equal(50, job.input.commandParameters[0].Length);

            CustomSerializer serializer = new CustomSerializer();
            ImportConfiguration copy = (ImportConfiguration)serializer.DeserializeObject(serializer.SerializeObject(job));
            Assert.Equal(job.input.commandText, copy.input.commandText);
            // The lists are compared element by element with each parameter's Equals.
            Assert.Equal(job.output.commandParameters, copy.output.commandParameters);
        }

        [Fact]
        public void LoadConfiguration_RefusesADocumentWithADtd()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<?xml version=\"1.0\"?><!DOCTYPE ImportConfiguration [<!ENTITY x \"y\">]><ImportConfiguration />");
            DALException ex = Assert.Throws<DALException>(() => importer.LoadConfiguration(file));
            Assert.Contains("deserializzazione", ex.MyMessage);
        }
    }
}
