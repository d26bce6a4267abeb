// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's transaction on estimating data files.
using Sage.Data.Pervasive.Transactional;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A transaction on estimating data files. The provider writes nothing, so Commit and
	/// Rollback do nothing.
	/// </summary>
	public class TsioTransaction : IDataTransaction
	{
		/// <summary>
		/// The connection is taken and not used.
		/// </summary>
		public TsioTransaction(IDataConnection con)
		{
		}

		/// <summary>
		/// Does nothing: there is nothing written to keep.
		/// </summary>
		public void Commit()
		{
		}

		/// <summary>
		/// Does nothing: there is nothing written to undo.
		/// </summary>
		public void Rollback()
		{
		}
	}
}
