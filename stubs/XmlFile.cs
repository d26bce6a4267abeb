// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's file access, reading and writing the stand-in's DataSet XML files.
using System.Data;

namespace Sage.Data.Pervasive.Internal
{
	/// <summary>
	/// Reads and writes DataSet XML with a schema given by the caller, never an inferred one.
	/// </summary>
	internal static class XmlFile
	{
		/// <summary>
		/// A new table with string columns of the given names.
		/// </summary>
		internal static DataTable NewTable(string name, params string[] columns)
		{
			DataTable table = new DataTable(name);
			foreach (string column in columns)
			{
				table.Columns.Add(column, typeof(string));
			}
			return table;
		}

		/// <summary>
		/// Fills the tables from the file, matching elements to tables and columns by name and
		/// dropping whatever does not match; the root element's name is not checked. The tables
		/// belong to no DataSet afterwards.
		/// </summary>
		internal static void Read(string path, string root, params DataTable[] tables)
		{
			DataSet data = new DataSet(root);
			try
			{
				data.Tables.AddRange(tables);
				data.ReadXml(path, XmlReadMode.IgnoreSchema);
			}
			finally
			{
				data.Tables.Clear();
			}
		}

		/// <summary>
		/// Writes the tables' rows under the root element, without a schema. The tables belong to
		/// no DataSet afterwards.
		/// </summary>
		internal static void Write(string path, string root, params DataTable[] tables)
		{
			DataSet data = new DataSet(root);
			try
			{
				data.Tables.AddRange(tables);
				data.WriteXml(path, XmlWriteMode.IgnoreSchema);
			}
			finally
			{
				data.Tables.Clear();
			}
		}
	}
}
