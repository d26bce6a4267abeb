namespace Sage.Data
{
	/// <summary>
	/// Indexes of a cursor; an unknown number or ordinal throws.
	/// </summary>
	public interface IDataIndexSchema
	{
		int GetIndexNumByOrdinal(int ord);
		string GetIndexName(int num);
	}
}
