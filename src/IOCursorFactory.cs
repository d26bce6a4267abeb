/*
 * Makes each added data type a table source backed by an IODataFileManager, chosen by the
 * connection's naming mode. Each data type's table type is dataType + "_IO_FILE". GetTables
 * gathers every manager's table names under that type, and CursorFactory passes a request to the
 * manager of the named type. TableSchemaInfo, the name-and-type pair that cursor factories return,
 * is declared here too.
 */
using System.Collections;

namespace Sage.Data.Pervasive.Transactional {
	internal struct TableSchemaInfo {

		public string TableName;
		public string TableType;

		public TableSchemaInfo(string name, string type) {

			TableName = name;
			TableType = type;

		}

	}

	internal class IOCursorFactory : ICursorFactory {

		private class TableTypeInfo {

			public string TableType;
			public IODataFileManager DataFileManager;

			public TableTypeInfo(string dataType) {

				// For example, data type "GL" gives the table type "GL_IO_FILE".
				TableType = dataType + "_IO_FILE";
				DataFileManager = null;

			}

		}

		private IDataConnection _con;

		private IVirtualDataFolder _folder;

		private Hashtable _tableTypes;

		/// <summary>
		/// In this form, the managers receive a null folder.
		/// </summary>
		public IOCursorFactory(IDataConnection con) : this(con, null) {

		}

		public IOCursorFactory(IDataConnection con, IVirtualDataFolder folder) {

			_con = con;

			_folder = folder;

			_tableTypes = new Hashtable();

		}

		public void Add(string dataType) {

			TableTypeInfo ti = new TableTypeInfo(dataType);

			// Naming modes not listed leave the manager null, and that type then offers no
			// tables.
			switch (_con.NamingMode) {

				case NameMode.DictList:

					ti.DataFileManager = new IODataFileManager_DictName(_con, _folder, dataType);

					break;
				
				case NameMode.DictItem:

					ti.DataFileManager = new IODataFileManager_DictDesc(_con, _folder, dataType, true);

					break;

				case NameMode.DictAlt:

					ti.DataFileManager = new IODataFileManager_DictDesc(_con, _folder, dataType, false);

					break;

			}

			// The key is the derived type name, so adding the same data type twice throws.
			_tableTypes.Add(ti.TableType, ti);

		}

#region ICursorFactory Members

		public TableSchemaInfo[] GetTables() {

			ArrayList tables = new ArrayList();

			foreach (TableTypeInfo ti in _tableTypes.Values) {

				if (ti.DataFileManager == null) {

					continue;

				}

				foreach (string tableName in ti.DataFileManager.TableNames) {

					tables.Add(new TableSchemaInfo(tableName, ti.TableType));

				}

			}


			return (TableSchemaInfo[])tables.ToArray(typeof(TableSchemaInfo));

		}

		public IDataCursor CursorFactory(string tableName, string tableType, CursorMode mode, bool open_incompatible) {

			// `as` yields null for a type not added here, and returning null tells DatabaseManager
			// to try its next factory.
			TableTypeInfo ti = _tableTypes[tableType] as TableTypeInfo;

			if (ti == null) {

				return null;

			}

			// The manager returns null for a table name it doesn't list.
			return ti.DataFileManager.CreateCursor(tableName, mode, open_incompatible);

		}

		public void Close() {

			// Close only drops references; it calls nothing on the managers.
			_con = null;
			_tableTypes = null;

		}

#endregion ICursorFactory Members

	}

}
