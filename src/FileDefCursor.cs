/*
 * Lists one row per dictionary file. Every fetch moves the file scan cursor held by the file
 * manager and, when the move succeeds, loads the current file's FileDef from that file's
 * dictionary. There is no inner index, so navigation, counting and lookup all pass straight
 * through to the file scan.
 */
using System;
using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive.Transactional
{
    internal class FileDefCursor : DataBuffer, IDataCursor
    {
        private CursorState     _state;
        private IDataConnection	_con;
        private IFileManager    _mgr;
        private int             _numFileID;
        
        public FileDefCursor(IDataConnection con, IFileManager mgr) : base(typeof(FileDef))	
        {
            _state      = CursorState.Opened;
            _con        = con;
            _mgr        = mgr;
            _numFileID  = _mgr.FileBuffer.FieldSchema.GetFieldNum("FILE_ID");

            this.Clear();
        }


        /// <summary>
        /// Builds the row only when the scan moved. The FileDef comes from the dictionary of the
        /// file now current, and its FileID is then set from the scan row.
        /// </summary>
        private bool GetRowBuffer(bool nav)
        {
            if (nav)
            {
                IVirtualDictionary dictionary = _mgr.Dictionary;
                FileDef fileDef = dictionary.GetFileDef();
                fileDef.FileID = _mgr.FileBuffer.GetInt32(_numFileID);
                base.InternalBufferObject = fileDef;
                return true;
            }
            else
            {
                return false;
            }
        }


        #region IDataCursor Members

        public IDataConnection Connection
        {
            get { return _con; }
        }

        public IDataRecordBuffer RecordBuffer
        {
            get { return this; }
        }

        public IDataIndexSchema IndexSchema
        {
            get
            {
                Validations.OpenCursorState(_state);

                return this;
            }
        }


        public CursorState State
        {
            get { return _state; }
        }


        /// <summary>
        /// Counts files as the scan cursor reports them, whether or not their dictionaries hold any
        /// items.
        /// </summary>
        public int RecordCount
        {
            get 
            {
                Validations.OpenCursorState(_state);

                return _mgr.Files.RecordCount;
            }
        }


        public int Index
        {
            get
            {
                Validations.OpenCursorState(_state);

                return base.GetIndexNumByOrdinal(0);
            }
            set
            {
                Validations.OpenCursorState(_state);

                base.GetIndexName(value);
            }
        }


        // ---------------------------------------------------------------------------------------
        // Raise the Closed event
        // ---------------------------------------------------------------------------------------
        private EventHandler m_Closed;
        public event EventHandler Closed
        {
            add
			{
				lock(this) { m_Closed += value; }
			}
			remove
			{
				lock (this) { m_Closed -= value; }
			}
		}

        /// <summary>
        /// Closes the scan cursor reached through the manager and drops the manager. The state
        /// check makes a second call do nothing and raises Closed only once.
        /// </summary>
        public void Close()
        {
            if (_state == CursorState.Opened)
            {
                _state = CursorState.Closed;
                _mgr.Files.Close();
                _mgr = null;
                this.CloseBuffer();
                if (m_Closed != null) m_Closed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Each fetch returns false and builds no row when the scan cannot move.
        /// </summary>
        public bool FetchNext()
        {
            Validations.OpenCursorState(_state);

            bool navOK = _mgr.Files.FetchNext();
            return GetRowBuffer(navOK);
        }

        public bool FetchPrevious()
        {
            Validations.OpenCursorState(_state);    

            bool navOK = _mgr.Files.FetchPrevious();
            return GetRowBuffer(navOK);
        }


        public bool FetchCurrent()
        {
            Validations.OpenCursorState(_state);

            bool navOK = _mgr.Files.FetchCurrent();

            return GetRowBuffer(navOK);
        }


        public bool FetchFirst()
        {
            Validations.OpenCursorState(_state);   

            bool navOK = _mgr.Files.FetchFirst();

            return GetRowBuffer(navOK);
        }


        public bool FetchLast()
        {
            Validations.OpenCursorState(_state);   

            bool navOK = _mgr.Files.FetchLast();

            return GetRowBuffer(navOK);
        }


        /// <summary>
        /// Copies this row's FILE_ID into the scan's buffer so that the scan's FetchEQ looks up
        /// that file.
        /// </summary>
        public bool FetchEQ()
        {
            Validations.OpenCursorState(_state);

            _mgr.FileBuffer[_numFileID] = this["FILE_ID"];

            bool navOK = _mgr.Files.FetchEQ();

            return GetRowBuffer(navOK);
        }

        #endregion
    }
}
