/*
 * Answers field-schema queries straight from a DataTable's columns, with a field number being the
 * column's ordinal.
 */
using System;
using System.Data;

namespace Sage.Data.Pervasive.Transactional {

	internal sealed class DataTableFieldSchema : IDataFieldSchema {

		private DataTable _table;

		public DataTableFieldSchema(DataTable table) {

			_table = table;

		}

#region IDataFieldSchema Members

		public int FieldCount {

			get { return _table.Columns.Count; }

		}

		public int GetFieldNumByOrdinal(int ord) {

			// Returns the column's own ordinal, so ordinal and field number are the same value.
			return _table.Columns[ord].Ordinal;

		}

		public string GetFieldTypeName(int num) {

			return _table.Columns[num].DataType.Name;

		}

		public int GetFieldNum(string name) {

			// The name indexer returns null for an unknown column, which is turned into an
			// IndexOutOfRangeException.
			DataColumn dc = _table.Columns[name];

			if (dc != null) {

				return dc.Ordinal;

			}

			else {

				throw new IndexOutOfRangeException(string.Format("Field name {0} is not in this schema.", name));

			}

		}

		public string GetFieldName(int num) {

			return _table.Columns[num].ColumnName;

		}

		public string GetFieldDescription(int num) {

			// A column has no separate description, so its name serves as one.
			return _table.Columns[num].ColumnName;

		}

		public Type GetFieldType(int num) {

			return _table.Columns[num].DataType;

		}

#endregion IDataFieldSchema Members

	}

}
