namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Cursor over the table of one record or header of an open data file.
	/// </summary>
	internal class IORecordCursor : DataTableCursor
	{
		public IORecordCursor(IDataConnection con, IVirtualRecord record) : base(con, record.Table)
		{
		}

		public IORecordCursor(IDataConnection con, IVirtualHeader header) : base(con, header.Table)
		{
		}
	}
}
