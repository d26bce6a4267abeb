/*
 * Keeps one catalog of tables, drawn from in-memory DataTables and from any number of cursor
 * factories, and hands out cursors by table name. The ZZ_SCHEMA_TABLES table, keyed on TABLE_NAME,
 * records each name with its type. CursorFactory looks the name up there, asks each factory in
 * turn and falls back to a DataTableCursor for the DATA_TABLE type. Breakable cursors are tracked
 * until they raise Closed, and Close breaks any still open before it closes the factories.
 */
using System;
using System.Collections;
using System.Data;

namespace Sage.Data.Pervasive.Transactional {

	internal class DatabaseManager : IDataSchema {

		public const string Schema_Tables = "ZZ_SCHEMA_TABLES";
		public const string Schema_Tables_TableName = "TABLE_NAME";
		public const string Schema_Tables_TableType = "TABLE_TYPE";
		public const string Schema_Tables_TableType_DataTable = "DATA_TABLE";

		private IDataConnection _con;
		private ArrayList _factories;
		private ArrayList _breakableCursors;
		private DataSet _data;

		public DatabaseManager(string name, IDataConnection con) {

			_con = con;
			_factories = new ArrayList();
			_breakableCursors = new ArrayList();
			_data = new DataSet(name);

			CreateSchemaTables();
			// Refresh also lists the catalog table itself as a DATA_TABLE, so ZZ_SCHEMA_TABLES is
			// one of its own rows.
			Refresh();

		}

		public void Close() {

			// The list is copied first because each Break raises Closed, and CursorClose then
			// removes that cursor from the list during the loop.
			object[] breakables = _breakableCursors.ToArray();

			foreach (IBreakableCursor cursor in breakables) {

				cursor.Break();

			}

			_breakableCursors = null;

			foreach (ICursorFactory factory in _factories) {

				factory.Close();

			}

			_factories = null;
			_data = null;
			_con = null;

		}

		private void CreateSchemaTables() {

			DataTable tables = new DataTable(Schema_Tables);
			DataColumn table_name = tables.Columns.Add(Schema_Tables_TableName, typeof(string));
			tables.Columns.Add(Schema_Tables_TableType, typeof(string));

			// The key lets Rows.Find and Rows.Contains look tables up by name.
			tables.PrimaryKey = new DataColumn[] {table_name};

			_data.Tables.Add(tables);

		}
		
		private void AddTableToSchema(DataTable table) {

			DataTable tables = _data.Tables[Schema_Tables];

			try {

				tables.BeginLoadData();

				DataRow row = tables.NewRow();

				row[0] = table.TableName;
				row[1] = Schema_Tables_TableType_DataTable;

				CheckNotInSchema(tables, row);
				tables.Rows.Add(row);

			}

			finally {

				// EndLoadData runs even when a name is refused, so the catalog is not left in load
				// mode.
				tables.EndLoadData();

			}

		}

		private void AddTableInfoToSchema(TableSchemaInfo[] tableInfo) {

			DataTable tables = _data.Tables[Schema_Tables];

			try {

				tables.BeginLoadData();

				foreach (TableSchemaInfo info in tableInfo) {

					DataRow row = tables.NewRow();

					row[0] = info.TableName;
					row[1] = info.TableType;

					CheckNotInSchema(tables, row);
					tables.Rows.Add(row);

				}

			}

			finally {

				tables.EndLoadData();

			}

		}

		// Load mode defers the primary key check to EndLoadData, which would keep the duplicate
		// row and leave constraints off, so a name already listed is refused before it is added.
		private static void CheckNotInSchema(DataTable tables, DataRow row) {

			if (tables.Rows.Contains(row[0])) {

				throw new ConstraintException(string.Format("{0} {1} is already in {2}.",
					Schema_Tables_TableName, row[0], Schema_Tables));

			}

		}

		public void AddTable(DataTable table) {

			// The name goes into the catalog before the table joins the DataSet, so a duplicate
			// name throws and leaves the DataSet unchanged.
			AddTableToSchema(table);
			_data.Tables.Add(table);

		}

		public void AddFactory(ICursorFactory factory) {

			// If a factory's table name clashes with a listed one, this throws before the factory
			// is kept, but rows added before the clash stay in the catalog.
			AddTableInfoToSchema(factory.GetTables());
			_factories.Add(factory);

		}

		public IDataCursor CursorFactory(string tableName, CursorMode mode, bool open_incompatible) {

			IDataCursor cursor = null;

			DataTable tables = _data.Tables[Schema_Tables];

			// For a name not in the catalog, Find returns null, and the method then returns null.
			DataRow row = tables.Rows.Find(tableName);

			if (row != null) {

				string tableType = (string)row[Schema_Tables_TableType];

				// The first factory to return a non-null cursor wins; factories return null for
				// types they don't handle.
				foreach (ICursorFactory factory in _factories) {

					cursor = factory.CursorFactory(tableName, tableType, mode, open_incompatible);

					if (cursor != null) {

						break;

					}

				}

				if (cursor == null) {

					switch (tableType) {

						// DATA_TABLE rows name a table in this DataSet, which is wrapped directly.
						case Schema_Tables_TableType_DataTable:

							DataTable table = _data.Tables[tableName];
							cursor = new DataTableCursor(_con, table);
							break;

						default:

							string errMsg = string.Format("SolvinorDatabase.CursorFactory unable to find handler: TABLE_NAME={0}, TABLE_TYPE={1}",
								tableName, tableType);

							// A type that no factory handles and that is not DATA_TABLE is an
							// error.
							throw new ApplicationException(errMsg);

					}

				}

				IBreakableCursor breakable = cursor as IBreakableCursor;

				if (breakable != null) {

					// Subscribing to Closed lets CursorClose drop the cursor from the list once it
					// closes or breaks.
					cursor.Closed += new EventHandler(CursorClose);

					_breakableCursors.Add(breakable);

				}

			}

			return cursor;

		}

#region IDataSchema Members

		public IDataConnection Connection {

			get {

				return _con;

			}

		}

		public void Refresh() {

			// Clearing first rebuilds the catalog from the DataSet's tables and from each
			// factory's current list.
			_data.Tables[Schema_Tables].Clear();

			foreach (DataTable table in _data.Tables) {

				AddTableToSchema(table);

			}

			foreach (ICursorFactory factory in _factories) {

				AddTableInfoToSchema(factory.GetTables());

			}

		}

		public IDataCursor Tables() {

			return new DataTableCursor(_con, _data.Tables[Schema_Tables]);

		}

#endregion IDataSchema Members

		public void CursorClose(object sender, System.EventArgs args) {

			lock(_breakableCursors) {

				_breakableCursors.Remove(sender);

			}

		}

	}

}
