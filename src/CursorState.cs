namespace Sage.Data
{
	/// <summary>
	/// State of an IDataCursor; Opened is another name for Open.
	/// </summary>
	public enum CursorState
	{
		Closed,
		Open,
		Broken,
		Opened = Open
	}
}
