/*
 * Serves FileScanner results as tables of type FILE_SCANNER, one per registered name. Each request
 * creates a new FileScanCursor, and with it a new scan.
 */
using System.Collections;

namespace Sage.Data.Pervasive.Transactional {
	internal class FileScanCursorFactory : ICursorFactory {

		private const string TableType = "FILE_SCANNER";

		private IDataConnection _con;

		private Hashtable _scanners;

		public FileScanCursorFactory(IDataConnection con) {

			_con = con;
			_scanners = new Hashtable();

		}

		public void Add(string tableName, FileScanner scanner) {

			// Hashtable.Add throws on a name already registered.
			_scanners.Add(tableName, scanner);

		}

#region ICursorFactory Members

		public TableSchemaInfo[] GetTables() {

			TableSchemaInfo[] tables = new TableSchemaInfo[_scanners.Count];

			int i = 0;

			foreach (string tableName in _scanners.Keys) {

				// TableSchemaInfo is a struct, so the array's elements exist already and are
				// filled in place.
				tables[i].TableName = tableName;
				tables[i].TableType = TableType;

				i++;

			}

			return tables;

		}

		public IDataCursor CursorFactory(string tableName, string tableType, CursorMode mode, bool open_incompatible) {

			// Other types return null so DatabaseManager asks its next factory.
			if (tableType != TableType) {

				return null;

			}

			FileScanner scanner = _scanners[tableName] as FileScanner;

			if (scanner == null) {

				return null;

			}

			return new FileScanCursor(_con, scanner);

		}

		public void Close() {

			// Close only drops references; it calls nothing on the scanners or the connection.
			_scanners = null;
			_con = null;

		}

#endregion ICursorFactory Members

	}

}
