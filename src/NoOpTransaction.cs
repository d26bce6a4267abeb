namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Transaction of a connection that writes nothing: Commit and Rollback do nothing.
	/// </summary>
	internal class NoOpTransaction : IDataTransaction
	{
		private IDataConnection _con;

		public NoOpTransaction(IDataConnection con)
		{
			_con = con;
		}

		public void Commit()
		{
		}

		public void Rollback()
		{
		}
	}
}
