/*
 * Opens the local system data set, made of built-in file-type, field and custom-list tables plus
 * file scans over the installation folders. Those scans cover dictionaries, default data, screens,
 * report menus, inquiries, trees and formulas. DatabaseQualifier defaults to "local", and Open
 * accepts no other value. Open then creates a TransactionGroup, a default DataFolder and a
 * DatabaseManager, and OpenInitialization registers the tables and four cursor factories. The
 * accounting connection opens one of these to read the file-type table, and transactions here are
 * NoOpTransaction objects.
 */
using System;
using Sage.Configuration;

namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Summary description for SystemConnection.
	/// </summary>
	internal class SystemConnection : IDataConnection
	{
		#region Constants
		
		/// <summary>
		/// The only qualifier Open accepts, and also the constructor's default.
		/// </summary>
		const string 
			DBQ_Local = "local";

		/// <summary>
		/// InternalDefault_DataTypeSuffix composes to "ZZ_DEFAULT".
		/// </summary>
		const string
			InternalPrefix = "ZZ",
			SystemDct_DataTypeSuffix = "SYSTEM",
			Default_DataTypeSuffix = "DEFAULT",
			InternalDefault_DataTypeSuffix = InternalPrefix + "_" + Default_DataTypeSuffix;


		/// <summary>
		/// The scan table for dictionary files, composing to ZZ_FILE_SCAN_SYSTEM.
		/// </summary>
		const string
			TableName_FileScan_Dictionary = InternalPrefix + "_FILE_SCAN_" + SystemDct_DataTypeSuffix;

		const string
			TableName_FileScan_Default = InternalPrefix + "_FILE_SCAN_" + Default_DataTypeSuffix,
			TableName_TableFileScan_Default = InternalPrefix + "_TABLE_FILE_SCAN_" + Default_DataTypeSuffix,
			TableName_DictFileScan_Default = InternalPrefix + "_DICT_FILE_SCAN_" + Default_DataTypeSuffix;

		/// <summary>
		/// Scan tables for screens, menus, inquiries, trees and formulas, such as
		/// ZZ_FILE_SCAN_SCREEN; no other factory here refers to them.
		/// </summary>
		const string
			TableName_FileScan_Screen = InternalPrefix + "_FILE_SCAN_" + "SCREEN",
			TableName_FileScan_ReportMenu = InternalPrefix + "_FILE_SCAN_" + "REPORT_MENU",
			TableName_FileScan_Inquiry = InternalPrefix + "_FILE_SCAN_" + "INQUIRY",
			TableName_FileScan_Tree = InternalPrefix + "_FILE_SCAN_" + "TREE",
			TableName_FileScan_Formula = InternalPrefix + "_FILE_SCAN_" + "FORMULA";

		/// <summary>
		/// NAM_TS_FILE_TYPES is the table the accounting connection reads while building its
		/// scanner.
		/// </summary>
		const string
			TableName_AcctMisc_FileTypes = "NAM_TS_FILE_TYPES",
			TableName_AcctMisc_Fields = "FLD_TS_FIELDS",
			TableName_AcctMisc_Sections = "FLD_TS_SECTIONS",
			TableName_AcctMisc_CustomLists = "FLD_TS_CUSTOM_LISTS";

		#endregion

		#region Instance Data
		private ConnectState _state;
		private string _dbq;
		private NameMode _naming;
		private string _uid;
		private string _pwd;
		private TransactionGroup _tg;
		private DataFolder _df;
		private DatabaseManager _db;
		#endregion

		public SystemConnection()
		{
			_state = ConnectState.Closed;
			_dbq = DBQ_Local;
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
		~SystemConnection()
		{
			Close();
		}

		/// <summary>
		/// The fixed tables are added first; InitFileScanFactory must precede the table, dictionary
		/// and IO factories, which name its scan tables.
		/// </summary>
		private void OpenInitialization()
		{
			InitAcctMiscTables();
			InitFileScanFactory();
			InitTableFileScanFactory();
			InitDctCursorFactory();
			InitIOCursorFactory();
		}

		private void InitAcctMiscTables()
		{
			_db.AddTable(Tables.SystemFileTypesTable(TableName_AcctMisc_FileTypes));
			_db.AddTable(Tables.SystemFieldsTable(TableName_AcctMisc_Fields));
			_db.AddTable(Tables.SystemCustomListsTable(TableName_AcctMisc_CustomLists));
		}

		/// <summary>
		/// All scanners go into one FileScanCursorFactory, each under its own table name, with
		/// folders resolved from tsPath URLs by Paths.ResolveUrl at open time. Dictionary and
		/// default-data scans pass a file type with false. Screens and trees pass no arguments,
		/// while menus, inquiries and formulas pass a one-element tag.
		/// </summary>
		private void InitFileScanFactory()
		{
			var cf = new FileScanCursorFactory(this);

			var dct = new FileScanner();
			{
				// TS200 Dictionaries in Accounting Installation directory
				var ctorArgs = new object[2] { typeof(TsioDictionaryFile), false };
				// Both dictionary folders share one scanner and argument pair, so .DCT files from
				// either installation appear in the same table.
				dct.AddSpecification(Paths.ResolveUrl(@"tsPath://Accounting.Dictionaries"), "*.DCT", ctorArgs);

				// TS200 Dictionaries in Estimating Installation directory
				dct.AddSpecification(Paths.ResolveUrl(@"tsPath://Estimating.Dictionaries"), "*.DCT", ctorArgs);

				cf.Add(TableName_FileScan_Dictionary, dct);
			}

			var datDef = new FileScanner();
			{
				// Default data files for Accounting
				var ctorArgs = new object[2] { typeof(XioDataFile), false };
				datDef.AddSpecification(Paths.ResolveUrl(@"tsPath://Accounting.DefaultData"), "*.DEF", ctorArgs);

				cf.Add(TableName_FileScan_Default, datDef);
			}

			var scr = new FileScanner();
			{
				// Screens for Accounting
				scr.AddSpecification(Paths.ResolveUrl(@"tsPath://Accounting.Screens"), "*.SCR");

				cf.Add(TableName_FileScan_Screen, scr);
			}

			// These tag arrays are shared by the menu, inquiry and formula scanners to mark each
			// match as user or system.
			object[] systemTag = { "System" };
			object[] userTag = { "User" };

			var mnu = new FileScanner();
			{
				// Report Menus
				string path = Paths.ResolveUrl(@"tsPath://Accounting.Reports");
				// Under the usual wildcard rules, a name like ABUSER.MNU matches only the user
				// pattern, and a two-letter name like AB.MNU matches only the system pattern.
				mnu.AddSpecification(path, "*USER.MNU", userTag);
				mnu.AddSpecification(path, "??.MNU", systemTag);

				cf.Add(TableName_FileScan_ReportMenu, mnu);
			}

			var inq = new FileScanner();
			{
				// Inquiries
				string path = Paths.ResolveUrl(@"tsPath://Accounting.Inquiries");
				inq.AddSpecification(path, "*USER.INQ", userTag);
				inq.AddSpecification(path, "??.INQ", systemTag);

				cf.Add(TableName_FileScan_Inquiry, inq);
			}

			var tre = new FileScanner();
			{
				// Trees
				string path = Paths.ResolveUrl(@"tsPath://Accounting.Trees");
				tre.AddSpecification(path, "*.TRE");

				cf.Add(TableName_FileScan_Tree, tre);
			}

			var frm = new FileScanner();
			{
				// Formulas
				string path = Paths.ResolveUrl(@"tsPath://Accounting.Formulas");
				frm.AddSpecification(path, "*USER.FRM", userTag);
				frm.AddSpecification(path, "??.FRM", systemTag);

				cf.Add(TableName_FileScan_Formula, frm);
			}

			_db.AddFactory(cf);
		}

		/// <summary>
		/// Both tables scan the default-data files, told apart by the boolean passed to Add.
		/// </summary>
		private void InitTableFileScanFactory()
		{
			var cf = new TableFileScanCursorFactory(this);
			cf.Add(TableName_TableFileScan_Default, TableName_FileScan_Default, true);
			cf.Add(TableName_DictFileScan_Default, TableName_FileScan_Default, false);
			_db.AddFactory(cf);
		}

		/// <summary>
		/// SYSTEM maps to the dictionary scan, DEFAULT to the default-data scan and ZZ_DEFAULT to
		/// its dictionary-file view, each through DictionaryFileManager and the data folder.
		/// </summary>
		private void InitDctCursorFactory()
		{
			var cf = new DictionaryCursorFactory(this, _df);
			cf.Add(SystemDct_DataTypeSuffix, TableName_FileScan_Dictionary, typeof(DictionaryFileManager));
			cf.Add(Default_DataTypeSuffix, TableName_FileScan_Default, typeof(DictionaryFileManager));
			cf.Add(InternalDefault_DataTypeSuffix, TableName_DictFileScan_Default, typeof(DictionaryFileManager));

			_db.AddFactory(cf);
		}

		/// <summary>
		/// IO cursors are offered only for the DEFAULT type.
		/// </summary>
		private void InitIOCursorFactory()
		{
			var cf = new IOCursorFactory(this, _df);
			cf.Add(Default_DataTypeSuffix);

			_db.AddFactory(cf);
		}

		#region IDataConnection Members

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

		public IDataSchema Schema
		{
			get { Validations.OpenConnectState(_state); return _db; }
		}

		public int TransactionGroup
		{
			get { Validations.OpenConnectState(_state); return _tg.Number; }
		}

		/// <summary>
		/// The qualifier check throws before the try block, so a rejected qualifier leaves the
		/// state Closed with nothing created.
		/// </summary>
		public void Open()
		{
			Validations.ClosedConnectState(_state);
			if (_dbq != DBQ_Local)
			{
				throw new ArgumentException(string.Format("DatabaseQualifier is not valid: {0}", _dbq),
					"DatabaseQualifier");
			}

			bool open_failed = true;
			try
			{
				// State is set to Open first, so that Close in the finally block releases whatever
				// was built if a later step throws.
				_state = ConnectState.Open;
				_tg = new TransactionGroup();
				_df = new DataFolder();
				_db = new DatabaseManager("System", this);
				OpenInitialization();
				open_failed = false;
			}
			finally
			{
				if (open_failed) { Close(); }
			}
		}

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
		public void CreateFile(string fileName, string dictionaryname)
		{
			throw (new Exception("Currently not implemented"));
		}

		public IDataCursor CreateCursor(string name)
		{
			return CreateCursor(name, CursorMode.Scan, true);
		}

		/// <summary>
		/// Unlike the other connections, this checks the open state before reaching _db.
		/// </summary>
		public IDataCursor CreateCursor(string name, CursorMode mode, bool open_incompatible)
		{
			Validations.OpenConnectState(_state);
			return _db.CursorFactory(name, mode, open_incompatible);
		}

		/// <summary>
		/// The connection must be open, and the returned transaction is a NoOpTransaction.
		/// </summary>
		public IDataTransaction BeginTransaction()
		{
			Validations.OpenConnectState(_state);
			return new NoOpTransaction(this);
		}

		#endregion
	}
}
