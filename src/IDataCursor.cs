using System;
using Sage.Data.Pervasive.Transactional;

namespace Sage.Data
{
	/// <summary>
	/// Read-only cursor over one table; the current row is read through RecordBuffer.
	/// </summary>
	public interface IDataCursor
	{
		IDataConnection Connection { get; }
		IDataRecordBuffer RecordBuffer { get; }
		IDataIndexSchema IndexSchema { get; }
		CursorState State { get; }
		int Index { get; set; }
		int RecordCount { get; }

		void Close();
		event EventHandler Closed;

		bool FetchNext();
		bool FetchPrevious();
		bool FetchCurrent();
		bool FetchFirst();
		bool FetchLast();
		bool FetchEQ();
	}
}
