// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's end of a transaction; the provider writes nothing, so there is nothing to keep.
using System;

namespace Sage.Data.Pervasive.Internal
{
	/// <summary>
	/// Marks a transaction ended; ending it a second time throws.
	/// </summary>
	internal sealed class TransactionEnd
	{
		private bool _ended;

		/// <summary>
		/// Throws InvalidOperationException when the transaction has already ended.
		/// </summary>
		internal void End()
		{
			if (_ended)
			{
				throw new InvalidOperationException("The transaction has already ended.");
			}
			_ended = true;
		}
	}
}
