/*
 * Gives the shared two-level navigation for dictionary cursors: an outer scan over files, held by
 * the file manager, and an inner 1-based index over the items of the current file. Derived cursors
 * set the fields in their constructors and override NumItems and GetRowBuffer. Every fetch either
 * moves _curIndex or, at a file boundary, calls MoveFile, and then hands the outcome to
 * GetRowBuffer, which builds the row only on success. _curPos records whether the cursor stands
 * before the first row, on a row, or past the last, and that decides what FetchNext and
 * FetchPrevious do next.
 */
using System;
using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive.Transactional
{
    internal class BaseDataCursor : DataBuffer, IDataCursor
    {
        protected CursorState           _state;
        protected IDataConnection       _con;
        protected int                   _numFileID;
        protected int                   _curIndex;
        /// <summary>
        /// One past the current file's last item, so valid indexes run from 1 to _endIndex - 1; a
        /// value of 1 marks a file with no items.
        /// </summary>
        protected int                   _endIndex;
        protected CursorPosition        _curPos;
        protected IFileManager          _mgr;
        /// <summary>
        /// Names the column that FetchEQ reads as the item index.
        /// </summary>
        protected string                _indexer;

        protected enum CursorPosition
        {
            AtStart = 0,
            Normal  = 1,
            AtEnd   = 2
        }

        public BaseDataCursor(Type type) : base(type){}


        // ---------------------------------------------------------------------------------------
        // This method needs to be over-ridden in the derived class.
        // ---------------------------------------------------------------------------------------
        protected virtual int NumItems { get { return 0; } }
        protected virtual bool GetRowBuffer(bool nav) { return false; }


        /// <summary>
        /// Steps the file scan one file in the given direction and lands on the first item going
        /// forward or the last item going backward, repeating past files whose NumItems is 0.
        /// Example going forward over files holding 2, 0 and 3 items: leaving the first file, the
        /// second gives _endIndex 1 and is skipped, so the cursor lands on index 1 of the third.
        /// When the scan runs out, _curPos becomes AtEnd going forward or AtStart going backward,
        /// and the method returns false.
        /// </summary>
        protected bool MoveFile(bool forward)
        {
            bool navOK = false; // nav stands for NAVIGATE

            if (forward)
            {
                do
                {
                    navOK = _mgr.Files.FetchNext();
                    if (navOK)
                    {
                        _curPos = CursorPosition.Normal;
                        // NumItems is read after the fetch because the manager's Dictionary
                        // follows whichever file row is now current.
                        _endIndex = NumItems + 1;
                        _curIndex = 1;
                    }
                    else
                    {
                        _curPos = CursorPosition.AtEnd;
                        break;
                    }
                }
                while (_endIndex == 1); // skip files with no items
            }
            else // moving backwards
            {
                do
                {
                    navOK = _mgr.Files.FetchPrevious();
                    if (navOK)
                    {
                        _curPos = CursorPosition.Normal;
                        _endIndex = NumItems + 1;
                        _curIndex = (_endIndex - 1);
                    }
                    else
                    {
                        _curPos = CursorPosition.AtStart;
                    }
                }
                while (navOK && _endIndex == 1); // skip files with no items
            }

            return navOK;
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
        /// Adds NumItems over every file by driving the file scan directly, so files with no items
        /// add 0; files holding 2, 0 and 3 items give a count of 5. The scan leaves the file cursor
        /// past its end, which is why the position is rebuilt afterwards.
        /// </summary>
        public int RecordCount
        {
            get 
            {
                Validations.OpenCursorState(_state);
                    
                int saveFileID = base.GetInt32(1);
                int saveItemID = base.GetInt32(2);
                CursorPosition savePos = _curPos;
                int ret = 0;

                bool result = _mgr.Files.FetchFirst();
                while (result)
                {
                    ret += NumItems;
                    result = _mgr.Files.FetchNext();
                }

                //-----------------------------------------------
                // begin Restore current fetch
                //-----------------------------------------------
                base.PutInt32(1, saveFileID);
                base.PutInt32(2, saveItemID);
                // Repositions on the saved file and item; a cursor that stood before the first row
                // is put back there, and one past the last stays there, as the count leaves the
                // scan past its end.
                if (savePos == CursorPosition.AtStart)
                {
                    FetchFirst();
                    FetchPrevious();
                }
                else if (savePos == CursorPosition.Normal)
                {
                    // FetchEQ finds the row again from the FILE_ID and item-index columns of this
                    // buffer.
                    FetchEQ();
                }
                // end Restore current fetch
                //-----------------------------------------------

                return ret;
            }
        }


        public int Index
        {
            get
            {
                Validations.OpenCursorState(_state);

                return GetIndexNumByOrdinal(0);
            }
            set
            {
                Validations.OpenCursorState(_state);

                GetIndexName(value);
            }
        }


        // ---------------------------------------------------------------------------------------
        // Raise the Closed event
        // ---------------------------------------------------------------------------------------
        private EventHandler m_Closed;
        /// <summary>
        /// Handlers are added and removed under a lock on the cursor.
        /// </summary>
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
        /// Marks the cursor closed before releasing the file manager, so a second call does nothing
        /// and Closed fires only once. For DictionaryFileManager, closing the manager also closes
        /// the open dictionary file and the file scan cursor.
        /// </summary>
        public void Close()
        {
            if (_state == CursorState.Opened)
            {
                _state = CursorState.Closed;
                _mgr.Close();
                _mgr = null;
                this.CloseBuffer();
                if (m_Closed != null) m_Closed(this, new EventArgs());
            }
        }

        /// <summary>
        /// From AtStart, moves to the first item of the first nonempty file. On a row, it advances
        /// the index and crosses to the next nonempty file when the index reaches _endIndex.
        /// Example: a file with 3 items has _endIndex 4, so advancing from index 3 to 4 triggers
        /// MoveFile(true).
        /// </summary>
        public bool FetchNext()
        {
            Validations.OpenCursorState(_state);
                  
            bool navOK = false;
            switch (_curPos)
            {
                case CursorPosition.AtStart:
                    navOK = MoveFile(true);
                    break;
                case CursorPosition.Normal:
                    _curIndex++;
                    if (_curIndex < _endIndex)
                    {
                        navOK = true;
                    }
                    else
                    {
                        navOK = MoveFile(true);
                    }
                    break;
                // At the end there is no wrap-around; FetchNext keeps returning false until a
                // FetchPrevious, FetchFirst, FetchLast or FetchEQ repositions the cursor.
                case CursorPosition.AtEnd:
                    break;
            }

            return GetRowBuffer(navOK);
        }

        /// <summary>
        /// Mirrors FetchNext in reverse. Going below index 1 crosses to the last item of the
        /// previous nonempty file, and from AtStart or AtEnd it starts with MoveFile(false).
        /// </summary>
        public bool FetchPrevious()
        {
            Validations.OpenCursorState(_state);    

            bool navOK = false;
            switch (_curPos)
            {
                case CursorPosition.AtStart:
                    navOK = MoveFile(false);
                    break;
                case CursorPosition.Normal:
                    _curIndex--;
                    if (_curIndex > 0)
                    {
                        navOK = true;
                    }
                    else
                    {
                        navOK = MoveFile(false);
                    }
                    break;
                case CursorPosition.AtEnd:
                    navOK = MoveFile(false);
                    break;
            }

            return GetRowBuffer(navOK);
        }


        /// <summary>
        /// Refetches the current file row and rebuilds the row for the unchanged _curIndex; _curPos
        /// is left as it was.
        /// </summary>
        public bool FetchCurrent()
        {
            Validations.OpenCursorState(_state);

            bool navOK = _mgr.Files.FetchCurrent();

            return GetRowBuffer(navOK);
        }


        /// <summary>
        /// Positions on item 1 of the first file; if that file has no items, MoveFile(true) carries
        /// on to the first nonempty one. With no files at all, the cursor goes AtEnd.
        /// </summary>
        public bool FetchFirst()
        {
            Validations.OpenCursorState(_state);   

            bool navOK = _mgr.Files.FetchFirst();
            if (navOK)
            {
                _curPos = CursorPosition.Normal;
                _endIndex = NumItems + 1; 
                _curIndex = 1;
                if (_endIndex == 1)
                {
                    navOK = MoveFile(true);
                }
            }
            else
            {
                _curPos = CursorPosition.AtEnd;
            }

            return GetRowBuffer(navOK);
        }


        /// <summary>
        /// Positions on the last item of the last file and steps back over empty files. With no
        /// files, the cursor goes AtEnd, so a following FetchPrevious starts again from the last
        /// file.
        /// </summary>
        public bool FetchLast()
        {
            Validations.OpenCursorState(_state);   

            bool navOK = _mgr.Files.FetchLast();
            if (navOK)
            {
                _curPos = CursorPosition.Normal;
                _endIndex = NumItems + 1; 
                _curIndex = (_endIndex - 1);
                if (_endIndex == 1)
                {
                    navOK = MoveFile(false);
                }
            }
            else
            {
                _curPos = CursorPosition.AtEnd;
            }

            return GetRowBuffer(navOK);
        }


        /// <summary>
        /// Looks up the file named by this row's FILE_ID through the file scan's FetchEQ. It then
        /// takes the item index from the _indexer column as stored.
        /// </summary>
        public bool FetchEQ()
        {
            Validations.OpenCursorState(_state);

            // The wanted FILE_ID reaches the file scan's FetchEQ through the scan's own buffer.
            _mgr.FileBuffer[_numFileID] = base["FILE_ID"];

            bool navOK = _mgr.Files.FetchEQ();
            if (navOK)
            {
                _curPos = CursorPosition.Normal;
                _endIndex = NumItems + 1; 
                _curIndex = (int)base[_indexer];
                // A file with no items holds no such row.
                if (_endIndex == 1)
                {
                    navOK = false;
                    _curPos = CursorPosition.AtEnd;
                }
            }
            else
            {
                _curPos = CursorPosition.AtEnd;
            }

            return GetRowBuffer(navOK);
        }

        #endregion
    }
}
