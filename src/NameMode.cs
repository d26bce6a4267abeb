namespace Sage.Data
{
	/// <summary>
	/// How a connection names the tables of its data files: Ntfs lists none, DictList uses the
	/// dictionary names, DictItem the descriptions and DictAlt the alternate descriptions.
	/// </summary>
	public enum NameMode
	{
		Ntfs,
		DictList,
		DictItem,
		DictAlt
	}
}
