using Sage.Data.Pervasive.Transactional;

namespace Sage.Data
{
	/// <summary>
	/// Catalogue of a connection's tables; Tables() lists TABLE_NAME and TABLE_TYPE.
	/// </summary>
	public interface IDataSchema
	{
		IDataConnection Connection { get; }
		void Refresh();
		IDataCursor Tables();
	}
}
