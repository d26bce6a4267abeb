/*
 * Lists the field definitions of every dictionary file as rows, one per field, using
 * BaseDataCursor's file-then-item navigation with NumFields as the per-file count.
 */
namespace Sage.Data.Pervasive.Transactional
{
    internal class FieldDefCursor : BaseDataCursor
    {
        public FieldDefCursor(IDataConnection con, IFileManager mgr) : base(typeof(FieldDef))	
        {
            _state      = CursorState.Opened;
            _con        = con;
            _mgr        = mgr;
            _numFileID  = _mgr.FileBuffer.FieldSchema.GetFieldNum("FILE_ID");
            _curIndex   = 0;
            _endIndex   = 0;
            _curPos     = CursorPosition.AtStart;
            _indexer    = "FIELD_ID";

            this.Clear();
        }

        protected override int NumItems
        {
            get 
            {
                return _mgr.Dictionary.GetFileDef().NumFields;
            }
        }


        protected override bool GetRowBuffer(bool nav)
        {
            if (nav)
            {
                IVirtualDictionary dictionary = _mgr.Dictionary;
                // FieldID is the 1-based position of the field within its file.
                FieldDef fieldDef = dictionary.GetFieldDef(_curIndex);
                fieldDef.FileID = _mgr.FileBuffer.GetInt32(_numFileID);
                fieldDef.FieldID = _curIndex;
                // ItemAlphaCursor reads a manager back from this row's INTERNAL_IFileManager
                // column to reach the dictionary of the same file.
                fieldDef.FileManager = _mgr;
                base.InternalBufferObject = fieldDef;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
