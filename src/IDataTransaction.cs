namespace Sage.Data
{
	/// <summary>
	/// A transaction begun on a connection.
	/// </summary>
	public interface IDataTransaction
	{
		void Commit();
		void Rollback();
	}
}
