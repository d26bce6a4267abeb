namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Summary description for ICursorFactory.
	/// </summary>
	internal interface ICursorFactory
	{
		TableSchemaInfo[] GetTables();
		/// <summary>
		/// tableType names the type suffix the table was registered under.
		/// </summary>
		IDataCursor CursorFactory(string tableName, string tableType, CursorMode mode, bool open_incompatible);
		void Close();
	}
}
