using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Telranor.Forms;
using Telranor.Printing;
using Xunit;

namespace WelbeVan.Tests.FormViewer
{
    public class FormStorageTests
    {
        /// <summary>
        /// Builds a new template with two fields and an instance holding one save event, with
        /// Priority 4 and Symptoms "Cough|Fever".
        /// </summary>
        private static FormInfo NewForm(string formName)
        {
            // The fixed creation date lets the Firebird test find the stored value again later.
            FormTemplate template = new FormTemplate { IsNewTemplate = true, Guid = Guid.NewGuid(), Revision = 1, FormName = formName, DateCreated = new DateTime(2026, 11, 2, 9, 0, 0) };
            template.Fields.Add(new Field { Name = "Priority" });
            template.Fields.Add(new Field { Name = "Symptoms" });
            FormInfo formInfo = new FormInfo
            {
                Template = template,
                Data = new FormInstance { Guid = Guid.NewGuid(), TemplateGuid = template.Guid, TemplateRevision = template.Revision, DateAdded = DateTime.UtcNow }
            };
            // Priority is the only required field, and the MySQL test reads that list back.
            formInfo.RequiredFields.Add("Priority");
            formInfo.AddSaveEvent(new Dictionary<string, string> { { "Priority", "4" }, { "Symptoms", "Cough|Fever" } }, "amy");
            return formInfo;
        }

        /// <summary>
        /// Loads the event tables, parses them into events, and returns the single form event with
        /// the given name. Single throws when the name occurs zero times or more than once, so
        /// every caller must use a name that occurs exactly once.
        /// </summary>
        private static FormEvent ReadWithWelbeVan(string databasePath, bool isParent, string formName)
        {
            Database database = new Database { Path = databasePath, IsParent = isParent };
            new DatabaseParser(new DatabaseReader().LoadEventTables(database)).PopulateDatabaseEvents(database);
            return database.EventItems.OfType<FormEvent>().Single(f => f.Name == formName);
        }

        [Fact]
        public void AFormSavedToMySqlIsReadBackByIdAndGuidAndChartedByWelbeVan()
        {
            // A random suffix keeps the name unique on the shared MySQL server across runs,
            // because ReadWithWelbeVan expects exactly one form with this name.
            string formName = "Viewer MySQL " + Guid.NewGuid().ToString("N").Substring(0, 8);
            FormInfo saved = NewForm(formName);
            MySqlDatabaseManager database = new MySqlDatabaseManager();
            Assert.True(database.Initialize("127.0.0.1"));
            Assert.True(database.SaveForm(saved));

            // LoadForm accepts either the numeric id that SaveForm assigned or the guid as text.
            FormInfo byId = database.LoadForm(saved.Data.Id);
            FormInfo byGuid = database.LoadForm(saved.Data.Guid.ToString());
            Assert.Equal("Cough|Fever", byId.GetCurrentValues()["Symptoms"]);
            Assert.Equal(new[] { "Priority" }, byGuid.RequiredFields.ToArray());
            // The guid of a save event leads back to the guid of its form.
            Assert.Equal(saved.Data.Guid.ToString(), database.GetFormGuidBySaveEventGuid(saved.Data.SaveEvents[0].Guid.ToString()));

            // The new Firebird file holds no forms. The form therefore comes from MySQL, since
            // UseFirebirdForms is off, the state the Firebird test restores.
            string parent = TestData.CreateFirebirdDatabase(Path.Combine(TestData.Root, "viewer-mysql", "main.gdb"));
            FormEvent formEvent = ReadWithWelbeVan(parent, true, formName);
            Assert.Equal(saved.Data.Id, formEvent.Id);
            Assert.Equal("4", formEvent.Fields["Priority"]);
            Assert.Equal("Cough|Fever", formEvent.Fields["Symptoms"]);
        }

        [Fact]
        public void AFormSavedToFirebirdIsReadBackByGuidAndChartedByWelbeVan()
        {
            string path = TestData.CreateFirebirdDatabase(Path.Combine(TestData.Root, "viewer-firebird", "forms.gdb"));
            FormInfo saved = NewForm("Transfer");
            FirebirdDatabaseManager database = new FirebirdDatabaseManager();
            Assert.True(database.Initialize(path));
            Assert.True(database.SaveForm(saved));
            // A second save event. The current values follow the latest save, so Priority reads 1
            // rather than 4.
            saved.AddSaveEvent(new Dictionary<string, string> { { "Priority", "1" }, { "Symptoms", "Cough|Fever" } }, "bob");
            Assert.True(database.SaveForm(saved));

            FormInfo loaded = database.LoadForm(saved.Data.Guid.ToString());
            // Both save events are kept, not just the latest.
            Assert.Equal(2, loaded.Data.SaveEvents.Count);
            Assert.Equal("1", loaded.GetCurrentValues()["Priority"]);

            // The stored revision of the template is kept when a changed copy of it is opened.
            saved.Template.FormName = "Transfer (changed)";
            saved.Template.DateCreated = DateTime.UtcNow;
            // The template is saved again after its name and date have changed.
            Assert.True(database.SaveTemplate(saved));
            using (FbConnection connection = new FbConnection(TestData.FirebirdConnectionString(path)))
            using (FbCommand command = new FbCommand("SELECT FORM_NAME, DATE_CREATED FROM FORM_TEMPLATES", connection))
            {
                connection.Open();
                using (FbDataReader reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    // Both sides turn the DateTime into text the same way, so the comparison holds
                    // in any culture. The stored name and date are still those of the first save.
                    Assert.Equal("Transfer " + new DateTime(2026, 11, 2, 9, 0, 0), reader.GetString(0) + " " + reader.GetDateTime(1));
                    // There is only one row, so the changed template added no new revision.
                    Assert.False(reader.Read());
                }
            }

            // With this flag on, a database that is not a parent reads its forms from its own
            // Firebird file. It is turned off in finally because Settings.Default is shared with
            // other tests.
            Properties.Settings.Default.UseFirebirdForms = true;
            try
            {
                Assert.Equal("1", ReadWithWelbeVan(path, false, "Transfer").Fields["Priority"]);
            }
            finally
            {
                Properties.Settings.Default.UseFirebirdForms = false;
            }
        }

        [Fact]
        public void AFormIsCachedWhileTheServerIsOutOfReachAndUploadedLater()
        {
            FormInfo formInfo = NewForm("Viewer Cache");
            MySqlDatabaseManager unreachable = new MySqlDatabaseManager();
            // This host name never resolves, so Initialize fails.
            Assert.False(unreachable.Initialize("unreachable.invalid"));

            // Store still reports success and sets cachedLocally when the form goes to a local
            // file instead of the server.
            Assert.True(FormCache.Store(unreachable, formInfo, out bool cachedLocally));
            Assert.True(cachedLocally);
            // The cache file is named after the guid of the form instance.
            string cachedFile = Path.Combine(Paths.GetCacheDirectory(), formInfo.Data.Guid + ".xml");
            Assert.True(File.Exists(cachedFile));

            MySqlDatabaseManager database = new MySqlDatabaseManager();
            database.Initialize("127.0.0.1");
            // Upload sends the cached form to the reachable server and deletes its file.
            FormCache.Upload(database);
            Assert.False(File.Exists(cachedFile));
            Assert.Equal("4", database.LoadForm(formInfo.Data.Guid.ToString()).GetCurrentValues()["Priority"]);
        }

        [Fact]
        public void WritesTheFormAsAnHl7Message()
        {
            // The name contains a pipe, the HL7 field separator, so escaping is tested.
            FormInfo formInfo = NewForm("Report|A");

            // Every segment ends in a carriage return. The last one is trimmed so that Split
            // yields no empty final element.
            string[] segments = Hl7Message.Create(formInfo, new DateTime(2026, 12, 1, 10, 30, 0)).TrimEnd('\r').Split('\r');

            Assert.Equal("MSH|^~\\&|FormViewer||||20261201103000||ORU^R01|" + formInfo.Data.Guid + "|P|2.5", segments[0]);
            // The pipe in the form name appears as \F\, and the name sits in the second component,
            // after ^.
            Assert.Equal("OBR|1|" + formInfo.Data.Guid + "||^Report\\F\\A|||20261201103000", segments[1]);
            Assert.Equal("OBX|1|TX|^Priority||4||||||F", segments[2]);
            // The pipe between the two symptoms becomes ~, the HL7 repetition separator, so the
            // values are sent as repeats.
            Assert.Equal("OBX|2|TX|^Symptoms||Cough~Fever||||||F", segments[3]);
        }

        [Fact]
        public void ReadsThePrinterListFromItsXmlFile()
        {
            string configPath = Path.Combine(TestData.Root, "printers.xml");
            Directory.CreateDirectory(TestData.Root);
            File.WriteAllText(configPath, "<Config><Printers><Printer Id=\"3\" Name=\"Front Desk\" /><Printer Id=\"7\" Name=\"Ward B\" Server=\"print01\" /></Printers></Config>");

            PrinterLibrary printerLibrary = new PrinterLibrary();
            printerLibrary.LoadPrinters(configPath);

            // The first printer has no Server attribute, so its line ends in a space: the server
            // reads as empty.
            Assert.Equal(new[] { "3 Front Desk ", "7 Ward B print01" }, printerLibrary.Printers.Select(p => p.Id + " " + p.Name + " " + p.Server).ToArray());
        }
    }
}
