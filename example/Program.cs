using System;
using Sage.Data;
using Sage.Data.Pervasive.Transactional;

namespace Sage.Data.Example
{
	/// <summary>
	/// Opens a connection and prints its tables, or the fields and rows of one table.
	/// Arguments: provider, folder, optional naming mode, optional table name.
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("Usage: Example <provider> <folder> [Ntfs|DictList|DictItem|DictAlt] [table]");
				Console.Error.WriteLine("Providers: " + string.Join(", ", ConnectionFactory.Providers));
				return 2;
			}

			IDataConnection con;

			try
			{
				con = ConnectionFactory.CreateConnection(args[0]);
				con.DatabaseQualifier = args[1];

				if (args.Length > 2)
				{
					con.NamingMode = (NameMode)Enum.Parse(typeof(NameMode), args[2], true);
				}

				con.Open();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				return 1;
			}

			try
			{
				IDataCursor cursor = (args.Length > 3) ? con.CreateCursor(args[3]) : con.Schema.Tables();

				if (cursor == null)
				{
					Console.Error.WriteLine("No table named " + args[3]);
					return 1;
				}

				Print(cursor);
				cursor.Close();
				return 0;
			}
			finally
			{
				con.Close();
			}
		}

		/// <summary>
		/// Prints the field names, then one tab-separated line per row.
		/// </summary>
		private static void Print(IDataCursor cursor)
		{
			IDataRecordBuffer buffer = cursor.RecordBuffer;
			IDataFieldSchema schema = buffer.FieldSchema;
			object[] values = new object[schema.FieldCount];

			for (int ord = 0; ord < values.Length; ord++)
			{
				values[ord] = schema.GetFieldName(schema.GetFieldNumByOrdinal(ord));
			}

			Console.WriteLine(string.Join("\t", values));

			for (bool next = cursor.FetchFirst(); next; next = cursor.FetchNext())
			{
				buffer.GetValues(values);
				Console.WriteLine(string.Join("\t", values));
			}
		}
	}
}
