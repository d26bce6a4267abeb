namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A data file opened with its records and headers.
	/// </summary>
	public interface IVirtualDataFile : IVirtualDictionaryFile
	{
		void Open(string fileName, int tranGroup, CursorMode mode, bool open_incompatible);
		IVirtualData Data { get; }
	}
}
