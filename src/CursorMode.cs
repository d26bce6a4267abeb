namespace Sage.Data
{
	/// <summary>
	/// Access mode a cursor or data file is opened with.
	/// </summary>
	public enum CursorMode
	{
		Normal,
		ReadOnly,
		Scan
	}
}
