namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Summary description for IBreakableCursor.
	/// </summary>
	internal interface IBreakableCursor
	{
		/// <summary>
		/// Interrupts a running cursor.
		/// </summary>
		void Break();
	}
}
