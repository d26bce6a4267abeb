/*
 * Opens an accounting data set rooted at the DatabaseQualifier folder and serves it through a
 * DatabaseManager made of tables and cursor factories. Open creates a DataFolder, a
 * TransactionGroup and the manager. OpenInitialization then registers six control tables and four
 * cursor factories in a fixed order. The file-scan step reads file types from a temporary
 * SystemConnection and per-type data paths from the control file-locations table. Cursors, schema
 * and transactions all go through that manager and folder, which Close releases, and CreateFile
 * reopens the connection so every factory is built again.
 */
using System.IO;
using Sage.Configuration;

namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Summary description for AccountingDataConnection.
	/// </summary>
	internal class AccountingDataConnection : IDataConnection
	{
		#region Constants

		/// <summary>
		/// The ZZ prefix marks internal names; InternalData_DataTypeSuffix composes to "ZZ_DATA".
		/// </summary>
		const string
			InternalPrefix = "ZZ",
			Data_DataTypeSuffix = "DATA",
			InternalData_DataTypeSuffix = InternalPrefix + "_" + Data_DataTypeSuffix; // Primarily used with V_COMPANY_SCHEMA

			/// <summary>
			/// These compose to ZZ_FILE_SCAN_DATA, ZZ_TABLE_FILE_SCAN_DATA and
			/// ZZ_DICT_FILE_SCAN_DATA, and the later factories refer to the first one by name.
			/// </summary>
			const string
			TableName_FileScan_Data = InternalPrefix + "_FILE_SCAN_" + Data_DataTypeSuffix,
			TableName_TableFileScan_Data = InternalPrefix + "_TABLE_FILE_SCAN_" + Data_DataTypeSuffix,
			TableName_DictFileScan_Data = InternalPrefix + "_DICT_FILE_SCAN_" + Data_DataTypeSuffix;

		/// <summary>
		/// Control tables added by InitTables; InitFileScanFactory reads CTL_TS_FILE_LOCATIONS for
		/// per-type data paths.
		/// </summary>
		const string
			ControlPrefix = "CTL_TS_",
			TableName_Control_CompanyInfo = ControlPrefix + "COMPANY_INFORMATION",
			TableName_Control_FileLocations = ControlPrefix + "FILE_LOCATIONS",
			TableName_Control_Sections = ControlPrefix + "SECTIONS",
			TableName_Control_Interfaces = ControlPrefix + "INTERFACES",
			TableName_Control_AltKeys = ControlPrefix + "ALT_KEYS",
			TableName_Control_CustomLists = ControlPrefix + "CUSTOM_LISTS";

		#endregion

		#region Instance Data

		/// <summary>
		/// _state is checked through Validations by the setters, by Schema and by TransactionGroup,
		/// and Close acts only while it is Open.
		/// </summary>
		private ConnectState _state;
		private string _dbq;
		private NameMode _naming;
		private string _uid;
		private string _pwd;

		/// <summary>
		/// Created by Open and released by Close; they are null until the first Open.
		/// </summary>
		private TransactionGroup _tg;
		private DataFolder _df;
		private DatabaseManager _db;
		#endregion

		public AccountingDataConnection()
		{
			_state = ConnectState.Closed;
			_dbq = string.Empty;
			_naming = NameMode.Ntfs;
			_uid = string.Empty;
			_pwd = string.Empty;
			_df = null;
			_tg = null;
			_db = null;
		}

		/// <summary>
		/// The finalizer closes the connection if it is still open.
		/// </summary>
		~AccountingDataConnection()
		{
			Close();
		}

		/// <summary>
		/// InitTables runs first because InitFileScanFactory opens a cursor on the file-locations
		/// control table through _db, and _db holds that table only after InitTables has added it.
		/// </summary>
		private void OpenInitialization()
		{
			InitTables();
			InitFileScanFactory();
			InitTableFileScanFactory();
			InitDctCursorFactory();
			InitIOCursorFactory();
		}

		private void InitTables()
		{
			_db.AddTable(_df.General(TableName_Control_CompanyInfo));
			_db.AddTable(_df.Files(TableName_Control_FileLocations));
			_db.AddTable(_df.Sections(TableName_Control_Sections));
			_db.AddTable(_df.Interfaces(TableName_Control_Interfaces));
			_db.AddTable(_df.AltKeys(TableName_Control_AltKeys));
			_db.AddTable(_df.CustomLists(TableName_Control_CustomLists));
		}

		/// <summary>
		/// Builds one FileScanner over every dictionary-backed file type. For each
		/// NAM_TS_FILE_TYPES row whose NO_DICTIONARY flag is false, it adds a "*.ext" pattern. The
		/// pattern is searched in the type's DATA_PATH when the file-locations table has a matching
		/// row with a non-empty path, and otherwise in _dbq. For example, type ABC with no location
		/// row gives "*.ABC" under _dbq.
		/// </summary>
		private void InitFileScanFactory()
		{
			var cf = new FileScanCursorFactory(this);
			var dat = new FileScanner();

			// Get "special" locations from TS_FILE_LOCATIONS
			IDataConnection syscon = new SystemConnection();
			// The system connection is opened only to read the file-type table, and it is closed
			// in the finally block even if a fetch throws.
			syscon.Open();
			try
			{
				var fileTypes = syscon.CreateCursor("NAM_TS_FILE_TYPES");
				int fileTypeFieldNum = fileTypes.RecordBuffer.FieldSchema.GetFieldNum("FILE_TYPE");
				int noDictFieldNum = fileTypes.RecordBuffer.FieldSchema.GetFieldNum("NO_DICTIONARY");

				var files = CreateCursor(TableName_Control_FileLocations);
				int fileAbbrFieldNum = files.RecordBuffer.FieldSchema.GetFieldNum("FILE_ABBR");
				int dataPathFieldNum = files.RecordBuffer.FieldSchema.GetFieldNum("DATA_PATH");

				// The same argument pair is passed with every specification added below.
				var ctorArgs = new object[2] { typeof(XioDataFile), true };

				if (fileTypes.FetchFirst())
				{
					do
					{
						// Types flagged NO_DICTIONARY get no pattern at all.
						if (!fileTypes.RecordBuffer.GetBoolean(noDictFieldNum))
						{
							string ext = fileTypes.RecordBuffer.GetString(fileTypeFieldNum);
							string filespec = string.Format("*.{0}", ext);
							// Puts the type abbreviation into the key field so FetchEQ looks up
							// that type's location row.
							files.RecordBuffer.PutString(fileAbbrFieldNum, ext);

							// Without a matching row, or with an empty DATA_PATH, the pattern
							// stays under the DatabaseQualifier folder.
							bool exact = files.FetchEQ();
							string path = _dbq;
							if (exact)
							{
								string custom = files.RecordBuffer.GetString(dataPathFieldNum);
								if (custom != string.Empty)
								{
									path = custom;
								}
							}

							dat.AddSpecification(path, filespec, ctorArgs);
						}
					} while (fileTypes.FetchNext());
				}
			}
			finally
			{
				syscon.Close();
			}

			// The scanner is registered only after the loop finishes; if the loop throws, nothing
			// is added to _db.
			cf.Add(TableName_FileScan_Data, dat);
			_db.AddFactory(cf);
		}

		/// <summary>
		/// Registers two tables over the same file-scan table, told apart only by the boolean
		/// passed to Add.
		/// </summary>
		private void InitTableFileScanFactory()
		{
			var cf = new TableFileScanCursorFactory(this);
			cf.Add(TableName_TableFileScan_Data, TableName_FileScan_Data, true);
			cf.Add(TableName_DictFileScan_Data, TableName_FileScan_Data, false);
			_db.AddFactory(cf);
		}

		/// <summary>
		/// Maps the DATA type to the full file scan and ZZ_DATA to the dictionary-file scan, each
		/// handled through DictionaryFileManager and the data folder.
		/// </summary>
		private void InitDctCursorFactory()
		{
			var cf = new DictionaryCursorFactory(this, _df);
			cf.Add(Data_DataTypeSuffix, TableName_FileScan_Data, typeof(DictionaryFileManager));
			cf.Add(InternalData_DataTypeSuffix, TableName_DictFileScan_Data, typeof(DictionaryFileManager));
			_db.AddFactory(cf);
		}

		/// <summary>
		/// IO cursors are offered for the DATA type only, using the data folder.
		/// </summary>
		private void InitIOCursorFactory()
		{
			var cf = new IOCursorFactory(this, _df);
			cf.Add(Data_DataTypeSuffix);
			_db.AddFactory(cf);
		}

		#region IDataConnection Members

		/// <summary>
		/// Each setter runs Validations.ClosedConnectState before assigning, because Open reads
		/// these values.
		/// </summary>
		public string DatabaseQualifier
		{
			get { return _dbq; }
			set { Validations.ClosedConnectState(_state); _dbq = value; }
		}

		public NameMode NamingMode
		{
			get { return _naming; }
			set { Validations.ClosedConnectState(_state); _naming = value; }
		}

		public string UserID
		{
			get { return _uid; }
			set { Validations.ClosedConnectState(_state); _uid = value; }
		}

		public string Password
		{
			get { return _pwd; }
			set { Validations.ClosedConnectState(_state); _pwd = value; }
		}

		public ConnectState State { get { return _state; } }

		/// <summary>
		/// Schema and TransactionGroup check for the open state first, since _db and _tg exist only
		/// after Open.
		/// </summary>
		public IDataSchema Schema
		{
			get { Validations.OpenConnectState(_state); return _db; }
		}

		public int TransactionGroup
		{
			get { Validations.OpenConnectState(_state); return _tg.Number; }
		}

		/// <summary>
		/// _state becomes Open before anything is built, so if a later step throws, Close in the
		/// finally block sees Open and releases whatever was already created.
		/// </summary>
		public void Open()
		{
			Validations.ClosedConnectState(_state);
			bool open_failed = true;
			try
			{
				_state = ConnectState.Open;
				_df = new DataFolder(_dbq, CursorMode.Scan, _uid, _pwd);
				_tg = new TransactionGroup();
				_db = new DatabaseManager("Accounting Data", this);
				OpenInitialization();
				// The flag stays true until every step succeeds; any exception leaves it true and
				// triggers Close.
				open_failed = false;
			}
			finally
			{
				if (open_failed) { Close(); }
			}
		}

		/// <summary>
		/// Releases the folder, transaction group and manager, skipping any that are null; while
		/// closed, the call has no effect, so repeated calls do nothing.
		/// </summary>
		public void Close()
		{
			if (_state == ConnectState.Open)
			{
				if (_df != null) { _df.Close(); }
				if (_tg != null) { _tg.Close(); }
				if (_db != null) { _db.Close(); }
				_state = ConnectState.Closed;
			}
		}

		/// <summary>
		/// This needs an open connection, because the TransactionGroup getter checks the open
		/// state. The path is resolved by Paths.ResolveUrl and the file is created with the current
		/// transaction group. The connection is then closed and reopened so all tables and
		/// factories are rebuilt.
		/// </summary>
		public void CreateFile(string filename, string dictionaryname)
		{
			filename = Sage.Configuration.Paths.ResolveUrl(filename);

			// Create a file:
			var file = new XioDataFile(_df);
			file.Create(filename, dictionaryname, 0, 0, TransactionGroup, CursorMode.Normal);
			file.Close();

			Close();
			Open();
		}

		/// <summary>
		/// Defaults to Scan mode with open_incompatible set to true.
		/// </summary>
		public IDataCursor CreateCursor(string name)
		{
			return CreateCursor(name, CursorMode.Scan, true);
		}

		public IDataCursor CreateCursor(string name, CursorMode mode, bool open_incompatible)
		{
			return _db.CursorFactory(name, mode, open_incompatible);
		}

		/// <summary>
		/// The transaction works over this connection and its current data folder.
		/// </summary>
		public IDataTransaction BeginTransaction()
		{
			return new XioTransaction(this, _df);
		}

		#endregion
	}
}
