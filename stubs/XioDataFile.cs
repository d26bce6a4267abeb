// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's accounting data files (<form>.<ext>) and default data files (*.DEF).
using System;
using System.Data;
using System.Globalization;
using System.IO;
using Sage.Data.Pervasive.Internal;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// An accounting data file &lt;form&gt;.&lt;ext&gt;: the file holds one line, the stem; beside
	/// it PVData/&lt;form&gt;_&lt;ext&gt;/ holds &lt;stem&gt;.DCT and, per record n,
	/// &lt;stem&gt;_R00n.MKD (per header &lt;stem&gt;_H00n.MKD), XML files (root DATA) of ROW
	/// elements with a child element per field.
	/// </summary>
	public class XioDataFile : IVirtualDataFile
	{
		private const string RowsRoot = "DATA";
		private const string RowElement = "ROW";

		private XmlDictionary _dictionary;
		private XmlData _data;

		/// <summary>
		/// The folder (null allowed) is taken and not used.
		/// </summary>
		public XioDataFile(IVirtualDataFolder folder)
		{
		}

		/// <summary>
		/// Loads the dictionary and the rows; the mode is taken and not used.
		/// </summary>
		public void Open(string fileName, CursorMode mode)
		{
			Open(fileName, 0, mode, false);
		}

		/// <summary>
		/// Loads the dictionary and the rows of every record and header; a missing MKD file reads
		/// as no rows. Transaction group, mode and open_incompatible are taken and not used.
		/// </summary>
		public void Open(string fileName, int tranGroup, CursorMode mode, bool open_incompatible)
		{
			string stem = File.ReadAllText(fileName).Trim();
			if (stem.Length == 0)
			{
				throw new InvalidDataException(string.Format("The data file '{0}' names no stem.", fileName));
			}
			string folder = StoreFolder(fileName);
			XmlDictionary dictionary = new XmlDictionary(Path.Combine(folder, stem + ".DCT"));
			XmlData data = new XmlData(dictionary);
			ReadRows(data.Records, folder, stem, "R");
			ReadRows(data.Headers, folder, stem, "H");

			_dictionary = dictionary;
			_data = data;
		}

		/// <summary>
		/// Writes a new data file whose stem is the file's extension: the stem into the file, the
		/// dictionary copied in as &lt;stem&gt;.DCT and an empty MKD file per record and header.
		/// The two ints, transaction group and mode are taken and not used.
		/// </summary>
		public void Create(string fileName, string dictionaryName, int flags, int pageSize, int tranGroup, CursorMode mode)
		{
			string stem = Path.GetExtension(fileName).TrimStart('.');
			string folder = StoreFolder(fileName);
			FileDef counts = new XmlDictionary(dictionaryName).GetFileDef();

			Directory.CreateDirectory(folder);
			File.Copy(dictionaryName, Path.Combine(folder, stem + ".DCT"), true);
			for (int num = 1; num <= counts.NumRecords; num++)
			{
				XmlFile.Write(RowsFile(folder, stem, "R", num), RowsRoot);
			}
			for (int num = 1; num <= counts.NumHeaders; num++)
			{
				XmlFile.Write(RowsFile(folder, stem, "H", num), RowsRoot);
			}
			File.WriteAllText(fileName, stem + Environment.NewLine);
		}

		/// <summary>
		/// Drops the dictionary and the rows.
		/// </summary>
		public void Close()
		{
			_dictionary = null;
			_data = null;
		}

		/// <summary>
		/// The loaded dictionary; null before Open and after Close.
		/// </summary>
		public IVirtualDictionary Dictionary
		{
			get { return _dictionary; }
		}

		/// <summary>
		/// The loaded records and headers; null before Open and after Close.
		/// </summary>
		public IVirtualData Data
		{
			get { return _data; }
		}

		/// <summary>
		/// PVData/&lt;form&gt;_&lt;ext&gt; beside the data file.
		/// </summary>
		private static string StoreFolder(string fileName)
		{
			string fullName = Path.GetFullPath(fileName);
			string name = Path.GetFileNameWithoutExtension(fullName) + "_" + Path.GetExtension(fullName).TrimStart('.');
			return Path.Combine(Path.GetDirectoryName(fullName), "PVData", name);
		}

		/// <summary>
		/// &lt;stem&gt;_&lt;kind&gt;&lt;num in three digits&gt;.MKD, kind R or H.
		/// </summary>
		private static string RowsFile(string folder, string stem, string kind, int num)
		{
			return Path.Combine(folder, string.Format(CultureInfo.InvariantCulture, "{0}_{1}{2:000}.MKD", stem, kind, num));
		}

		/// <summary>
		/// Reads each table's MKD file, if there is one, under the ROW element name.
		/// </summary>
		private static void ReadRows(DataTable[] tables, string folder, string stem, string kind)
		{
			for (int num = 1; num <= tables.Length; num++)
			{
				string rowsFile = RowsFile(folder, stem, kind, num);
				if (File.Exists(rowsFile))
				{
					DataTable table = tables[num - 1];
					string tableName = table.TableName;
					table.TableName = RowElement;
					XmlFile.Read(rowsFile, RowsRoot, table);
					table.TableName = tableName;
				}
			}
		}
	}
}
