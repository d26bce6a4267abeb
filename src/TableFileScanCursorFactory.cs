using System;
using System.Collections;
using System.IO;
using Sage.Data.Pervasive.Internal;
using Sage.Data;

namespace Sage.Data.Pervasive.Transactional
{
	/*
     * DESCRIPTION:
     * This class is an implementation of ICursorFactory and provides the 
     * IDataConnection.CreateCursor function with the ability to create 
     * cursors that correspond to records returned from a FileScanner object. 
     */
    /// <summary>
    /// This class is an implementation of ICursorFactory and provides the 
    /// IDataConnection.CreateCursor function with the ability to create 
    /// cursors that correspond to records returned from a FileScanner object. 
    /// </summary>
    internal class TableFileScanCursorFactory
         : ICursorFactory
    {
        /// <summary>
        /// This factory publishes one pseudo-table type to the database. 
        /// This is it's name. 
        /// </summary>
        private const String TableType = "TABLE_FILE_SCANNER";

        /// <summary>
        /// The parent connection required by this factory. 
        /// </summary>
        private IDataConnection _con;
        /// <summary>
        /// A collection of scanners that this factory publishes via this.GetTables(). 
        /// </summary>
        private Hashtable _scanners;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="con">The cnnection that will handle the CreateCursor request.</param>
        public TableFileScanCursorFactory (IDataConnection con)
            : base ()
        {
            // The first parameter is required when issuing a create cursor request. 
            _con = con;
            _scanners = new Hashtable ();
        }

        /// <summary>
        /// Add a new table mapping.
        /// </summary>
        /// <param name="tableName">The pseudo-table name.</param>
        /// <param name="fileScanTableName">The name of a table used to drive the fill.</param>
        /// <param name="dataFiles">File data or file dictionary?</param>
        public void Add (String tableName, String fileScanTableName, Boolean dataFiles)
        {
            // Each table name may be mapped only once; Hashtable.Add throws ArgumentException on a
            // duplicate key. The value is a two-slot array, driving table name then the
            // data-or-dictionary flag, which CursorFactory unpacks by position.
            _scanners.Add (tableName, new Object [] { fileScanTableName, dataFiles });
        }

        /// <summary>
        /// Builds file definitions for data file scanning. 
        /// </summary>
        /// <param name="scanner">The FileScanner object that will be populated.</param>
        /// <param name="buffer">The buffer pulled directly from the filter table that
        /// contains the form, extension, directory, and identifier with which to append
        /// to the scanner object.</param>
        private void AddDataFileSpecs (FileScanner scanner, IDataRecordBuffer buffer)
        {
            String form = (String)buffer ["FILENAME"];
            String extn = (String)buffer ["EXTENSION"];
            String directory = (String)buffer ["DIRECTORY"];
            Object [] t = (Object [])buffer ["TAG"];
            // The second slot of the TAG array picks the file stem: when true the extension names
            // the files, otherwise the form does. The folder name below always uses both.
            Boolean formAsFile = (Boolean)t [1];
            Object [] usrData;
            String parentDirectory;
            String xfileSpec;
            String dfileSpec;
                        
            // Data file matches carry only the FILE_ID, while dictionary matches carry a longer
            // array; consumers must read the user data to match the scan kind.
            usrData = new Object [] { buffer ["FILE_ID"] };
            
            // Files live under DIRECTORY\PVData\<form>_<extn>. For example, form "AP" and
            // extension "PAY" in "C:\DB" give "C:\DB\PVData\AP_PAY".
            parentDirectory = String.Format ("{0}_{1}", form, extn);
            parentDirectory = Path.Combine (Path.Combine (directory, "PVData"), parentDirectory);
            // Two patterns are added per driving record, header files "<stem>_H???.MKD" and record
            // files "<stem>_R???.MKD", where each ? matches one character. Both carry the same
            // FILE_ID as user data.
            xfileSpec = String.Format ("{0}_H???.MKD", formAsFile ? extn : form);
            scanner.AddSpecification(parentDirectory, xfileSpec, usrData);
            dfileSpec = String.Format ("{0}_R???.MKD", formAsFile ? extn : form);
            scanner.AddSpecification(parentDirectory, dfileSpec, usrData);
        }

        /// <summary>
        /// Builds file definitions for dictionary file scanning. 
        /// </summary>
        /// <param name="scanner">The FileScanner object that will be populated.</param>
        /// <param name="buffer">The buffer pulled directly from the filter table that
        /// contains the form, extension, directory, and identifier with which to append
        /// to the scanner object.</param>
        private void AddDictFileSpecs (FileScanner scanner, IDataRecordBuffer buffer)
        {
            String form = (String)buffer ["FILENAME"];
            String extn = (String)buffer ["EXTENSION"];
            String directory = (String)buffer ["DIRECTORY"];
            Object [] t = (Object [])buffer ["TAG"];
            Boolean formAsFile = (Boolean)t [1];
            Object [] usrData;
            String parentDirectory;
            String dctFileSpec;
                        
            // Dictionary matches carry the file class to open them with, a false flag and then the
            // FILE_ID. This is the same leading pair the test fixtures pass for "*.DCT" scans,
            // with the identifier appended.
            usrData = new Object [] { typeof (TsioDictionaryFile), false, buffer ["FILE_ID"] };

            parentDirectory = String.Format ("{0}_{1}", form, extn);
            parentDirectory = Path.Combine (Path.Combine (directory, "PVData"), parentDirectory);
            // One dictionary per driving record, "<stem>.DCT", in the same PVData subfolder used
            // for data files.
            dctFileSpec = String.Format ("{0}.DCT", formAsFile ? extn : form);
            scanner.AddSpecification (parentDirectory, dctFileSpec, usrData);
        }

        /// <summary>
        /// Do not publish system level tables with this function if you request system dictionaries.
        /// </summary>
        /// <returns>The complete collection of pseudo tables (or files) supported by this
        /// factory.</returns>
        public TableSchemaInfo [] GetTables ()
        {
            // TableSchemaInfo is indexed and assigned in place, so the array is sized exactly to
            // the mapping count. Every mapping is reported with the single TableType, in Hashtable
            // key order, which is not insertion order.
            TableSchemaInfo [] infos = new TableSchemaInfo [_scanners.Count];
            Int32 i = 0;
            
            foreach (String key in _scanners.Keys)
            {
                infos [i].TableName = key;
                infos [i++].TableType = TableType;
            }

            return infos;
        }
        
        /// <summary>
        /// The only functional method of ICursorFactory, this implementation will create a given
        /// FileScanCursor class and return it from this factory. 
        /// </summary>
        /// <param name="tableName">The pseudo table name.</param>
        /// <param name="tableType">The specifications for the pseudo-table type.</param>
        /// <param name="mode">The cursor mode.</param>
        /// <param name="open_incompatible">Whether to open incompatible files.</param>
        /// <returns>A completely constructed FileScanCursor object. </returns>
        public IDataCursor CursorFactory (string tableName, string tableType, CursorMode mode, bool
             open_incompatible)
        {
            // A null return means this factory does not serve the request, either because the type
            // is another factory's or because the name was never added.
            if (tableType != TableType)
                return null;

            Object [] o = _scanners [tableName] as Object [];
            if (o == null)
                return null;

            String tableSpec = (String)o [0];
            Boolean dataFiles = (Boolean)o [1];

            // Create the cursor that will drive the file system scan. 
            IDataCursor dc = _con.CreateCursor (tableSpec, mode, open_incompatible);

            // The driving cursor is only read while building the scanner and is closed on every
            // path, including when a record has the wrong column types. The returned
            // FileScanCursor holds just the scanner and the connection.
            try
            {
                // Run through each record creating file specifications. 
                IDataRecordBuffer buf = dc.RecordBuffer;
                FileScanner scanner = new FileScanner ();

                // An empty driving table yields a scanner with no specifications rather than a
                // null cursor.
                for (Boolean next = dc.FetchFirst (); next; next = dc.FetchNext ())
                {
                    if (dataFiles)
                        AddDataFileSpecs (scanner, buf);
                    else
                        AddDictFileSpecs (scanner, buf);
                }

                return new FileScanCursor (_con, scanner);
            }
            finally
            {
                dc.Close ();
            }
        }

        /// <summary>
        /// Cleanup the references to objects.
        /// </summary>
        public void Close ()
        {
            // After Close the fields are null, so any later Add, GetTables or CursorFactory call
            // throws NullReferenceException.
            _con = null;
            _scanners = null;
        }
    }
}
