// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's estimating data files (*.PEE, *.PWT, *.BOW, *.DAT, *.OPT), each one XML file.
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Linq;
using Sage.Data.Pervasive.Internal;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// An estimating data file: one XML file (root TSIO) whose DICTIONARY element holds the
	/// dictionary's path (relative to the file's folder, or absolute) and whose elements R1, R2, ...
	/// and H1, ... are the rows of record and header 1, 2, ..., with a child element per field.
	/// </summary>
	public class TsioDataFile : IVirtualDataFile
	{
		private const string RootElement = "TSIO";
		private const string DictionaryElement = "DICTIONARY";

		private XmlDictionary _dictionary;
		private XmlData _data;

		/// <summary>
		/// The folder (null allowed) is taken and not used.
		/// </summary>
		public TsioDataFile(IVirtualDataFolder folder)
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
		/// Loads the dictionary and the rows; transaction group, mode and open_incompatible are
		/// taken and not used.
		/// </summary>
		public void Open(string fileName, int tranGroup, CursorMode mode, bool open_incompatible)
		{
			XElement dictionaryPath = XDocument.Load(fileName).Root.Element(DictionaryElement);
			if (dictionaryPath == null || dictionaryPath.Value.Trim().Length == 0)
			{
				throw new InvalidDataException(string.Format("The data file '{0}' names no dictionary.", fileName));
			}
			string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
			XmlDictionary dictionary = new XmlDictionary(Path.Combine(folder, dictionaryPath.Value.Trim()));
			XmlData data = new XmlData(dictionary);

			List<DataTable> tables = new List<DataTable>(data.Records);
			tables.AddRange(data.Headers);
			tables.Add(NewDictionaryTable());
			XmlFile.Read(fileName, RootElement, tables.ToArray());

			_dictionary = dictionary;
			_data = data;
		}

		/// <summary>
		/// Writes a new data file naming the dictionary as given, with no rows. The two ints,
		/// transaction group and mode are taken and not used.
		/// </summary>
		public void Create(string fileName, string dictionaryName, int flags, int pageSize, int tranGroup, CursorMode mode)
		{
			DataTable dictionaryPath = NewDictionaryTable();
			dictionaryPath.Rows.Add(dictionaryName);
			XmlFile.Write(fileName, RootElement, dictionaryPath);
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
		/// The DICTIONARY element as a table whose one column is the element's text.
		/// </summary>
		private static DataTable NewDictionaryTable()
		{
			DataTable table = XmlFile.NewTable(DictionaryElement, DictionaryElement + "_Text");
			table.Columns[0].ColumnMapping = MappingType.SimpleContent;
			return table;
		}
	}
}
