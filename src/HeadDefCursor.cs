/*
 * Lists the header definitions of every dictionary file as rows, one per header, using
 * BaseDataCursor's navigation with NumHeaders as the per-file count.
 */
namespace Sage.Data.Pervasive.Transactional
{
    internal class HeadDefCursor : BaseDataCursor
    {
        public HeadDefCursor(IDataConnection con, IFileManager mgr) : base(typeof(HeadDef))	
        {
            _state      = CursorState.Opened;
            _con        = con;
            _mgr        = mgr;
            _numFileID  = _mgr.FileBuffer.FieldSchema.GetFieldNum("FILE_ID");
            _curIndex   = 0;
            _endIndex   = 0;
            _curPos     = CursorPosition.AtStart;
            _indexer    = "HEADER_ID";

            this.Clear();
        }


        protected override int NumItems
        {
            get 
            {
                // A file with no headers is stepped over by the navigation.
                return _mgr.Dictionary.GetFileDef().NumHeaders;
            }
        }


        protected override bool GetRowBuffer(bool nav)
        {
            if (nav)
            {
                IVirtualDictionary dictionary = _mgr.Dictionary;
                HeadDef headDef = dictionary.GetHeadDef(_curIndex);
                headDef.FileID = _mgr.FileBuffer.GetInt32(_numFileID);
                // HeaderID is the 1-based item position, the same value that FetchEQ reads back
                // from the HEADER_ID column.
                headDef.HeaderID = _curIndex;
                base.InternalBufferObject = headDef;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
