// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's transaction on estimating data files.
using Sage.Data.Pervasive.Internal;
using Sage.Data.Pervasive.Transactional;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A transaction on estimating data files. The provider writes nothing, so Commit and
	/// Rollback only end it; ending it twice throws InvalidOperationException.
	/// </summary>
	public class TsioTransaction : IDataTransaction
	{
		private readonly TransactionEnd _end = new TransactionEnd();

		/// <summary>
		/// The connection is taken and not used.
		/// </summary>
		public TsioTransaction(IDataConnection con)
		{
		}

		/// <summary>
		/// Ends the transaction.
		/// </summary>
		public void Commit()
		{
			_end.End();
		}

		/// <summary>
		/// Ends the transaction.
		/// </summary>
		public void Rollback()
		{
			_end.End();
		}
	}
}
