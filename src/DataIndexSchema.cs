/*
 * Gives every buffer exactly two indexes: ordinal 0 is index 0, named by joining the key field
 * names with "+" (FILE_ID+AUTH_ID for AuthDef), and ordinal 1 is index -1, "NoKey". Any other
 * ordinal or number throws ArgumentOutOfRangeException.
 */
using System;

namespace Sage.Data.Pervasive.Marshaller
{
	/// <summary>
	/// Index 0 is the primary key, named after its fields, and -1 the no-key index.
	/// </summary>
	public sealed class DataIndexSchema : IDataIndexSchema
	{
		private string _primaryKeyName;

		private DataIndexSchema(string primaryKeyName)
		{
			_primaryKeyName = primaryKeyName;
		}

		public static DataIndexSchema PrimaryKeyAndNoKey(string[] names, int[] nums)
		{
			return new DataIndexSchema(string.Join("+", names));
		}

		public int GetIndexNumByOrdinal(int ord)
		{
			switch (ord)
			{
				case 0: return 0;
				case 1: return -1;
				default: throw new ArgumentOutOfRangeException("ord");
			}
		}

		public string GetIndexName(int num)
		{
			switch (num)
			{
				case 0: return _primaryKeyName;
				case -1: return "NoKey";
				default: throw new ArgumentOutOfRangeException("num");
			}
		}
	}
}
