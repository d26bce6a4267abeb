namespace Sage.Data.Pervasive
{
	/// <summary>
	/// The definitions of a dictionary; every number is a 1-based position within its kind.
	/// </summary>
	public interface IVirtualDictionary
	{
		FileDef GetFileDef();
		RecordDef GetRecordDef(int num);
		HeadDef GetHeadDef(int num);
		KeyDef GetKeyDef(int num);
		FieldDef GetFieldDef(int num);
		ItemAlpha GetItemAlpha(int fieldID, int num);
		SecureDef GetSecureDef(int num);
		AuthDef GetAuthDef(int num);
	}
}
