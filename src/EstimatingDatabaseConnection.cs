/*
 * Opens an estimating database folder named by DatabaseQualifier and serves its .DAT and .OPT
 * files through a DatabaseManager of cursor factories. Open checks that the folder exists, builds
 * a TransactionGroup and the manager, and registers file-scan, table, dictionary and IO factories.
 * Last comes a connection factory that embeds up to two accounting data connections, opened on
 * attached-file folders beneath the qualifier. Those embedded connections are optional: any that
 * fail to open are left out, and the database still opens.
 */
using System;
using System.IO;

namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Summary description for EstimatingDatabaseConnection.
	/// </summary>
	internal class EstimatingDatabaseConnection : IDataConnection
	{
		#region Constants

		const string 
			InternalPrefix = "ZZ",
			Data_DataTypeSuffix = "DATA",
			InternalData_DataTypeSuffix = InternalPrefix + "_" + Data_DataTypeSuffix; // Primarily used with VEE_DATABASE_SCHEMA

		/// <summary>
		/// These compose to ZZ_FILE_SCAN_DATA, ZZ_TABLE_FILE_SCAN_DATA and ZZ_DICT_FILE_SCAN_DATA.
		/// </summary>
		const string
			TableName_FileScan_Data = InternalPrefix + "_FILE_SCAN_" + Data_DataTypeSuffix,
			TableName_TableFileScan_Data = InternalPrefix + "_TABLE_FILE_SCAN_" + Data_DataTypeSuffix,
			TableName_DictFileScan_Data = InternalPrefix + "_DICT_FILE_SCAN_" + Data_DataTypeSuffix;
		#endregion

		#region Instance Data
		private ConnectState _state;
		private string _dbq;
		private NameMode _naming;
		private string _uid;
		private string _pwd;

		private TransactionGroup _tg;
		private DatabaseManager _db;
		#endregion

		public EstimatingDatabaseConnection()
		{
			_state = ConnectState.Closed;
			_dbq = string.Empty;
			_naming = NameMode.Ntfs;
			_uid = string.Empty;
			_pwd = string.Empty;
			_tg = null;
			_db = null;
		}

		/// <summary>
		/// The finalizer closes the connection if it is still open.
		/// </summary>
		~EstimatingDatabaseConnection()
		{
			Close();
		}

		private void OpenInitialization()
		{
			InitFileScanFactory();
			InitTableFileScanFactory();
			InitDctCursorFactory();
			InitIOCursorFactory();
			InitEmbedded();
		}

		/// <summary>
		/// .DAT files are scanned with false and .OPT files with true as the second argument, both
		/// under _dbq.
		/// </summary>
		private void InitFileScanFactory()
		{
			var cf = new FileScanCursorFactory(this);
			var dat = new FileScanner();

			var ctorArgs = new object[2] { typeof(TsioDataFile), false };
			dat.AddSpecification(_dbq, "*.DAT", ctorArgs);

			ctorArgs = new object[2] { typeof(TsioDataFile), true };
			dat.AddSpecification(_dbq, "*.OPT", ctorArgs);

			cf.Add(TableName_FileScan_Data, dat);
			_db.AddFactory(cf);
		}

		/// <summary>
		/// Two tables over the same file scan, told apart only by the boolean passed to Add.
		/// </summary>
		private void InitTableFileScanFactory()
		{
			var cf = new TableFileScanCursorFactory(this);
			cf.Add(TableName_TableFileScan_Data, TableName_FileScan_Data, true);
			cf.Add(TableName_DictFileScan_Data, TableName_FileScan_Data, false);
			_db.AddFactory(cf);
		}

		/// <summary>
		/// The types are registered under the literal names "Data" and "ZZ_Data", mapped to the
		/// full scan and the dictionary-file scan.
		/// </summary>
		private void InitDctCursorFactory()
		{
			var cf = new DictionaryCursorFactory(this);
			cf.Add("Data", TableName_FileScan_Data, typeof(DictionaryFileManager));
			cf.Add("ZZ_Data", TableName_DictFileScan_Data, typeof(DictionaryFileManager));
			_db.AddFactory(cf);
		}

		private void InitIOCursorFactory()
		{
			var cf = new IOCursorFactory(this);
			cf.Add(Data_DataTypeSuffix);
			_db.AddFactory(cf);
		}

		/// <summary>
		/// Each embedded source opens its own AccountingDataConnection; for a qualifier Q, the
		/// first uses Q\PVData\BOS_DAT\AttachedFiles. A failed Open has already closed itself
		/// through its own finally block, and the catch discards the error, so that source is
		/// simply not added. The factory is registered even when it holds neither connection.
		/// </summary>
		private void InitEmbedded()
		{
			var cf = new ConnectionCursorFactory();
			IDataConnection backendConn;

			try
			{
				backendConn = new AccountingDataConnection();
				backendConn.DatabaseQualifier = Path.Combine(_dbq, "PVData", "BOS_DAT", "AttachedFiles");
				backendConn.Open();
				cf.Add("Embed_Bos", backendConn);
			}
			catch
			{
				// Do Nothing
			}

			try
			{
				backendConn = new AccountingDataConnection();
				backendConn.DatabaseQualifier = Path.Combine(_dbq, "PVData", "PES_DAT", "AttachedFiles");
				backendConn.Open();
				cf.Add("Embed_Pes", backendConn);
			}
			catch
			{
				// Do Nothing
			}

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
		/// The directory check runs before _state becomes Open, so a missing folder throws while
		/// the state is still Closed, and Close in the finally block does nothing.
		/// </summary>
		public void Open()
		{
			Validations.ClosedConnectState(_state);
			bool open_failed = true;
			try
			{
				if (!Directory.Exists(_dbq))
				{
					throw new ArgumentException(string.Format("Estimating Database Connection\nDirectory does not exist:\n  DatabaseQualifier={0}",
						_dbq));
				}

				// From here on, a failure leaves the state Open, so Close releases the group and
				// manager already created.
				_state = ConnectState.Open;
				_tg = new TransactionGroup();
				_db = new DatabaseManager("Estimating Database", this);
				OpenInitialization();
				open_failed = false;
			}
			finally
			{
				if (open_failed) { Close(); }
			}
		}

		/// <summary>
		/// The embedded accounting connections are reachable only through the
		/// ConnectionCursorFactory registered with _db.
		/// </summary>
		public void Close()
		{
			if (_state == ConnectState.Open)
			{
				if (_tg != null) { _tg.Close(); }
				if (_db != null) { _db.Close(); }
				_state = ConnectState.Closed;
			}
		}

		/// <summary>
		/// This needs an open connection for TransactionGroup. The dictionary name is joined to the
		/// estimating dictionaries folder, the file is created with no data folder, and then Close
		/// and Open rebuild every factory.
		/// </summary>
		public void CreateFile(string filename, string dictionaryname)
		{
			filename = Sage.Configuration.Paths.ResolveUrl(filename);
			dictionaryname = Path.Combine(Sage.Configuration.Paths.EstimatingPaths.DictionariesFolder, dictionaryname);

			// Create a file:
			var file = new TsioDataFile(null);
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

		public IDataTransaction BeginTransaction()
		{
			return new TsioTransaction(this);
		}

		#endregion
	}
}
