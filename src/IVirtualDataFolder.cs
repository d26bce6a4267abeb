namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A folder of data files opened on the file engine.
	/// </summary>
	public interface IVirtualDataFolder
	{
		void Close();
	}
}
