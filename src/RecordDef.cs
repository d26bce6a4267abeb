/*
 * Row shape of a dictionary record, keyed on FILE_ID and RECORD_ID; table naming uses NAME,
 * DESCRIPTION or ALT_DESCRIPTION by mode.
 */
using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// One record of a dictionary.
	/// </summary>
	public struct RecordDef
	{
		[Field("FILE_ID", 1, Key=true)]   public int FileID;
		[Field("RECORD_ID", 2, Key=true)] public int RecordID;
		[Field("NAME", 3)]                public string Name;
		[Field("DESCRIPTION", 4)]         public string Description;
		[Field("ALT_DESCRIPTION", 5)]     public string AltDescription;
	}
}
