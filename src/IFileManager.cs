namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Summary description for IFileManager.
	/// </summary>
	public interface IFileManager
	{
		/// <summary>
		/// Closes the manager along with its file cursor and dictionary.
		/// </summary>
		void Close();
		IDataCursor Files { get; }
		IDataRecordBuffer FileBuffer { get; }
		IVirtualDictionary Dictionary { get; }

	}
}
