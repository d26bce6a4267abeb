using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// One alternate key of a dictionary; FIELDS lists its field names.
	/// </summary>
	public struct KeyDef
	{
		[Field("FILE_ID", 1, Key=true)] public int FileID;
		[Field("KEY_ID", 2, Key=true)]  public int KeyID;
		[Field("NAME", 3)]              public string Name;
		[Field("FIELDS", 4)]            public string Fields;
	}
}
