/*
 * Checks the rules the provider jobs rest on, directly on the helper classes without opening a
 * connection: tsPath url resolution, scans of a missing folder, row buffer fields and DBNull
 * reads, refusal of duplicate table names, and index numbering. Cursors here are given null as
 * their connection.
 */
using System;
using System.Data;
using System.IO;
using Sage.Configuration;
using Sage.Data;
using NUnit.Framework;

namespace Sage.Data.Pervasive.Transactional
{
    /// <summary>
    /// The rules the jobs rest on: path urls, file scans, row buffers, the table catalogue and index checks.
    /// </summary>
    [TestFixture]
    public class RuleTests
    {
        [Test] public void ResolveUrl ()
        {
            Assert.AreEqual ("plain/path", Paths.ResolveUrl ("plain/path"));
            Assert.AreEqual (Path.Combine (AppContext.BaseDirectory, "Accounting", "Dictionaries", "GLT.DCT"),
                Paths.ResolveUrl ("tsPath://Accounting.Dictionaries/GLT.DCT"));
            Assert.AreEqual (Path.Combine (AppContext.BaseDirectory, "Estimating", "Dictionaries"),
                Paths.EstimatingPaths.DictionariesFolder);
            Assert.Throws<ArgumentException> (() => Paths.ResolveUrl ("tsPath://Accounting.Nothing"));
            Assert.Throws<ArgumentException> (() => Paths.ResolveUrl ("tsPath://Environment.TS_NOT_SET/x"));
        }

        [Test] public void ScanOfMissingFolderIsEmpty ()
        {
            FileScanner scanner = new FileScanner ();
            // A missing folder gives an empty result, not an exception.
            scanner.AddSpecification (Path.Combine (AppContext.BaseDirectory, "Missing"), "*.DCT");
            Assert.AreEqual (0, scanner.Scan ().Length);
        }

        [Test] public void RowBufferFields ()
        {
            DataTableCursor cursor = new DataTableCursor (null, Tables.SystemFileTypesTable ("TYPES"));
            IDataRecordBuffer buffer = new FileScanCursor (null, new FileScanner ()).RecordBuffer;

            // TAG is internal: reached by name, left out of the ordinals.
            Assert.AreEqual (9, buffer.FieldSchema.FieldCount);
            // Because TAG is left out of the ordinals, it sits at number 10, after the nine
            // visible fields 0 to 8. Number 11 lies past it and is out of range.
            Assert.AreEqual (10, buffer.FieldSchema.GetFieldNum ("TAG"));
            Assert.IsNull (buffer ["TAG"]);
            Assert.Throws<IndexOutOfRangeException> (() => buffer.FieldSchema.GetFieldNum ("NOPE"));
            Assert.Throws<IndexOutOfRangeException> (() => { Object o = buffer [11]; });

            // A DBNull reads as an empty string, 0 or false.
            Assert.AreEqual (String.Empty, cursor.GetString (1));
            // Column 1 is DBNull here, as the GetString check above shows; read as Int32 it gives
            // 0.
            Assert.AreEqual (0, cursor.GetInt32 (1));
            Assert.IsFalse (cursor.GetBoolean (2));
        }

        [Test] public void SchemaNamesAreUnique ()
        {
            DatabaseManager db = new DatabaseManager ("TEST", null);
            db.AddTable (new DataTable ("A"));

            // The duplicate is refused and not kept: ZZ_SCHEMA_TABLES and A stay.
            Assert.Throws<ConstraintException> (() => db.AddTable (new DataTable ("A")));
            // The count is 2 because the catalogue lists its own ZZ_SCHEMA_TABLES table along with
            // A.
            Assert.AreEqual (2, TestData.Column (db.Tables (), "TABLE_NAME").Count);
        }

        [Test] public void IndexNumbers ()
        {
            IDataCursor cursor = new DataTableCursor (null, Tables.SystemFileTypesTable ("TYPES"));

            // Column ordinal 0 carries index 0, and ordinal 1 carries no index, which reads as -1.
            // Ordinal 2 lies past the columns and throws, and Index 1 is refused because index 0
            // is the only one.
            Assert.AreEqual (0, cursor.IndexSchema.GetIndexNumByOrdinal (0));
            Assert.AreEqual (-1, cursor.IndexSchema.GetIndexNumByOrdinal (1));
            Assert.AreEqual ("FILE_TYPE", cursor.IndexSchema.GetIndexName (0));
            Assert.Throws<ArgumentOutOfRangeException> (() => cursor.IndexSchema.GetIndexNumByOrdinal (2));
            Assert.Throws<ArgumentOutOfRangeException> (() => cursor.Index = 1);

            // FetchEQ on index 0 looks LOG up by FILE_TYPE, and then its column 2 reads true.
            // Index -1 leaves the cursor with no index, so FetchEQ has no key to match and throws.
            cursor.RecordBuffer [0] = "LOG";
            Assert.IsTrue (cursor.FetchEQ ());
            Assert.IsTrue (cursor.RecordBuffer.GetBoolean (2));
            cursor.Index = -1;
            Assert.Throws<InvalidOperationException> (() => cursor.FetchEQ ());
        }
    }
}
