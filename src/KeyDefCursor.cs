/*
 * Lists the alternate key definitions of every dictionary file as rows, one per key, using
 * BaseDataCursor's navigation with NumAltKeys as the per-file count.
 */
namespace Sage.Data.Pervasive.Transactional
{
    internal class KeyDefCursor : BaseDataCursor
    {
        public KeyDefCursor(IDataConnection con, IFileManager mgr) : base(typeof(KeyDef))	
        {
            _state      = CursorState.Opened;
            _con        = con;
            _mgr        = mgr;
            _numFileID  = _mgr.FileBuffer.FieldSchema.GetFieldNum("FILE_ID");
            _curIndex   = 0;
            _endIndex   = 0;
            _curPos     = CursorPosition.AtStart;
            _indexer    = "KEY_ID";

            this.Clear();
        }

        protected override int NumItems
        {
            get 
            {
                // Files with no alternate keys are stepped over by the navigation.
                return _mgr.Dictionary.GetFileDef().NumAltKeys;
            }
        }


        protected override bool GetRowBuffer(bool nav)
        {
	        if (nav)
            {
                IVirtualDictionary dictionary = _mgr.Dictionary;
                KeyDef keyDef = dictionary.GetKeyDef(_curIndex);
                keyDef.FileID = _mgr.FileBuffer.GetInt32(_numFileID);
                // KeyID is the 1-based position of the key within its file; FetchEQ reads it back
                // from the KEY_ID column.
                keyDef.KeyID = _curIndex;
                base.InternalBufferObject = keyDef;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
