/*
 * Presents an in-memory DataTable as a cursor. A DataView sorted on the primary key gives the row
 * order, and an integer position walks that order. Each fetch moves the position, pins it at the
 * ends and copies the row's values into a detached row that serves as the record buffer, so edits
 * made through the indexers never reach the table. Closing or breaking drops the schema and view
 * and raises Closed once.
 */
using System;
using System.Data;
using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive.Transactional {

	internal class DataTableCursor : DataRecordBufferBase, IDataCursor, IBreakableCursor {

		private CursorState _state;

		private IDataConnection _con;

		private DataView _view;

		private int _index;

		private int _curRowIndex;
		private DataRow _curRowBuffer;

		private DataIndexSchema _indexSchema;
		private DataTableFieldSchema _fieldSchema;

		public DataTableCursor(IDataConnection con, DataTable dt) {

			// The key drives the view's default sort and FetchEQ's lookup.
			if (dt.PrimaryKey.Length == 0){

				throw new ArgumentException("DataTable requires a primary key.");

			}

			_state = CursorState.Open;

			_con = con;
			_view = new DataView(dt);
			_view.ApplyDefaultSort = true;

			_fieldSchema = new DataTableFieldSchema(_view.Table);

			string[] pkNames = new string[dt.PrimaryKey.Length];
			int[] pkNums = new int[dt.PrimaryKey.Length];

			for (int index = 0; index < pkNames.Length; index++) {

				pkNames[index] = dt.PrimaryKey[index].ColumnName;
				pkNums[index] = _fieldSchema.GetFieldNum(pkNames[index]);

			}

			_indexSchema = DataIndexSchema.PrimaryKeyAndNoKey(pkNames, pkNums);
			_index = 0;
			// -1 places the cursor before the first row, so the first FetchNext lands on row 0.
			_curRowIndex = -1;

			// Creates the detached buffer row from the table's columns.
			Clear();

		}

		/// <summary>
		/// Finalization runs Close, so Closed is raised then if the cursor was still open.
		/// </summary>
		~DataTableCursor() {

			Close();

		}

		private void Close(CursorState state) {

			// Only an open cursor changes state, so whichever of Close or Break comes first sets
			// the final state and raises Closed; later calls do nothing.
			if (_state == CursorState.Open) {

				_state = state;

				_indexSchema = null;
				_fieldSchema = null;
				_view = null;

				if (Closed != null) {

					Closed(this, System.EventArgs.Empty);

				}

			}

		}

		private bool ValidRowIndex() {

			int maxIndex = _view.Count;

			if (_curRowIndex > -1 && _curRowIndex < maxIndex) {

				return true;

			}

			// A position past either end is pinned one step outside the range. With 3 rows, 5
			// becomes 3 and -4 becomes -1, so one FetchPrevious from past the end lands on the
			// last row.
			if (_curRowIndex > maxIndex) {

				_curRowIndex = maxIndex;

			}

			else if (_curRowIndex < -1) {

				_curRowIndex = -1;

			}

			return false;

		}

		private bool GetRowBuffer() {

			if (ValidRowIndex()) {

				// ItemArray copies the values into the buffer row, so the buffer does not track
				// later changes to the table row.
				_curRowBuffer.ItemArray = _view[_curRowIndex].Row.ItemArray;

				return true;

			}

			return false;

		}

#region IDataCursor Members

		public IDataConnection Connection {

			get {

				return _con;

			}

		}

		public IDataRecordBuffer RecordBuffer {

			get {

				return this;

			}

		}

		public IDataIndexSchema IndexSchema {

			get {

				Validations.OpenCursorState(_state);

				return _indexSchema;

			}

		}

		public CursorState State {

			get {

				return _state;

			}

		}

		public int Index {

			get {

				Validations.OpenCursorState(_state);

				return _index;

			}

			set {

				Validations.OpenCursorState(_state);

				//check indexnum exists
				_indexSchema.GetIndexName(value);

				_index = value;

				// Only index 0 keeps the primary-key sort; any other index number turns the
				// default sort off.
				if (_index == 0) {

					_view.ApplyDefaultSort = true;

				}

				else {

					_view.ApplyDefaultSort = false;

				}

			}

		}

		public int RecordCount {

			get {

				Validations.OpenCursorState(_state);

				return _view.Count;

			}

		}

		public void Close() {

			Close(CursorState.Closed);

		}

		public event System.EventHandler Closed;

		public bool FetchNext() {

			Validations.OpenCursorState(_state);

			_curRowIndex++;

			return GetRowBuffer();

		}

		public bool FetchPrevious() {

			Validations.OpenCursorState(_state);

			_curRowIndex--;

			return GetRowBuffer();

		}

		public bool FetchCurrent() {

			Validations.OpenCursorState(_state);

			return GetRowBuffer();

		}

		public bool FetchFirst() {

			Validations.OpenCursorState(_state);

			_curRowIndex = 0;

			return GetRowBuffer();

		}

		public bool FetchLast() {

			Validations.OpenCursorState(_state);

			_curRowIndex = _view.Count - 1;

			return GetRowBuffer();

		}

		public bool FetchEQ() {

			Validations.OpenCursorState(_state);
			// -1 denotes the no-key index, on which FetchEQ is refused.
			Validations.NoKeyNotAllowed(_index);

			DataColumn[] pk = _view.Table.PrimaryKey;

			object[] values = new object[pk.Length];

			// The key values are read from the record buffer, so the caller sets the key fields
			// before calling FetchEQ.
			for (int i = 0; i < pk.Length; i++) {

				values[i] = this[pk[i].Ordinal];

			}

			// DataView.Find returns -1 when no row matches, and GetRowBuffer then reports false.
			_curRowIndex = _view.Find(values);

			return GetRowBuffer();

		}

#endregion IDataCursor Members

#region DataRecordBufferBase Members

		public override IDataFieldSchema FieldSchema {

			get {

				return _fieldSchema;

			}
		}
		public override object this[int i] {

			get { return _curRowBuffer[i]; }
			set { _curRowBuffer[i] = value; }

		}

		public override object this[string name] {

			get { return _curRowBuffer[name]; }
			set { _curRowBuffer[name] = value; }

		}

		/// <summary>
		/// NewRow gives a fresh detached row holding the table's column defaults.
		/// </summary>
		public override void Clear() {

			_curRowBuffer = _view.Table.NewRow();

		}

#endregion DataRecordBufferBase Members

#region IBreakableCursor Members

		/// <summary>
		/// Ends the cursor like Close but leaves State as Broken, so later calls fail with the
		/// broken-state message.
		/// </summary>
		public void Break() {

			Close(CursorState.Broken);

		}

		#endregion
	}

}
