/*
 * Integration tests that read databases TestData builds on disk. They cover the time range,
 * events, call states and communication resources of a Firebird parent and one of its split
 * months; forms read from MySQL; forms read from Firebird and older per-form tables; and a
 * database that cannot be opened. Several tests change shared application settings and restore
 * them in finally blocks. The assembly attribute turns off parallel runs so one test's settings
 * cannot affect another test running at the same time.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelbeVan.Tests
{
    public class DatabaseReaderTests
    {
        /// <summary>
        /// LoadEventTables' result goes to a DatabaseParser, whose PopulateDatabaseEvents receives
        /// the same Database object that is returned. The tests then read whatever it set on that
        /// object.
        /// </summary>
        private static Database Load(string path, bool isParent)
        {
            Database database = new Database { Path = path, IsParent = isParent };
            new DatabaseParser(new DatabaseReader().LoadEventTables(database)).PopulateDatabaseEvents(database);
            return database;
        }

        [Fact]
        public void ReadsDateRangesEventsCallStatesAndResources()
        {
            string parent = TestData.CreateParentWithTwoSplitMonths("reader");
            // Turns the MySQL form path off for this test only. The finally block sets it back to
            // true, the value the MySQL forms test relies on without setting it.
            Properties.Settings.Default.UseMySqlForms = false;
            try
            {
                // The expected start and end are fixed by the rows TestData writes into the
                // parent.
                new DatabaseReader().GetFirebirdDatabaseTimeRange(parent, out DateTime start, out DateTime end);
                Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), start);
                Assert.Equal(new DateTime(2026, 12, 4, 11, 30, 0), end);

                Database database = Load(parent, true);
                // Assert.Equal on sequences compares element by element, so the order of the
                // resources is checked as well as their names.
                Assert.Equal(new[] { "Phone 1", "Radio A", "Opic 1" }, database.CommunicationResources.Select(r => r.Name));
                Call[] calls = database.EventItems.OfType<Call>().ToArray();
                Assert.Equal(2, calls.Length);
                Assert.True(calls[0].IsAnswered && !calls[0].IsAlarmed && calls[0].Direction == Direction.Incoming && calls[0].ResourceName == "Phone 1");
                Assert.True(calls[1].Direction == Direction.Outgoing && calls[1].ResourceName == "Radio A" && calls[1].ResourceType == ResourceType.Radio);
                Assert.Equal(new[] { TelemetryType.TwelveLead, TelemetryType.SingleLead }, database.EventItems.OfType<Telemetry>().Select(t => t.TelemetryType).ToArray());
                Assert.Equal(Direction.Incoming, database.EventItems.OfType<Email>().Single().Direction);
                Assert.Equal(Direction.Outgoing, database.EventItems.OfType<Fax>().Single().Direction);

                // The split month is loaded from a year and month subfolder beside the parent,
                // under the split file name, with isParent false.
                Database october = Load(Path.Combine(Path.GetDirectoryName(parent), "2026", "10", DatabaseFinder.SPLIT_DATABASE_FILE_NAME), false);
                Call alarmedCall = october.EventItems.OfType<Call>().Single();
                // The split month holds a single call, which is expected to be alarmed and not
                // answered, the opposite of the parent's first call.
                Assert.True(alarmedCall.IsAlarmed && !alarmedCall.IsAnswered);
            }
            finally
            {
                Properties.Settings.Default.UseMySqlForms = true;
            }
        }

        [Fact]
        public void ReadsMySqlFormsWithTheirSavesValuesAndTimes()
        {
            string parent = TestData.CreateParentWithTwoSplitMonths("mysqlforms");
            TestData.CreateMySqlForms();
            // The reader is expected to return local times, so the saved time stamps are converted
            // with ToLocalTime before comparing.
            DateTime firstSave = TestData.FirstFormSave.ToLocalTime();
            DateTime lastSave = TestData.LastFormSave.ToLocalTime();

            // Expects true when forms exist, with the first and last save as the range.
            Assert.True(new DatabaseReader().GetFormTimeRange(parent, out DateTime formStart, out DateTime formEnd));
            Assert.Equal(firstSave, formStart);
            Assert.Equal(lastSave, formEnd);

            Database database = Load(parent, true);
            FormTemplate template = database.FormTemplates.Single();
            Assert.Equal("Patient Report", template.FormName);
            // Values are sorted before comparing, so the test does not depend on the order the
            // reader lists them in.
            Assert.Equal(new[] { "2", "3", "5" }, template.Fields.Single(f => f.Name == "Priority").Values.OrderBy(v => v));
            FormEvent form = database.EventItems.OfType<FormEvent>().Single(f => f.Id == 10);
            Assert.Equal("3", form.Fields["Priority"]);
            // A field with several values is expected as one string joined by '|'.
            Assert.Equal("Cough|Fever", form.Fields["Symptoms"]);
            // By default a form's start time is its first save.
            Assert.Equal(firstSave, form.StartTime);

            Properties.Settings.Default.FormsUseLastModifiedTime = true;
            try
            {
                // With FormsUseLastModifiedTime set, the same form is expected to start at its
                // last save instead.
                Assert.Equal(lastSave, Load(parent, true).EventItems.OfType<FormEvent>().Single(f => f.Id == 10).StartTime);
            }
            finally
            {
                Properties.Settings.Default.FormsUseLastModifiedTime = false;
            }

            // Loading the same path as a child gives no form templates, so forms are expected only
            // for a parent.
            Assert.Empty(Load(parent, false).FormTemplates);
        }

        [Fact]
        public void ReadsFirebirdAndLegacyFormsWhenUseFirebirdFormsIsSet()
        {
            // A fresh GUID for each row keeps the keys distinct, since the rows refer to each
            // other by these values.
            string templateGuid = Guid.NewGuid().ToString(), formGuid = Guid.NewGuid().ToString();
            string saveGuid = Guid.NewGuid().ToString(), fieldGuid = Guid.NewGuid().ToString();
            DateTime templateDate = new DateTime(2026, 11, 1), saveDate = new DateTime(2026, 12, 5, 10, 0, 0);
            // Builds one template with an instance, a save, a field and its value. It also adds
            // two rows in the older FORM_TEMPLATE table naming FIRST_AID and TRIAGE, but creates
            // and fills a table only for FIRST_AID.
            string path = TestData.CreateFirebirdDatabase(Path.Combine(TestData.Root, "firebirdforms", "forms.gdb"),
                TestData.Insert("FORM_TEMPLATES", templateGuid, 2, "Transfer", null, templateDate, templateDate),
                TestData.Insert("FORM_INSTANCES", formGuid, templateGuid, 2, saveDate),
                TestData.Insert("FORM_SAVE_EVENTS", saveGuid, formGuid, "amy", saveDate, saveDate),
                TestData.Insert("FORM_FIELDS", fieldGuid, saveGuid, "Unit"),
                TestData.Insert("FORM_FIELD_VALUES", Guid.NewGuid().ToString(), fieldGuid, "Medic 7"),
                TestData.Insert("FORM_TEMPLATE", 1, "FIRST_AID"),
                TestData.Insert("FORM_TEMPLATE", 2, "TRIAGE"),
                ("CREATE TABLE FIRST_AID (ID INTEGER, CTIME TIMESTAMP, SOURCE_ID INTEGER, REV INTEGER, CALL_ID INTEGER, INJURY VARCHAR(50))", new object[0]),
                TestData.Insert("FIRST_AID", 4, new DateTime(2026, 12, 6, 13, 0, 0), 0, 1, 0, "Burn|Cut"));

            Properties.Settings.Default.UseFirebirdForms = true;
            try
            {
                Assert.True(new DatabaseReader().GetFormTimeRange(path, out DateTime formStart, out _));
                // saveDate has no kind; the expected start treats it as UTC and converts it to
                // local time.
                Assert.Equal(DateTime.SpecifyKind(saveDate, DateTimeKind.Utc).ToLocalTime(), formStart);

                Database database = Load(path, false);
                // Expects the older templates first, in id order, with FIRST_AID's underscore
                // shown as a space. TRIAGE is listed even though it has no table, and the newer
                // template comes last.
                Assert.Equal(new[] { "FIRST AID", "TRIAGE", "Transfer" }, database.FormTemplates.Select(t => t.FormName));
                // The older table's "Burn|Cut" is expected split on '|' into the template field's
                // values, while the form event keeps it joined.
                Assert.Equal(new[] { "Burn", "Cut" }, database.FormTemplates[0].Fields.Single().Values);
                FormEvent[] forms = database.EventItems.OfType<FormEvent>().ToArray();
                Assert.Equal("Burn|Cut", forms.Single(f => f.Name == "FIRST AID").Fields["INJURY"]);
                Assert.Equal("Medic 7", forms.Single(f => f.Name == "Transfer").Fields["Unit"]);
            }
            finally
            {
                // Restores the default, so later tests read forms without the Firebird path.
                Properties.Settings.Default.UseFirebirdForms = false;
            }
        }

        [Fact]
        public void ADatabaseThatCannotBeOpenedIsDroppedWithItsError()
        {
            // Adds a path under TestData.Root that is never created to the shared global database
            // list.
            Database database = Globals.GlobalDatabaseData.AddDatabaseToList(Path.Combine(TestData.Root, "missing.gdb"), -1, true);

            // Opening is expected to fail with a non-empty error and to remove the database from
            // the shared list, leaving nothing behind for other tests.
            Assert.False(Globals.GlobalDatabaseData.PopulateDatabaseDateRange(database, out string error));
            Assert.NotEmpty(error);
            Assert.DoesNotContain(database, Globals.GlobalDatabaseData.Databases);
        }
    }
}
