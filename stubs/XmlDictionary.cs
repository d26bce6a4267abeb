// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's dictionaries, read from a *.DCT DataSet XML file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Sage.Data.Pervasive.Internal
{
	/// <summary>
	/// A dictionary loaded from a *.DCT file; a kind's ids are its 1-based positions in the file
	/// and a missing element means none of that kind.
	/// </summary>
	internal sealed class XmlDictionary : IVirtualDictionary
	{
		private const string RootElement = "DCT";

		private readonly DataTable _records;
		private readonly DataTable _headers;
		private readonly DataTable _fields;
		private readonly DataTable _items;
		private readonly DataTable _altKeys;
		private readonly DataTable _secures;
		private readonly DataTable _auths;

		/// <summary>
		/// Loads the dictionary file; a file that does not exist throws FileNotFoundException.
		/// </summary>
		internal XmlDictionary(string fileName)
		{
			_records = XmlFile.NewTable("RECORD", "NAME", "DESCRIPTION", "ALT_DESCRIPTION");
			_headers = XmlFile.NewTable("HEADER", "NAME", "DESCRIPTION", "ALT_DESCRIPTION");
			_fields = XmlFile.NewTable("FIELD", "NAME", "DESCRIPTION", "TYPE", "RECORD", "HEADER", "KEY");
			_items = XmlFile.NewTable("ITEM", "FIELD", "VALUE");
			_altKeys = XmlFile.NewTable("ALT_KEY", "NAME", "FIELDS");
			_secures = XmlFile.NewTable("SECURE", "NAME", "DESCRIPTION");
			_auths = XmlFile.NewTable("AUTH", "NAME", "DESCRIPTION");
			XmlFile.Read(fileName, RootElement, _records, _headers, _fields, _items, _altKeys, _secures, _auths);
		}

		#region IVirtualDictionary Members

		public FileDef GetFileDef()
		{
			FileDef def = new FileDef();
			def.NumRecords = _records.Rows.Count;
			def.NumHeaders = _headers.Rows.Count;
			def.NumFields = _fields.Rows.Count;
			def.NumAltKeys = _altKeys.Rows.Count;
			def.NumSecureDefs = _secures.Rows.Count;
			def.NumAuthDefs = _auths.Rows.Count;
			return def;
		}

		public RecordDef GetRecordDef(int num)
		{
			DataRow row = Row(_records, num);
			RecordDef def = new RecordDef();
			def.RecordID = num;
			def.Name = Text(row, "NAME");
			def.Description = Text(row, "DESCRIPTION");
			def.AltDescription = Text(row, "ALT_DESCRIPTION");
			return def;
		}

		public HeadDef GetHeadDef(int num)
		{
			DataRow row = Row(_headers, num);
			HeadDef def = new HeadDef();
			def.HeaderID = num;
			def.Name = Text(row, "NAME");
			def.Description = Text(row, "DESCRIPTION");
			def.AltDescription = Text(row, "ALT_DESCRIPTION");
			return def;
		}

		public KeyDef GetKeyDef(int num)
		{
			DataRow row = Row(_altKeys, num);
			KeyDef def = new KeyDef();
			def.KeyID = num;
			def.Name = Text(row, "NAME");
			def.Fields = Text(row, "FIELDS");
			return def;
		}

		public FieldDef GetFieldDef(int num)
		{
			DataRow row = Row(_fields, num);
			FieldDef def = new FieldDef();
			def.FieldID = num;
			def.Name = Text(row, "NAME");
			def.Description = Text(row, "DESCRIPTION");
			def.Type = Text(row, "TYPE");
			def.NumItems = Items(num).Count;
			return def;
		}

		public ItemAlpha GetItemAlpha(int fieldID, int num)
		{
			List<DataRow> items = Items(fieldID);
			CheckNumber(num, items.Count, "ITEM");
			ItemAlpha item = new ItemAlpha();
			item.FieldID = fieldID;
			item.ItemID = num;
			item.Value = Text(items[num - 1], "VALUE");
			return item;
		}

		public SecureDef GetSecureDef(int num)
		{
			DataRow row = Row(_secures, num);
			SecureDef def = new SecureDef();
			def.SecureID = num;
			def.Name = Text(row, "NAME");
			def.Description = Text(row, "DESCRIPTION");
			return def;
		}

		public AuthDef GetAuthDef(int num)
		{
			DataRow row = Row(_auths, num);
			AuthDef def = new AuthDef();
			def.AuthID = num;
			def.Name = Text(row, "NAME");
			def.Description = Text(row, "DESCRIPTION");
			return def;
		}

		#endregion

		/// <summary>
		/// An empty table for record or header num (owner "RECORD" or "HEADER"): a column of the
		/// field's TYPE (string when empty) per field of that owner, its KEY fields as primary key.
		/// </summary>
		internal DataTable NewTable(string owner, int num, string tableName)
		{
			DataTable table = new DataTable(tableName);
			List<DataColumn> key = new List<DataColumn>();
			foreach (DataRow field in _fields.Rows)
			{
				if (Number(field, owner) != num)
				{
					continue;
				}
				string typeName = Text(field, "TYPE").Trim();
				Type type = typeName.Length == 0 ? typeof(string) : Type.GetType(typeName, true);
				DataColumn column = table.Columns.Add(Text(field, "NAME"), type);
				bool isKey;
				string keyText = Text(field, "KEY").Trim();
				if (keyText == "1" || (bool.TryParse(keyText, out isKey) && isKey))
				{
					key.Add(column);
				}
			}
			table.PrimaryKey = key.ToArray();
			return table;
		}

		/// <summary>
		/// The ITEM rows of a field, in file order.
		/// </summary>
		private List<DataRow> Items(int fieldID)
		{
			List<DataRow> items = new List<DataRow>();
			foreach (DataRow item in _items.Rows)
			{
				if (Number(item, "FIELD") == fieldID)
				{
					items.Add(item);
				}
			}
			return items;
		}

		private static DataRow Row(DataTable table, int num)
		{
			CheckNumber(num, table.Rows.Count, table.TableName);
			return table.Rows[num - 1];
		}

		private static void CheckNumber(int num, int count, string kind)
		{
			if (num < 1 || num > count)
			{
				throw new ArgumentOutOfRangeException("num", num, string.Format("There is no {0} number {1}; the dictionary has {2}.", kind, num, count));
			}
		}

		/// <summary>
		/// A missing value reads as "".
		/// </summary>
		private static string Text(DataRow row, string column)
		{
			return row.IsNull(column) ? string.Empty : (string)row[column];
		}

		/// <summary>
		/// A missing or non-numeric value reads as 0, which is no valid number.
		/// </summary>
		private static int Number(DataRow row, string column)
		{
			int value;
			return int.TryParse(Text(row, column).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}
	}
}
