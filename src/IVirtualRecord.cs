using System.Data;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// One record of a data file; Table has a column per field and the key as primary key.
	/// </summary>
	public interface IVirtualRecord
	{
		int RecordNum { get; }
		DataTable Table { get; }
	}
}
