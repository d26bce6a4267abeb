// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's transaction on an accounting data folder.
using Sage.Data.Pervasive.Transactional;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A transaction on an accounting data folder. The provider writes nothing, so Commit and
	/// Rollback do nothing.
	/// </summary>
	public class XioTransaction : IDataTransaction
	{
		/// <summary>
		/// The connection and folder are taken and not used.
		/// </summary>
		public XioTransaction(IDataConnection con, IVirtualDataFolder folder)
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
