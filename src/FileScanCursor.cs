/*
 * Serves the result of a FileScanner as a cursor. The scan runs once in the constructor, and each
 * fetch builds a fresh record for the file at the current position using System.IO.FileInfo. The
 * FileScanBuffer struct's Field attributes give the column layout, with FILE_ID as the key.
 * IndexSchema returns the cursor itself.
 */
using System;
using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive.Transactional {

	internal class FileScanCursor : DataBuffer, IDataCursor {

		private struct FileScanBuffer {

			/// <summary>
			/// FILE_ID is the file's 1-based position in this cursor's scan.
			/// </summary>
			[Field("FILE_ID", 1, Key=true)]
			public int FileID;

			[Field("FULLNAME"              , 2)] public string   FullName;
			[Field("DIRECTORY"             , 3)] public string   Directory;
			[Field("FILENAME"              , 4)] public string   FileName;
			[Field("EXTENSION"             , 5)] public string   Extension;
			[Field("CREATION_TIME"         , 6)] public DateTime CreationTime;
			[Field("LAST_ACCESS_TIME"      , 7)] public DateTime LastAccessTime;
			[Field("LAST_WRITE_TIME"       , 8)] public DateTime LastWriteTime;
			[Field("ATTRIBUTES"            , 9)] public int      Attributes;

			/// <summary>
			/// TAG carries the scanner's per-file objects through unchanged and is marked Internal.
			/// </summary>
			[Field("TAG", 10, Internal=true)] public object[] Tag;

		}

		private IDataConnection _con;

		private CursorState _state;
		
		private FileScanInfo[] _files;

		private int _curRowIndex;

		public FileScanCursor(IDataConnection con, FileScanner scanner) : base(typeof(FileScanBuffer)) {
		
			_con = con;

			_state = CursorState.Open;
			// -1 places the cursor before the first file.
			_curRowIndex = -1;

			// The file list is fixed for the cursor's life; files added or removed afterwards are
			// not seen.
			_files = scanner.Scan();

		}

		private bool ValidRowIndex() {

			int maxIndex = _files.Length;

			if (_curRowIndex > -1 && _curRowIndex < maxIndex) {

				return true;

			}

			// Positions past either end are pinned one step outside: with 2 files, 5 becomes 2 and
			// -3 becomes -1.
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

				// File details are read at fetch time, so times and attributes reflect the file
				// when fetched, not when scanned.
				System.IO.FileInfo file = new System.IO.FileInfo(_files[_curRowIndex].File);

				FileScanBuffer row = new FileScanBuffer();

				// Position plus one: the third file gets FILE_ID 3.
				row.FileID = _curRowIndex + 1;

				row.FullName = file.FullName;

				row.Directory = file.DirectoryName;
				// Removes the extension from the name: for "report.txt", LastIndexOf(".txt") is 6,
				// and removing 4 characters leaves "report".
				row.FileName = file.Name.Remove(file.Name.LastIndexOf(file.Extension), file.Extension.Length);

				// The extension is stored without its dot, so ".txt" becomes "txt".
				row.Extension = file.Extension.TrimStart('.');

				row.CreationTime = file.CreationTime;
				row.LastAccessTime = file.LastAccessTime;
				row.LastWriteTime = file.LastWriteTime;

				row.Attributes = (int)file.Attributes;

				row.Tag = _files[_curRowIndex].Tag;

				// Assigning the struct makes it the current record that the buffer's indexers
				// read.
				InternalBufferObject = row;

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

				return this;

			}

		}

		public CursorState State {

			get {

				return _state;

			}

		}

		public int RecordCount {

			get {

				Validations.OpenCursorState(_state);

				return _files.Length;

			}

		}

		public int Index {

			get {

				Validations.OpenCursorState(_state);

				// Only one index exists, so the getter reports the number at ordinal 0. The setter
				// only checks that the number exists and stores nothing.
				return GetIndexNumByOrdinal(0);

			}

			set {

				Validations.OpenCursorState(_state);

				//check indexnum exists
				GetIndexName(value);

			}

		}

		public void Close() {

			// Only an open cursor changes state, so Closed is raised once.
			if (_state == CursorState.Open) {

				_state = CursorState.Closed;

				_files = null;

				if (Closed != null) {

					Closed(this, EventArgs.Empty);

				}

			}

		}

		public event EventHandler Closed;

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

			_curRowIndex = _files.Length - 1;

			return GetRowBuffer();

		}

		public bool FetchEQ() {

			Validations.OpenCursorState(_state);

			// Turns the FILE_ID in the record buffer back into a position: FILE_ID 3 selects the
			// third file.
			_curRowIndex = (int)this["FILE_ID"] - 1;

			return GetRowBuffer();

		}

#endregion IDataCursor Members

	}

}
