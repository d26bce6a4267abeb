// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's transaction on an accounting data folder.
using Sage.Data.Pervasive.Internal;
using Sage.Data.Pervasive.Transactional;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A transaction on an accounting data folder. The provider writes nothing, so Commit and
	/// Rollback only end it; ending it twice throws InvalidOperationException.
	/// </summary>
	public class XioTransaction : IDataTransaction
	{
		private readonly TransactionEnd _end = new TransactionEnd();

		/// <summary>
		/// The connection and folder are taken and not used.
		/// </summary>
		public XioTransaction(IDataConnection con, IVirtualDataFolder folder)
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
