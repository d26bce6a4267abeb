using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// One item value of a dictionary field.
	/// </summary>
	public struct ItemAlpha
	{
		[Field("FILE_ID", 1, Key=true)]  public int FileID;
		[Field("FIELD_ID", 2, Key=true)] public int FieldID;
		[Field("ITEM_ID", 3, Key=true)]  public int ItemID;
		[Field("VALUE", 4)]              public string Value;
	}
}
