/*
 * Test helpers that find sample folders under the output folder, open connections, read one field
 * from every row of a table or cursor, and copy a sample tree to a fresh temporary folder.
 */
using System;
using System.Collections;
using System.IO;
using Sage.Data;

namespace Sage.Data.Pervasive.Transactional
{
    /// <summary>
    /// Opens connections on the sample and reads tables through them, as a caller would.
    /// </summary>
    internal static class TestData
    {
        public static String Sample (String folder)
        {
            return Path.Combine (AppContext.BaseDirectory, "Data", folder);
        }

        public static IDataConnection Open (String provider, String dbq, NameMode mode)
        {
            IDataConnection con = ConnectionFactory.CreateConnection (provider);
            con.DatabaseQualifier = dbq;
            con.NamingMode = mode;
            con.Open ();
            return con;
        }

        /// <summary>
        /// The values of one field, row by row.
        /// </summary>
        public static ArrayList Column (IDataCursor cursor, String field)
        {
            ArrayList values = new ArrayList ();
            // FetchFirst returning false on an empty table leaves the list empty, and the loop
            // ends when FetchNext returns false.
            for (Boolean next = cursor.FetchFirst (); next; next = cursor.FetchNext ())
                values.Add (cursor.RecordBuffer [field]);
            // The cursor is closed here, so a cursor passed in must not be used again afterwards.
            cursor.Close ();
            return values;
        }

        public static ArrayList Column (IDataConnection con, String table, String field)
        {
            return Column (con.CreateCursor (table), field);
        }

        public static ArrayList TableNames (IDataConnection con)
        {
            return Column (con.Schema.Tables (), "TABLE_NAME");
        }

        /// <summary>
        /// Copies a sample folder, with its subfolders, to a new temporary folder.
        /// </summary>
        public static String Copy (String folder)
        {
            String target = Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ());
            // Each subfolder maps to its target by swapping the folder prefix, so "C:\s\a\b"
            // becomes target plus "\a\b".
            foreach (String dir in Directory.GetDirectories (folder, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory (dir.Replace (folder, target));
            // Needed when the sample has no subfolders, because then the loop above never creates
            // the target.
            Directory.CreateDirectory (target);
            foreach (String file in Directory.GetFiles (folder, "*", SearchOption.AllDirectories))
                File.Copy (file, file.Replace (folder, target));
            return target;
        }
    }
}
