/*
 * Tests each provider through ConnectionFactory, the way a caller uses it, against the sample
 * folders. Each test opens a connection with TestData.Open (provider name, folder, NameMode),
 * reads catalogue tables, cursors and data tables, and closes the connection in a finally block so
 * a failed assertion still releases it. The expected names, counts and orders are the sample
 * data's contents. If a sample file is changed, the tests that read it must change with it.
 */
using System;
using System.Collections;
using System.IO;
using Sage.Data;
using NUnit.Framework;

namespace Sage.Data.Pervasive.Transactional
{
    /// <summary>
    /// One test a job, through ConnectionFactory as a caller uses it, on the sample.
    /// </summary>
    [TestFixture]
    public class ProviderTests
    {
        /// <summary>
        /// This is the sample folder shared by the read-only tests. CreateFile writes into the
        /// folder that TestData.Copy returns for it, and deletes that folder at the end.
        /// </summary>
        private static readonly String Company = TestData.Sample ("Construction Sample Data");

        [Test] public void Providers ()
        {
            // AreEquivalent ignores order, so the providers may be listed in any order. An unknown
            // provider name must throw ArgumentException rather than return a connection.
            CollectionAssert.AreEquivalent (
                new String [] { "Accounting Data", "Estimating Data", "Estimating Database", "System" },
                ConnectionFactory.Providers);
            Assert.Throws<ArgumentException> (() => ConnectionFactory.CreateConnection ("Bogus"));
        }

        [Test] public void SystemTables ()
        {
            // For the System provider, "local" is passed as the folder as it stands, not through
            // TestData.Sample.
            IDataConnection con = TestData.Open ("System", "local", NameMode.Ntfs);
            try
            {
                // IsSubsetOf lets the catalogue hold tables beyond these ten.
                CollectionAssert.IsSubsetOf (new String [] {
                    "NAM_TS_FILE_TYPES", "FLD_TS_FIELDS", "FLD_TS_CUSTOM_LISTS", "ZZ_FILE_SCAN_SYSTEM",
                    "ZZ_FILE_SCAN_DEFAULT", "ZZ_FILE_SCAN_REPORT_MENU", "ZZ_TABLE_FILE_SCAN_DEFAULT",
                    "SYSTEM_DCT_FILE_DEFS", "DEFAULT_DCT_RECORD_DEFS", "ZZ_DEFAULT_DCT_FIELD_DEFS" },
                    TestData.TableNames (con));
                // AreEqual also checks order, so the file types must come back in exactly this
                // order.
                CollectionAssert.AreEqual (new String [] { "GLT", "LOG", "PAY", "REC" },
                    TestData.Column (con, "NAM_TS_FILE_TYPES", "FILE_TYPE"));

                IDataCursor menus = con.CreateCursor ("ZZ_FILE_SCAN_REPORT_MENU");
                ArrayList tags = new ArrayList ();
                // The loop ends when a fetch returns false. TAG holds an object array, and only
                // its first element is read.
                for (Boolean next = menus.FetchFirst (); next; next = menus.FetchNext ())
                    tags.Add (menus.RecordBuffer ["FILENAME"] + ":" + ((Object []) menus.RecordBuffer ["TAG"]) [0]);
                CollectionAssert.AreEqual (new String [] { "GLUSER:User", "GL:System" }, tags);

                // Secure defs: GLT has two, PAY none, DATABASE one, ESTIMATE none. A count keeps a
                // new cursor before the first row and a walked-out one past the last.
                IDataCursor secure = con.CreateCursor ("SYSTEM_DCT_SECURE_DEFS");
                Assert.AreEqual (3, secure.RecordCount);
                // FetchNext on a cursor that has not fetched yet lands on the first row, GL_POST.
                Assert.IsTrue (secure.FetchNext ());
                Assert.AreEqual ("GL_POST", secure.RecordBuffer ["NAME"]);
                while (secure.FetchNext ()) { }
                Assert.AreEqual (3, secure.RecordCount);
                // After the walk has run past the last row, FetchPrevious returns that last row,
                // DB_EDIT.
                Assert.IsTrue (secure.FetchPrevious ());
                Assert.AreEqual ("DB_EDIT", secure.RecordBuffer ["NAME"]);
                // FetchEQ matches on the two key fields set here. The pair FILE_ID 2, SECURE_ID 1
                // matches no row, so the fetch returns false.
                secure.RecordBuffer ["FILE_ID"] = 2;
                secure.RecordBuffer ["SECURE_ID"] = 1;
                Assert.IsFalse (secure.FetchEQ ());
                secure.Close ();
            }
            finally
            {
                con.Close ();
            }
        }

        [Test] public void AccountingTables ()
        {
            IDataConnection con = TestData.Open ("Accounting Data", Company, NameMode.Ntfs);
            try
            {
                // Only GLT and PAY have a location row. They may come in either order.
                CollectionAssert.AreEquivalent (new String [] { "GLT", "PAY" },
                    TestData.Column (con, "CTL_TS_FILE_LOCATIONS", "FILE_ABBR"));
                // PAY files are sent to Payables; LOG files have no dictionary and are not scanned.
                CollectionAssert.AreEqual (new String [] { Company, Path.Combine (Company, "Payables") },
                    TestData.Column (con, "ZZ_FILE_SCAN_DATA", "DIRECTORY"));
                // There is one table per header and per record, named <abbr>_H00n and <abbr>_R00n.
                // GLT has one header and two records, and PAY has one record, giving four names.
                CollectionAssert.AreEqual (new String [] { "GLT_H001", "GLT_R001", "GLT_R002", "PAY_R001" },
                    TestData.Column (con, "ZZ_TABLE_FILE_SCAN_DATA", "FILENAME"));
                // Record definitions come in file order, then record order: GLT's two records,
                // then PAY's one.
                CollectionAssert.AreEqual (new String [] { "TRANSACTIONS", "BUDGETS", "INVOICES" },
                    TestData.Column (con, "DATA_DCT_RECORD_DEFS", "NAME"));
                CollectionAssert.AreEqual (new String [] { "Open", "Posted", "Void", "Yes", "No" },
                    TestData.Column (con, "DATA_DCT_ITEM_ALPHAS", "VALUE"));

                // Record ids are 1-based positions in the dictionary. So FILE_ID 1 with RECORD_ID
                // 2 is GLT's second record.
                IDataCursor records = con.CreateCursor ("DATA_DCT_RECORD_DEFS");
                records.RecordBuffer ["FILE_ID"] = 1;
                records.RecordBuffer ["RECORD_ID"] = 2;
                Assert.IsTrue (records.FetchEQ ());
                Assert.AreEqual ("BUDGETS", records.RecordBuffer ["NAME"]);
                records.Close ();

                // An item of the second field that has items, found by its whole key, keeps its place over RecordCount.
                IDataCursor items = con.CreateCursor ("DATA_DCT_ITEM_ALPHAS");
                // Five items: three for one field, then Yes and No for another.
                Assert.AreEqual (5, items.RecordCount);
                Assert.IsTrue (items.FetchNext ());
                Assert.AreEqual ("Open", items.RecordBuffer ["VALUE"]);
                // The whole key is set here. The earlier FetchNext leaves the buffer on "Open", so
                // the fetch must look up the new key values rather than keep the current row.
                items.RecordBuffer ["FILE_ID"] = 1;
                items.RecordBuffer ["FIELD_ID"] = 9;
                items.RecordBuffer ["ITEM_ID"] = 2;
                Assert.IsTrue (items.FetchEQ ());
                Assert.AreEqual ("No", items.RecordBuffer ["VALUE"]);
                // Neither reading RecordCount nor calling FetchCurrent may move the cursor off the
                // row found by FetchEQ.
                Assert.AreEqual (5, items.RecordCount);
                Assert.IsTrue (items.FetchCurrent ());
                Assert.AreEqual ("No", items.RecordBuffer ["VALUE"]);
                // Back from the end to the last item; field 1 has no items to find.
                while (items.FetchNext ()) { }
                Assert.AreEqual (5, items.RecordCount);
                Assert.IsTrue (items.FetchPrevious ());
                Assert.AreEqual ("No", items.RecordBuffer ["VALUE"]);
                // Only FIELD_ID changes here. FILE_ID 1 and ITEM_ID 2 are kept from the earlier
                // lookup.
                items.RecordBuffer ["FIELD_ID"] = 1;
                Assert.IsFalse (items.FetchEQ ());
                items.Close ();
            }
            finally
            {
                con.Close ();
            }
        }

        /// <summary>
        /// Each mode builds table names from a different text of the same GLT record and header, on
        /// the data file Current.GLT. Only the name changes; the rows are the same.
        /// </summary>
        [TestCase (NameMode.DictList, "TRANSACTIONS", "PERIOD")]
        [TestCase (NameMode.DictItem, "Transactions", "Period")]
        [TestCase (NameMode.DictAlt, "Journal entries", "Fiscal period")]
        public void AccountingRows (NameMode mode, String record, String header)
        {
            IDataConnection con = TestData.Open ("Accounting Data", Company, mode);
            try
            {
                // Int32 values pass only because the dictionary's TYPE gives ENTRY and PERIOD_ID
                // an integer column. String columns holding "1" would fail AreEqual.
                CollectionAssert.AreEqual (new Int32 [] { 1, 2, 3 },
                    TestData.Column (con, "Current_GLT_" + record, "ENTRY"));
                CollectionAssert.AreEqual (new Int32 [] { 1, 2 },
                    TestData.Column (con, "Current_GLT_" + header, "PERIOD_ID"));
            }
            finally
            {
                con.Close ();
            }
        }

        [Test] public void DefaultNamingListsNoIOTable ()
        {
            IDataConnection con = TestData.Open ("Accounting Data", Company, NameMode.Ntfs);
            try
            {
                // In Ntfs naming, no catalogue row may have the table type DATA_IO_FILE.
                CollectionAssert.DoesNotContain (TestData.Column (con.Schema.Tables (), "TABLE_TYPE"), "DATA_IO_FILE");
            }
            finally
            {
                con.Close ();
            }
        }

        [Test] public void CreateFile ()
        {
            // CreateFile writes files, so it runs on a copy of the sample, and the copy is deleted
            // in finally.
            String company = TestData.Copy (Company);
            IDataConnection con = TestData.Open ("Accounting Data", company, NameMode.DictList);
            try
            {
                con.CreateFile (Path.Combine (company, "New.GLT"),
                    Sage.Configuration.Paths.ResolveUrl ("tsPath://Accounting.Dictionaries/GLT.DCT"));
                // The new file is named New.GLT. It must show up in the file scan, and its
                // TRANSACTIONS table must exist with no rows.
                CollectionAssert.Contains (TestData.Column (con, "ZZ_FILE_SCAN_DATA", "FILENAME"), "New");
                Assert.AreEqual (0, con.CreateCursor ("New_GLT_TRANSACTIONS").RecordCount);
            }
            finally
            {
                con.Close ();
                Directory.Delete (company, true);
            }

            // The sample's estimates name their dictionary by a relative path, so a new folder
            // holds the new file alone.
            String estimates = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ())).FullName;
            con = TestData.Open ("Estimating Data", estimates, NameMode.DictList);
            try
            {
                // The dictionary is passed by a bare name, ESTIMATE.DCT, so this checks that a
                // relative dictionary path is resolved. The new PEE file must come up empty.
                con.CreateFile (Path.Combine (estimates, "NEW.PEE"), "ESTIMATE.DCT");
                CollectionAssert.Contains (TestData.Column (con, "ZZ_FILE_SCAN_DATA", "FILENAME"), "NEW");
                Assert.AreEqual (0, con.CreateCursor ("NEW_PEE_ITEMS").RecordCount);
            }
            finally
            {
                con.Close ();
                Directory.Delete (estimates, true);
            }
        }

        [Test] public void EstimatingRows ()
        {
            IDataConnection con = TestData.Open ("Estimating Data", TestData.Sample ("Estimates"), NameMode.DictList);
            try
            {
                // JOB1.PEE's ITEMS rows must come back in order with integer item numbers.
                CollectionAssert.AreEqual (new Int32 [] { 1, 2, 3 }, TestData.Column (con, "JOB1_PEE_ITEMS", "ITEM_NO"));
            }
            finally
            {
                con.Close ();
            }

            con = TestData.Open ("Estimating Database", TestData.Sample ("Estimating Database"), NameMode.DictList);
            try
            {
                Assert.AreEqual (3, TestData.Column (con, "PRICES_DAT_PARTS", "PART").Count);
                // This table name nests a control table, CTL_TS_COMPANY_INFORMATION, under the
                // EMBED.BOS file; it holds one row.
                CollectionAssert.AreEqual (new String [] { "Attached company" },
                    TestData.Column (con, "EMBED_BOS_CTL_TS_COMPANY_INFORMATION", "DESCRIPTION"));
            }
            finally
            {
                con.Close ();
            }

            // A folder that does not exist must make both estimating providers throw
            // ArgumentException when opening.
            foreach (String provider in new String [] { "Estimating Data", "Estimating Database" })
                Assert.Throws<ArgumentException> (() => TestData.Open (provider, TestData.Sample ("Missing"), NameMode.Ntfs));
        }

        [TestCase ("System", "local")]
        [TestCase ("Accounting Data", "Construction Sample Data")]
        [TestCase ("Estimating Data", "Estimates")]
        [TestCase ("Estimating Database", "Estimating Database")]
        public void Transactions (String provider, String folder)
        {
            IDataConnection con = TestData.Open (provider, provider == "System" ? folder : TestData.Sample (folder), NameMode.Ntfs);
            try
            {
                // A new transaction is begun for each call. Commit and Rollback must both succeed
                // on every provider, even though nothing was written.
                con.BeginTransaction ().Commit ();
                con.BeginTransaction ().Rollback ();
            }
            finally
            {
                con.Close ();
            }
        }

        [Test] public void CloseBreaksCursor ()
        {
            IDataConnection con = TestData.Open ("Accounting Data", Company, NameMode.DictList);
            // The cursor is created before the connection closes. Closing the connection must
            // leave it Broken, and any fetch after that throws InvalidOperationException.
            IDataCursor cursor = con.CreateCursor ("Current_GLT_TRANSACTIONS");
            con.Close ();

            Assert.AreEqual (CursorState.Broken, cursor.State);
            Assert.Throws<InvalidOperationException> (() => cursor.FetchFirst ());
        }
    }
}
