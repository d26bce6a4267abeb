/*
 * Lists the record definitions of every dictionary file as rows, one per record, using
 * BaseDataCursor's navigation with NumRecords as the per-file count.
 */
namespace Sage.Data.Pervasive.Transactional
{
    internal class RecordDefCursor : BaseDataCursor
    {
        public RecordDefCursor(IDataConnection con, IFileManager mgr) : base(typeof(RecordDef))	
        {
            _state      = CursorState.Opened;
            _con        = con;
            _mgr        = mgr;
            _numFileID  = _mgr.FileBuffer.FieldSchema.GetFieldNum("FILE_ID");
            _curIndex   = 0;
            _endIndex   = 0;
            _curPos     = CursorPosition.AtStart;
            _indexer    = "RECORD_ID";

            this.Clear();
        }


        protected override int NumItems
        {
            get 
            {
                // Files with no records are stepped over by the navigation.
                return _mgr.Dictionary.GetFileDef().NumRecords;
            }
        }


        protected override bool GetRowBuffer(bool nav)
        {
            if (nav)
            {
                IVirtualDictionary dictionary = _mgr.Dictionary;
                RecordDef recordDef = dictionary.GetRecordDef(_curIndex);
                recordDef.FileID = _mgr.FileBuffer.GetInt32(_numFileID);
                // RecordID is the 1-based position within the file; FetchEQ reads it back from the
                // RECORD_ID column to restore the index.
                recordDef.RecordID = _curIndex;
                base.InternalBufferObject = recordDef;
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
