/*
 * Lists the auth definitions of every dictionary file as rows, one per auth entry. It reuses
 * BaseDataCursor's file-then-item navigation and supplies only the per-file count and the row
 * builder.
 */
namespace Sage.Data.Pervasive.Transactional
{
    // Contains the Auth Records associated with a given file.
    // This cursor gets the information about all the Auth Records
    // in a given file. 
    //
    internal class AuthDefCursor : BaseDataCursor
    {
        public AuthDefCursor(IDataConnection con, IFileManager mgr) : base(typeof(AuthDef))	
        {
            _state      = CursorState.Opened;
            _con        = con;
            _mgr        = mgr;
            _numFileID  = _mgr.FileBuffer.FieldSchema.GetFieldNum("FILE_ID");
            _curIndex   = 0;
            _endIndex   = 0;
            _curPos     = CursorPosition.AtStart;
            _indexer    = "AUTH_ID";

            this.Clear();
        }


        protected override int NumItems
        {
            get 
            {
                // A file whose dictionary holds no auth definitions adds nothing and is stepped
                // over by the navigation.
                return _mgr.Dictionary.GetFileDef().NumAuthDefs;
            }
        }


        protected override bool GetRowBuffer(bool nav)
        {
            if (nav)
            {
                IVirtualDictionary dictionary = _mgr.Dictionary;
                AuthDef authDef = dictionary.GetAuthDef(_curIndex);
                authDef.FileID = _mgr.FileBuffer.GetInt32(_numFileID);
                // AuthID is the 1-based position of the entry within its file, not a value read
                // from the dictionary. FetchEQ reads it back from the AUTH_ID column.
                authDef.AuthID = _curIndex;
                base.InternalBufferObject = authDef;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
