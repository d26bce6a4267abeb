using Sage.Data.Pervasive.Marshaller;
using Sage.Data.Pervasive.Transactional;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// One field of a dictionary; TYPE is a System type name.
	/// </summary>
	public struct FieldDef
	{
		[Field("FILE_ID", 1, Key=true)]  public int FileID;
		[Field("FIELD_ID", 2, Key=true)] public int FieldID;
		[Field("NAME", 3)]               public string Name;
		[Field("DESCRIPTION", 4)]        public string Description;
		[Field("TYPE", 5)]               public string Type;
		[Field("NUM_ITEMS", 6)]          public int NumItems;

		[Field("INTERNAL_IFileManager", 7, Internal=true)] public IFileManager FileManager;
	}
}
