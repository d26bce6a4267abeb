/*
 * The common contract for every connection type: settings are assigned while closed, Open builds
 * the schema and transaction group, and cursors, files and transactions come from the open
 * connection.
 */
namespace Sage.Data.Pervasive.Transactional
{

	public interface IDataConnection
	{
		string DatabaseQualifier { get; set; }
		NameMode NamingMode { get; set; }
		string UserID { get; set; }
		string Password { get; set; }

		ConnectState State  { get; }
		IDataSchema Schema { get; }
		int TransactionGroup { get; }

		void Open();
		void Close();

		void CreateFile(string filename, string dictionaryname);

		IDataCursor CreateCursor(string name);
		IDataCursor CreateCursor(string name, CursorMode mode, bool open_incompatible);

		IDataTransaction BeginTransaction();

	}
}
