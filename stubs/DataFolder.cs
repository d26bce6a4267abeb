// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's data folder, which serves a company folder's control tables from CONTROL.XML.
using System.Data;
using System.IO;
using Sage.Data.Pervasive.Internal;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A company data folder, or the system store when made without a folder. Each control table
	/// method returns a new table of the given name read from CONTROL.XML in the folder; no file,
	/// no folder or no such element gives an empty table with its columns and primary key.
	/// </summary>
	public class DataFolder : IVirtualDataFolder
	{
		private const string ControlFileName = "CONTROL.XML";
		private const string RootElement = "CONTROL";

		private string _path;

		/// <summary>
		/// Opens the system store, which has no folder.
		/// </summary>
		public DataFolder()
		{
			_path = null;
		}

		/// <summary>
		/// Opens a company folder; mode and credentials are taken and not used. Throws
		/// DirectoryNotFoundException when the folder does not exist.
		/// </summary>
		public DataFolder(string path, CursorMode mode, string uid, string pwd)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				throw new DirectoryNotFoundException(string.Format("The data folder '{0}' does not exist.", path));
			}
			_path = Path.GetFullPath(path);
		}

		/// <summary>
		/// Element COMPANY_INFORMATION: NAME (key) and DESCRIPTION.
		/// </summary>
		public DataTable General(string name)
		{
			return ReadControl(name, "COMPANY_INFORMATION", "NAME", "DESCRIPTION");
		}

		/// <summary>
		/// Element FILE_LOCATIONS: FILE_ABBR (key) and DATA_PATH. A non-empty DATA_PATH is made
		/// absolute against the folder.
		/// </summary>
		public DataTable Files(string name)
		{
			DataTable table = ReadControl(name, "FILE_LOCATIONS", "FILE_ABBR", "DATA_PATH");
			foreach (DataRow row in table.Rows)
			{
				string dataPath = row.IsNull("DATA_PATH") ? string.Empty : (string)row["DATA_PATH"];
				if (dataPath.Length != 0)
				{
					row["DATA_PATH"] = Path.GetFullPath(Path.Combine(_path, dataPath));
				}
			}
			return table;
		}

		/// <summary>
		/// Element SECTIONS: NAME (key) and DESCRIPTION.
		/// </summary>
		public DataTable Sections(string name)
		{
			return ReadControl(name, "SECTIONS", "NAME", "DESCRIPTION");
		}

		/// <summary>
		/// Element INTERFACES: NAME (key) and DESCRIPTION.
		/// </summary>
		public DataTable Interfaces(string name)
		{
			return ReadControl(name, "INTERFACES", "NAME", "DESCRIPTION");
		}

		/// <summary>
		/// Element ALT_KEYS: NAME (key) and DESCRIPTION.
		/// </summary>
		public DataTable AltKeys(string name)
		{
			return ReadControl(name, "ALT_KEYS", "NAME", "DESCRIPTION");
		}

		/// <summary>
		/// Element CUSTOM_LISTS: NAME (key) and DESCRIPTION.
		/// </summary>
		public DataTable CustomLists(string name)
		{
			return ReadControl(name, "CUSTOM_LISTS", "NAME", "DESCRIPTION");
		}

		/// <summary>
		/// Lets the folder go; later control tables are empty.
		/// </summary>
		public void Close()
		{
			_path = null;
		}

		/// <summary>
		/// Reads the element's rows into a table keyed on its first column, then names it.
		/// </summary>
		private DataTable ReadControl(string name, string element, string keyColumn, string valueColumn)
		{
			DataTable table = XmlFile.NewTable(element, keyColumn, valueColumn);
			table.PrimaryKey = new DataColumn[] { table.Columns[keyColumn] };
			if (_path != null)
			{
				string controlFile = Path.Combine(_path, ControlFileName);
				if (File.Exists(controlFile))
				{
					XmlFile.Read(controlFile, RootElement, table);
				}
			}
			table.TableName = name;
			return table;
		}
	}
}
