namespace Sage.Data
{
	/// <summary>
	/// State of an IDataConnection.
	/// </summary>
	public enum ConnectState
	{
		Closed,
		Open
	}
}
