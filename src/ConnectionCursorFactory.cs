/*
 * Lists the tables of other data connections under prefixed names and opens cursors on them, so
 * one catalog can hold them beside other table sources. Each connection is stored under its prefix
 * plus "_CONNECTION", and that key is also the table type that GetTables reports. CursorFactory
 * finds the connection by that type, strips the name prefix and asks the connection for a cursor.
 * Close closes every registered connection.
 */
using System;
using System.Collections;

namespace Sage.Data.Pervasive.Transactional {

	internal class ConnectionCursorFactory : ICursorFactory {

		private const string TableTypeSuffix = "_CONNECTION";

		private Hashtable _cons;

		public ConnectionCursorFactory() {

			_cons = new Hashtable();

		}

		public void Add(string prefix, IDataConnection con) {

			// Hashtable.Add throws on a prefix already registered, so each prefix maps to exactly
			// one connection.
			_cons.Add((prefix + TableTypeSuffix), new TableTypeInfo(prefix, con));

		}

		private string TableNamePrefix(string prefix) {

			// Names take the upper-cased prefix and an underscore: prefix "gl" with table
			// "ACCOUNTS" gives "GL_ACCOUNTS". The type keeps the prefix as given, so it is
			// "gl_CONNECTION".
			return (prefix.ToUpper() + '_');

		}

#region ICursorFactory Members

		public TableSchemaInfo[] GetTables() {

			ArrayList tables = new ArrayList();

			foreach (TableTypeInfo ti in _cons.Values) {

				IDataCursor cursor = ti.Connection.Schema.Tables();

				for (bool status = cursor.FetchFirst(); status; status = cursor.FetchNext()) {

					string tableName = (string)cursor.RecordBuffer["TABLE_NAME"];

					// Tables whose names start with "ZZ$" are left out of the list.
					if (!tableName.StartsWith("ZZ$")) {

						string combinedTableName = TableNamePrefix(ti.TableTypePrefix) + tableName;
						string combinedTableType = ti.TableTypePrefix + TableTypeSuffix;

						tables.Add(new TableSchemaInfo(combinedTableName, combinedTableType));

					}

				}

				cursor.Close();

			}

			return (TableSchemaInfo[])tables.ToArray(typeof(TableSchemaInfo));

		}

		public IDataCursor CursorFactory(string tableName, string tableType, CursorMode mode, bool open_incompatible) {

			// The Hashtable indexer returns null for an unknown type, and null tells
			// DatabaseManager to ask its next factory.
			TableTypeInfo ti = (TableTypeInfo)_cons[tableType];

			if (ti == null) {

				return null;

			}

			string namePrefix = TableNamePrefix(ti.TableTypePrefix);

			// A name that lacks the prefix is passed to the connection unchanged.
			string rawTableName = tableName.StartsWith(namePrefix) ? tableName.Substring(namePrefix.Length) : tableName;

			return ti.Connection.CreateCursor(rawTableName, mode, open_incompatible);

		}


		public void Close() {

			foreach (TableTypeInfo ti in _cons.Values) {

				ti.Connection.Close();

			}

			_cons = null;

		}

#endregion ICursorFactory Members

		private class TableTypeInfo {

			public string TableTypePrefix;
			public IDataConnection Connection;

			public TableTypeInfo(string prefix, IDataConnection con) {

				this.TableTypePrefix = prefix;
				this.Connection = con;

			}

		}

	}

}
