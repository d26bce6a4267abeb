namespace Sage.Data.Pervasive
{
	/// <summary>
	/// The records and headers of an open data file, by 1-based number.
	/// </summary>
	public interface IVirtualData
	{
		IVirtualRecord GetRecord(int num);
		IVirtualHeader GetHeader(int num);
	}
}
