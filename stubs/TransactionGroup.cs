// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's transaction groups, of which only the number is kept.
using System.Threading;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A transaction group; each group takes a new number.
	/// </summary>
	public class TransactionGroup
	{
		private static int _lastNumber;

		private readonly int _number;

		/// <summary>
		/// Takes the next number, safely across threads.
		/// </summary>
		public TransactionGroup()
		{
			_number = Interlocked.Increment(ref _lastNumber);
		}

		/// <summary>
		/// The group's number.
		/// </summary>
		public int Number
		{
			get { return _number; }
		}

		/// <summary>
		/// Ends the group; nothing is held, so nothing is released.
		/// </summary>
		public void Close()
		{
		}
	}
}
