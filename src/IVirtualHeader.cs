using System.Data;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// One header of a data file; Table has a column per field and the key as primary key.
	/// </summary>
	public interface IVirtualHeader
	{
		int HeaderNum { get; }
		DataTable Table { get; }
	}
}
