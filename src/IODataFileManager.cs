namespace Sage.Data.Pervasive.Transactional {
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
