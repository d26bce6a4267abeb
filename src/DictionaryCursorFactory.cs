/*
 * Registers dictionary types and serves the eight dictionary tables of each type as cursors. Add
 * records a type under the key "<name>_DCT_FILES". GetTables lists the tables of every registered
 * type, with that key as the table type. CursorFactory maps a table back to its type through that
 * key, and to a cursor class through the table name's suffix. Each cursor gets its own file
 * manager built on a fresh file scan cursor from the connection, so cursors over the same type
 * never share a position.
 */
using System;
using System.Collections;

namespace Sage.Data.Pervasive.Transactional
{
    internal class DictionaryCursorFactory : ICursorFactory
    {
        private const string TableName_FileDefs     = "_DCT_FILE_DEFS";
        private const string TableName_RecordDefs   = "_DCT_RECORD_DEFS";
        private const string TableName_HeadDefs     = "_DCT_HEAD_DEFS";
        private const string TableName_AltKeyDefs   = "_DCT_ALT_KEY_DEFS";
        private const string TableName_FieldDefs    = "_DCT_FIELD_DEFS";
        private const string TableName_ItemAlphas   = "_DCT_ITEM_ALPHAS";
        private const string TableName_SecureDefs   = "_DCT_SECURE_DEFS";
        private const string TableName_AuthDefs     = "_DCT_AUTH_DEFS";

        /// <summary>
        /// Matches the eight TableName_ suffixes, and GetTables sizes its array by it.
        /// </summary>
        private const int    NumTablesPerType       = 8;

        private IDataConnection     _con;
        private IVirtualDataFolder  _folder;
        /// <summary>
        /// Maps each "&lt;name&gt;_DCT_FILES" key to its DctType; Hashtable.Add throws
        /// ArgumentException on a duplicate key, so a type name can be added only once.
        /// </summary>
        private Hashtable           _dctTypes;

        public DictionaryCursorFactory(IDataConnection con) : this(con, null)
        {
        }

        public DictionaryCursorFactory(IDataConnection con, IVirtualDataFolder folder)
        {
            _con = con;
            _folder = folder;
            _dctTypes = new Hashtable();
        }

        #region ICursorFactory Members

        /// <summary>
        /// Example: Add("Abc", scanName, managerType) stores the key "Abc_DCT_FILES" and the name
        /// "ABC". Its tables are then named "ABC_DCT_FILE_DEFS" and so on, while the key keeps the
        /// case it was given.
        /// </summary>
        public void Add(string dctTypeName, string fileScanCursorName, Type type)
        {
            string key = String.Format(@"{0}_DCT_FILES", dctTypeName);
            _dctTypes.Add(key, new DctType(key, dctTypeName.ToUpper(), fileScanCursorName, type));
        }


        /// <summary>
        /// Opens the file scan named for the type and builds the manager by reflection, so
        /// ManagerType needs a public constructor taking the folder and the scan cursor, as
        /// DictionaryFileManager has. The folder is null when the one-argument constructor was
        /// used.
        /// </summary>
        private IFileManager CreateFileManager(DctType dctType, CursorMode mode, bool open_incompatible)
        {
            IDataCursor scanner     = _con.CreateCursor(dctType.CursorName, mode, open_incompatible);
            return (IFileManager)Activator.CreateInstance(dctType.ManagerType, _folder, scanner);
        }


        /// <summary>
        /// Types come out in the Hashtable's enumeration order, not the order of Add, with eight
        /// consecutive entries per type in the order below.
        /// </summary>
        public TableSchemaInfo[] GetTables()
        {
            TableSchemaInfo[] schema = new TableSchemaInfo[_dctTypes.Count * NumTablesPerType];
            int index = 0;
            foreach (DctType dctType in _dctTypes.Values)
            {
                schema[index].TableName = dctType.Name + TableName_FileDefs;
                schema[index].TableType = dctType.Key;
                index++;

                schema[index].TableName = dctType.Name + TableName_RecordDefs;
                schema[index].TableType = dctType.Key;
                index++;

                schema[index].TableName = dctType.Name + TableName_HeadDefs;
                schema[index].TableType = dctType.Key;
                index++;

                schema[index].TableName = dctType.Name + TableName_AltKeyDefs;
                schema[index].TableType = dctType.Key;
                index++;

                schema[index].TableName = dctType.Name + TableName_FieldDefs;
                schema[index].TableType = dctType.Key;
                index++;

                schema[index].TableName = dctType.Name + TableName_ItemAlphas;
                schema[index].TableType = dctType.Key;
                index++;

                schema[index].TableName = dctType.Name + TableName_SecureDefs;
                schema[index].TableType = dctType.Key;
                index++;

                schema[index].TableName = dctType.Name + TableName_AuthDefs;
                schema[index].TableType = dctType.Key;
                index++;
            }

            return schema;
        }


        /// <summary>
        /// Returns null for an unregistered table type or for a name ending in none of the
        /// suffixes. Only the suffix is tested, so the name's prefix is not checked against the
        /// type's Name.
        /// </summary>
        public IDataCursor CursorFactory(string tableName, string tableType, CursorMode mode, bool open_incompatible)
        {
            DctType dctType = _dctTypes[tableType] as DctType;
            if (dctType == null) return null;

            if (tableName.EndsWith(TableName_FileDefs))
            {
                return new FileDefCursor(_con, CreateFileManager(dctType, mode, open_incompatible));
            }
            else if (tableName.EndsWith(TableName_RecordDefs))
            {
                return new RecordDefCursor(_con, CreateFileManager(dctType, mode, open_incompatible));
            }
            else if (tableName.EndsWith(TableName_FieldDefs))
            {
                return new FieldDefCursor(_con, CreateFileManager(dctType, mode, open_incompatible));
            }
            else if (tableName.EndsWith(TableName_HeadDefs))
            {
                return new HeadDefCursor(_con, CreateFileManager(dctType, mode, open_incompatible));
            }
            else if (tableName.EndsWith(TableName_AltKeyDefs))
            {
                return new KeyDefCursor(_con, CreateFileManager(dctType, mode, open_incompatible));
            }
            else if (tableName.EndsWith(TableName_ItemAlphas))
            {
                // Item alphas are read field by field, so this table wraps its own field
                // definitions cursor rather than taking a file manager directly.
                IDataCursor fieldCursor = new FieldDefCursor(_con, CreateFileManager(dctType, mode, open_incompatible));
                return new ItemAlphaCursor(_con, fieldCursor);
            }
            else if (tableName.EndsWith(TableName_SecureDefs))
            {
                return new SecureDefCursor(_con, CreateFileManager(dctType, mode, open_incompatible));
            }
            else if (tableName.EndsWith(TableName_AuthDefs))
            {
                return new AuthDefCursor(_con, CreateFileManager(dctType, mode, open_incompatible));
            }

            return null; // error - table name not found
        }


        /// <summary>
        /// Only drops references; cursors already returned are not closed here.
        /// </summary>
        public void Close()
        {
            _con = null;
            _dctTypes = null;
        }
        #endregion


        #region Private Nested Class
        private class DctType
        {
            public string Key;
            public string Name;
            public string CursorName;
            public Type ManagerType;

            public DctType(string key, string name, string cursorName, Type type)
            {
                Key         = key;
                Name        = name;
                CursorName  = cursorName;
                ManagerType = type;
            }
        }
        #endregion
    }
}
