// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's records and headers of an open data file, held as typed in-memory tables.
using System;
using System.Data;

namespace Sage.Data.Pervasive.Internal
{
	/// <summary>
	/// The records and headers of a data file: one empty typed table per record and header of the
	/// dictionary (named R1, R2, ... and H1, ...), which the data file classes fill.
	/// </summary>
	internal sealed class XmlData : IVirtualData
	{
		internal readonly DataTable[] Records;
		internal readonly DataTable[] Headers;

		internal XmlData(XmlDictionary dictionary)
		{
			FileDef counts = dictionary.GetFileDef();
			Records = NewTables(dictionary, "RECORD", "R", counts.NumRecords);
			Headers = NewTables(dictionary, "HEADER", "H", counts.NumHeaders);
		}

		public IVirtualRecord GetRecord(int num)
		{
			return new XmlTable(num, Table(Records, num));
		}

		public IVirtualHeader GetHeader(int num)
		{
			return new XmlTable(num, Table(Headers, num));
		}

		private static DataTable[] NewTables(XmlDictionary dictionary, string owner, string prefix, int count)
		{
			DataTable[] tables = new DataTable[count];
			for (int num = 1; num <= count; num++)
			{
				tables[num - 1] = dictionary.NewTable(owner, num, prefix + num);
			}
			return tables;
		}

		private static DataTable Table(DataTable[] tables, int num)
		{
			if (num < 1 || num > tables.Length)
			{
				throw new ArgumentOutOfRangeException("num", num, string.Format("The file has {0} of this kind.", tables.Length));
			}
			return tables[num - 1];
		}
	}
}
