/*
 * Lists the item alphas of every field of every dictionary file as rows. It drives a field
 * definitions cursor as its outer level and keeps its own 1-based item index within the current
 * field, taking the item count from that field row's NUM_ITEMS column. Navigation mirrors
 * BaseDataCursor one level down: it steps through items, and at a field boundary it moves the
 * field cursor, skipping fields with no items. Rows are built through the file manager carried on
 * the field row, so the dictionary used is the one the field cursor has open.
 */
using System;
using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive.Transactional
{
    internal class ItemAlphaCursor : DataBuffer, IDataCursor
    {
        private CursorState     _state;
        private IDataConnection _con;
        private IDataCursor     _fieldCursor;
        private IDataRecordBuffer _fieldBuffer;
        private int             _numFileID;
        private int             _numFieldID;
        /// <summary>
        /// Column number of NUM_ITEMS in the field row, not a count.
        /// </summary>
        private int             _numItems;
        private int             _curIndex;
        /// <summary>
        /// One past the current field's last item; a value of 1 means the field has no items.
        /// </summary>
        private int             _endIndex;
        private CursorPosition  _curPos;

        private enum CursorPosition
        {
            AtStart = 0,
            Normal  = 1,
            AtEnd   = 2
        }

        public ItemAlphaCursor(IDataConnection con, IDataCursor fieldCursor) : base(typeof(ItemAlpha))	
        {
            _state          = CursorState.Opened;

            _con            = con;

            _fieldCursor    = fieldCursor;
            // The field cursor is read as its own record buffer, just as BaseDataCursor's
            // RecordBuffer returns the cursor itself.
            _fieldBuffer    = fieldCursor as IDataRecordBuffer;
            IDataFieldSchema schema = _fieldBuffer.FieldSchema;
            _numFileID      = schema.GetFieldNum("FILE_ID");
            _numFieldID     = schema.GetFieldNum("FIELD_ID");
            _numItems       = schema.GetFieldNum("NUM_ITEMS");
            _curIndex       = 0;
            _endIndex       = 0;
            _curPos         = CursorPosition.AtStart;

            this.Clear();
        }


        private int NumItems
        {
            get { return _fieldBuffer.GetInt32(_numItems); }
        }


        /// <summary>
        /// Moves the field cursor one field, which itself crosses files, and lands on item 1 going
        /// forward or on the last item going backward. It loops past fields whose NUM_ITEMS is 0.
        /// Example going backward: passing an empty field (_endIndex 1) and then reaching one with
        /// 4 items gives _endIndex 5 and index 4. Running out sets AtEnd going forward or AtStart
        /// going backward.
        /// </summary>
        private bool MoveFile(bool forward)
        {
            bool navOK = false;

            if (forward)
            {
                do
                {
                    navOK = _fieldCursor.FetchNext();
                    if (navOK)
                    {
                        _curPos = CursorPosition.Normal;
                        _endIndex = NumItems + 1;
                        _curIndex = 1;
                    }
                    else
                    {
                        _curPos = CursorPosition.AtEnd;
                        break;
                    }
                }
                while (_endIndex == 1); // skip fields with no items
            }
            else // moving backwards
            {
                do
                {
                    navOK = _fieldCursor.FetchPrevious();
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
                while (navOK && _endIndex == 1); // skip fields with no items
            }

            return navOK;
        }


        /// <summary>
        /// Fetches the item from the dictionary through the manager stored on the field row, keyed
        /// by that row's FIELD_ID and the 1-based item index. FileID comes from the field row, and
        /// FieldID and ItemID from the key just used.
        /// </summary>
        private bool GetRowBuffer(bool nav)
        {
            if (nav)
            {
                IFileManager mgr = (IFileManager)_fieldBuffer["INTERNAL_IFileManager"];
                IVirtualDictionary dictionary = mgr.Dictionary;
                int fieldID = _fieldBuffer.GetInt32(_numFieldID);
                ItemAlpha itemAlpha = dictionary.GetItemAlpha(fieldID, _curIndex);
                itemAlpha.FileID = _fieldBuffer.GetInt32(_numFileID);
                itemAlpha.FieldID = fieldID;
                itemAlpha.ItemID = _curIndex;
                base.InternalBufferObject = itemAlpha;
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
        /// Sums NUM_ITEMS over every field of every file by scanning the field cursor alone; fields
        /// with 3, 0 and 2 items give 5. This leaves the field cursor past its end, so the item
        /// position is rebuilt afterwards.
        /// </summary>
        public int RecordCount
        {
            get 
            {
                Validations.OpenCursorState(_state);
                    
                int saveFileID = base.GetInt32(1);
                int saveFieldID = base.GetInt32(2);
                CursorPosition savePos = _curPos;
                int ret = 0;

                bool result = _fieldCursor.FetchFirst();
                while (result)
                {
                    ret += NumItems;
                    result = _fieldCursor.FetchNext();
                }

                //-----------------------------------------------
                // begin Restore current fetch
                //-----------------------------------------------
                base.PutInt32(1, saveFileID);
                base.PutInt32(2, saveFieldID);
                // Restores the position from FILE_ID, FIELD_ID and ITEM_ID in this buffer; a cursor
                // that stood before the first item is put back there, and one past the last stays
                // there, as the count leaves the field cursor past its end.
                if (savePos == CursorPosition.AtStart)
                {
                    FetchFirst();
                    FetchPrevious();
                }
                else if (savePos == CursorPosition.Normal)
                {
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
        /// Handlers are changed under a lock on the cursor, and the event fires once, from the
        /// first Close on an open cursor.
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
        /// Closing the field cursor also closes its file manager, since BaseDataCursor.Close closes
        /// _mgr.
        /// </summary>
        public void Close()
        {
            if (_state == CursorState.Opened)
            {
                _state = CursorState.Closed;
                _fieldCursor.Close();
                this.CloseBuffer();
                if (m_Closed != null) m_Closed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Advances the item index within the field and moves to the next nonempty field on
        /// reaching _endIndex. Example: with 2 items, index 2 becomes 3, which equals _endIndex 3
        /// and triggers MoveFile(true). From AtEnd it returns false without moving.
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
                case CursorPosition.AtEnd:
                    break;
            }

            return GetRowBuffer(navOK);
        }

        /// <summary>
        /// Steps back within the field and, below index 1, moves to the last item of the previous
        /// nonempty field. From AtStart or AtEnd it starts with MoveFile(false).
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
        /// Refetches the current field row and rebuilds the row for the unchanged item index.
        /// </summary>
        public bool FetchCurrent()
        {
            Validations.OpenCursorState(_state);

            bool navOK = _fieldCursor.FetchCurrent();

            return GetRowBuffer(navOK);
        }


        /// <summary>
        /// Starts at item 1 of the first field and carries on to the first field that has items. If
        /// the field cursor has no rows at all, the cursor goes AtEnd.
        /// </summary>
        public bool FetchFirst()
        {
            Validations.OpenCursorState(_state);   

            bool navOK = _fieldCursor.FetchFirst();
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
        /// Starts at the last item of the last field and steps back past fields with no items.
        /// </summary>
        public bool FetchLast()
        {
            Validations.OpenCursorState(_state);   

            bool navOK = _fieldCursor.FetchLast();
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
        /// Finds the field, then takes the item index from this row's ITEM_ID as stored.
        /// </summary>
        public bool FetchEQ()
        {
            Validations.OpenCursorState(_state);

            // The file and field ids are copied across, so the field cursor finds this item's field.
            _fieldBuffer[_numFileID] = this["FILE_ID"];
            _fieldBuffer[_numFieldID] = this["FIELD_ID"];

            bool navOK = _fieldCursor.FetchEQ();
            if (navOK)
            {
                _curPos = CursorPosition.Normal;
                _endIndex = NumItems + 1; 
                _curIndex = (int)this["ITEM_ID"];
                // A field with no items holds no such item.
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
