/*
 * Lists the secure definitions of every dictionary file as rows, one per entry, using
 * BaseDataCursor's navigation with NumSecureDefs as the per-file count.
 */
namespace Sage.Data.Pervasive.Transactional
{
    internal class SecureDefCursor : BaseDataCursor
    {
        public SecureDefCursor(IDataConnection con, IFileManager mgr) : base(typeof(SecureDef))	
        {
            _state      = CursorState.Opened;
            _con        = con;
            _mgr        = mgr;
            _numFileID  = _mgr.FileBuffer.FieldSchema.GetFieldNum("FILE_ID");
            _curIndex   = 0;
            _endIndex   = 0;
            _curPos     = CursorPosition.AtStart;
            _indexer    = "SECURE_ID";

            this.Clear();
        }


        protected override int NumItems
        {
            get 
            {
                // Files with no secure definitions are stepped over by the navigation.
                return _mgr.Dictionary.GetFileDef().NumSecureDefs;
            }
        }


        protected override bool GetRowBuffer(bool nav)
        {
            if (nav)
            {
                IVirtualDictionary dictionary = _mgr.Dictionary;
                SecureDef secureDef = dictionary.GetSecureDef(_curIndex);
                secureDef.FileID = _mgr.FileBuffer.GetInt32(_numFileID);
                // SecureID is the 1-based position within the file; FetchEQ reads it back from the
                // SECURE_ID column to restore the index.
                secureDef.SecureID = _curIndex;
                base.InternalBufferObject = secureDef;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
