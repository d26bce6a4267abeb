using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// One authorization entry of a dictionary.
	/// </summary>
	public struct AuthDef
	{
		[Field("FILE_ID", 1, Key=true)] public int FileID;
		[Field("AUTH_ID", 2, Key=true)] public int AuthID;
		[Field("NAME", 3)]              public string Name;
		[Field("DESCRIPTION", 4)]       public string Description;
	}
}
