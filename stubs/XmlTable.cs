// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's handle on one record or header of an open data file.
using System.Data;

namespace Sage.Data.Pervasive.Internal
{
	/// <summary>
	/// One record or header of an open data file: its number and its loaded table.
	/// </summary>
	internal sealed class XmlTable : IVirtualRecord, IVirtualHeader
	{
		private readonly int _num;
		private readonly DataTable _table;

		internal XmlTable(int num, DataTable table)
		{
			_num = num;
			_table = table;
		}

		public int RecordNum
		{
			get { return _num; }
		}

		public int HeaderNum
		{
			get { return _num; }
		}

		public DataTable Table
		{
			get { return _table; }
		}
	}
}
