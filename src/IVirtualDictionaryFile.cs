namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A file opened for its dictionary alone.
	/// </summary>
	public interface IVirtualDictionaryFile
	{
		void Open(string fileName, CursorMode mode);
		void Close();
		IVirtualDictionary Dictionary { get; }
	}
}
