using System.Data;

namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// The system store's built-in tables; each call returns a new table of the given name.
	/// </summary>
	internal sealed class Tables
	{
		private Tables()
		{
			// static members only
		}

		private static DataTable NewTable(string name, int keyCount, params string[] columns)
		{
			DataTable table = new DataTable(name);
			DataColumn[] key = new DataColumn[keyCount];

			for (int i = 0; i < columns.Length; i++)
			{
				DataColumn column = table.Columns.Add(columns[i], typeof(string));

				if (i < keyCount)
				{
					key[i] = column;
				}
			}

			table.PrimaryKey = key;

			return table;
		}

		/// <summary>
		/// Files of a type flagged NO_DICTIONARY are not scanned as data files.
		/// </summary>
		public static DataTable SystemFileTypesTable(string name)
		{
			DataTable table = NewTable(name, 1, "FILE_TYPE", "DESCRIPTION");
			table.Columns.Add("NO_DICTIONARY", typeof(bool));

			table.Rows.Add("GLT", "General ledger transactions", false);
			table.Rows.Add("PAY", "Payables", false);
			table.Rows.Add("REC", "Receivables", false);
			table.Rows.Add("LOG", "Activity log", true);

			return table;
		}

		public static DataTable SystemFieldsTable(string name)
		{
			DataTable table = NewTable(name, 2, "FILE_TYPE", "FIELD_NAME", "DESCRIPTION");

			table.Rows.Add("GLT", "ACCOUNT", "Account number");
			table.Rows.Add("GLT", "AMOUNT", "Amount");
			table.Rows.Add("PAY", "VENDOR", "Vendor");

			return table;
		}

		public static DataTable SystemCustomListsTable(string name)
		{
			DataTable table = NewTable(name, 2, "LIST_NAME", "ITEM", "DESCRIPTION");

			table.Rows.Add("TERMS", "COD", "Cash on delivery");
			table.Rows.Add("TERMS", "NET30", "Net 30 days");

			return table;
		}
	}
}
