/*
 * Row shape of a dictionary header, keyed on FILE_ID and HEADER_ID; table naming uses NAME,
 * DESCRIPTION or ALT_DESCRIPTION by mode.
 */
using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// One header of a dictionary.
	/// </summary>
	public struct HeadDef
	{
		[Field("FILE_ID", 1, Key=true)]   public int FileID;
		[Field("HEADER_ID", 2, Key=true)] public int HeaderID;
		[Field("NAME", 3)]                public string Name;
		[Field("DESCRIPTION", 4)]         public string Description;
		[Field("ALT_DESCRIPTION", 5)]     public string AltDescription;
	}
}
