using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// Counts of each kind of definition in a dictionary.
	/// </summary>
	public struct FileDef
	{
		[Field("FILE_ID", 1, Key=true)]  public int FileID;
		[Field("NUM_RECORDS", 2)]        public int NumRecords;
		[Field("NUM_HEADERS", 3)]        public int NumHeaders;
		[Field("NUM_FIELDS", 4)]         public int NumFields;
		[Field("NUM_ALT_KEYS", 5)]       public int NumAltKeys;
		[Field("NUM_SECURE_DEFS", 6)]    public int NumSecureDefs;
		[Field("NUM_AUTH_DEFS", 7)]      public int NumAuthDefs;
	}
}
