/*
 * Tracks the file scan cursor for one dictionary type and opens, on demand, the dictionary file
 * for whichever file row is current. The TAG column of that row supplies the class to create, and
 * FULLNAME supplies the file to open. The opened file is kept until the scan moves to a row with a
 * different FILE_ID.
 */
using System;

namespace Sage.Data.Pervasive.Transactional
{
    internal class DictionaryFileManager : IFileManager
    {
        private IVirtualDataFolder      _folder;
        private IDataCursor             _cursor;
        private IDataRecordBuffer       _buffer;
        private int                     _numFileID;
        private int                     _numFileName;
        private int                     _numTag;
        private int                     _lastFileID;
        private IVirtualDictionaryFile  _curFile;

        public DictionaryFileManager(IVirtualDataFolder folder, IDataCursor cursor)
        {
            _folder = folder;
            _cursor = cursor;
            _buffer = _cursor.RecordBuffer;

            IDataFieldSchema schema = _buffer.FieldSchema;
            _numFileID      = schema.GetFieldNum("FILE_ID");
            _numFileName    = schema.GetFieldNum("FULLNAME");
            _numTag         = schema.GetFieldNum("TAG");
            // Starts at -1 so the first read of Dictionary opens a file.
            _lastFileID     = -1;
            _curFile        = null;
        }


        #region IFileManager Members

        /// <summary>
        /// Closes the open dictionary file before the scan cursor; setting both to null makes a
        /// repeated Close do nothing.
        /// </summary>
        public void Close()
        {
            if (_curFile != null)
            {
                _curFile.Close();
                _curFile = null;
            }

            if (_cursor != null)
            {
                _cursor.Close();
                _cursor = null;
                _buffer = null;
            }
        }

        public IDataCursor Files
        {
            get { return _cursor; }
        }

        public IDataRecordBuffer FileBuffer
        {
            get { return _buffer; }
        }


        /// <summary>
        /// Reopens only when the scan's current FILE_ID differs from the last one opened, so
        /// repeated reads on the same file reuse the open file.
        /// </summary>
        public IVirtualDictionary Dictionary
        {
            get
            {
                if (_lastFileID != FileID)
                {
                    if (_curFile != null) _curFile.Close();
                    _curFile = Activator.CreateInstance(Tag, _folder) as IVirtualDictionaryFile;
                    _curFile.Open(FileName, CursorMode.Normal);
                    // Kept only once the file is open, so a failed open is tried again.
                    _lastFileID = FileID;
                }
                return _curFile.Dictionary;
            }
        }
        #endregion


        #region Private Properties

        private int FileID
        {
            get { return _buffer.GetInt32(_numFileID); }
        }


        private string FileName
        {
            get { return _buffer.GetString(_numFileName); }
        }


        private Type Tag
        {
            get
            {
                // TAG holds an object array whose first element is the dictionary file's Type,
                // which is created with the folder as its argument.
                object[] tag = (object[])_buffer[_numTag];
                return (Type)tag[0];
            }
        }
        #endregion
    }
}
