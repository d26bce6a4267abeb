using System;
using System.Collections;

namespace Sage.Data.Pervasive.Transactional {

	/// <summary>
	/// Lists one table per record and per header of every file in the connection's file scan of
	/// a data type, named FILENAME_EXTENSION_ and the name a subclass picks from the dictionary,
	/// and opens cursors on them through one shared cache per file.
	/// </summary>
	internal abstract class IODataFileManager {

		private IDataConnection _con;

		private ArrayList _tableNames;

		private Hashtable _tables;

		private Hashtable _cursors;

		protected IODataFileManager(IDataConnection con) {

			_con = con;
			_tableNames = new ArrayList();
			_tables = new Hashtable();
			_cursors = new Hashtable();

		}

		protected abstract string RecordTableName(RecordDef def);

		protected abstract string HeaderTableName(HeadDef def);

		/// <summary>
		/// Reads the connection's "ZZ_FILE_SCAN_" + dataType table; subclasses call it once their
		/// own settings are in place.
		/// </summary>
		protected void AddFiles(IVirtualDataFolder folder, string dataType) {

			IDataCursor files = _con.CreateCursor("ZZ_FILE_SCAN_" + dataType);

			// The manager opens each scanned file's dictionary through the type in its TAG, and
			// closes the last one with the scan.
			DictionaryFileManager dictionaries = new DictionaryFileManager(folder, files);

			try {

				IDataRecordBuffer buffer = dictionaries.FileBuffer;

				for (bool next = files.FetchFirst(); next; next = files.FetchNext()) {

					string fullName = (string)buffer["FULLNAME"];
					Type type = (Type)((object[])buffer["TAG"])[0];
					string prefix = buffer["FILENAME"] + "_" + buffer["EXTENSION"] + "_";

					IODataFileCache cache = new IODataFileCache(folder, fullName, type, _con.TransactionGroup);

					IVirtualDictionary dictionary = dictionaries.Dictionary;
					FileDef fileDef = dictionary.GetFileDef();

					for (int num = 1; num <= fileDef.NumRecords; num++) {

						AddTable(prefix + RecordTableName(dictionary.GetRecordDef(num)), TableTypes.Record, num, cache);

					}

					for (int num = 1; num <= fileDef.NumHeaders; num++) {

						AddTable(prefix + HeaderTableName(dictionary.GetHeadDef(num)), TableTypes.Header, num, cache);

					}

				}

			}

			finally {

				dictionaries.Close();

			}

		}

		private void AddTable(string tableName, TableTypes type, int num, IODataFileCache cache) {

			TableInfo info = new TableInfo();
			info.TableName = tableName;
			info.TableType = type;
			info.TableNum = num;

			_tables.Add(tableName, new TableFileInfo(info, cache));
			_tableNames.Add(tableName);

		}

		public string[] TableNames {

			get { return (string[])_tableNames.ToArray(typeof(string)); }

		}

		/// <summary>
		/// The cursor holds a table reference from the file's cache until it raises Closed.
		/// </summary>
		public IDataCursor CreateCursor(string tableName, CursorMode mode, bool open_incompatible) {

			TableFileInfo info = _tables[tableName] as TableFileInfo;

			if (info == null) {

				return null;

			}

			object tableRef = info.GetTableRef(mode, open_incompatible);

			IDataCursor cursor;

			if (info.TableType == TableTypes.Record) {

				cursor = new IORecordCursor(_con, (IVirtualRecord)tableRef);

			}

			else {

				cursor = new IORecordCursor(_con, (IVirtualHeader)tableRef);

			}

			lock (_cursors) {

				_cursors.Add(cursor, new CursorCacheInfo(info, tableRef));

			}

			cursor.Closed += new EventHandler(CursorClosed);

			return cursor;

		}

		private void CursorClosed(object sender, EventArgs args) {

			CursorCacheInfo cacheInfo;

			lock (_cursors) {

				cacheInfo = (CursorCacheInfo)_cursors[sender];
				_cursors.Remove(sender);

			}

			cacheInfo.Info.ReleaseTableRef(cacheInfo.TableRef);

		}

	}

	/// <summary>
	/// Binds one table to the shared cache of its data file; references are taken and released
	/// through it.
	/// </summary>
	internal class TableFileInfo {

		private TableInfo _info;

		private IODataFileCache _cache;

		public TableFileInfo(TableInfo info, IODataFileCache cache) {

			_info = info;

			_cache = cache;

		}

		public string TableName {

			get { return _info.TableName; }
			// Renaming changes the shared TableInfo, seen by every holder of it.
			set { _info.TableName = value; }

		}

		public int TableNum {

			get { return _info.TableNum; }

		}

		public TableTypes TableType {

			get { return _info.TableType; }

		}

		public object GetTableRef(CursorMode mode, bool open_incompatible) {

			return _cache.GetTableRef(mode, _info, open_incompatible);

		}

		public void ReleaseTableRef(object tableRef) {

			_cache.ReleaseTableRef(tableRef);

		}

		public void SetLockReference(object tableRef) {

			_cache.SetLockReference(tableRef);

		}

		public void RemoveLockReference(object tableRef) {

			_cache.RemoveLockReference(tableRef);

		}

	}

	/// <summary>
	/// Pairs a cursor's table with the reference it holds, so the reference can be released to the
	/// same cache.
	/// </summary>
	internal class CursorCacheInfo {

		public TableFileInfo Info;
		public object TableRef;

		public CursorCacheInfo(TableFileInfo info, object tableRef) {

			Info = info;

			TableRef = tableRef;

		}

	}

}
