// Stand-in for the data files' engine (the real engine is not on this machine): this file stands in
// for the engine's dictionary files (*.DCT), opened for their dictionary alone.
using Sage.Data.Pervasive.Internal;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// A dictionary file (*.DCT) opened for its dictionary.
	/// </summary>
	public class TsioDictionaryFile : IVirtualDictionaryFile
	{
		private IVirtualDictionary _dictionary;

		/// <summary>
		/// The folder (null allowed) is taken and not used.
		/// </summary>
		public TsioDictionaryFile(IVirtualDataFolder folder)
		{
		}

		/// <summary>
		/// Loads the dictionary file; the mode is taken and not used.
		/// </summary>
		public void Open(string fileName, CursorMode mode)
		{
			_dictionary = new XmlDictionary(fileName);
		}

		/// <summary>
		/// Drops the dictionary.
		/// </summary>
		public void Close()
		{
			_dictionary = null;
		}

		/// <summary>
		/// The loaded dictionary; null before Open and after Close.
		/// </summary>
		public IVirtualDictionary Dictionary
		{
			get { return _dictionary; }
		}
	}
}
