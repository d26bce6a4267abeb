namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Names each table after the NAME of its dictionary entry (NameMode.DictList).
	/// </summary>
	internal class IODataFileManager_DictName : IODataFileManager
	{
		public IODataFileManager_DictName(IDataConnection con, IVirtualDataFolder folder, string dataType) : base(con)
		{
			AddFiles(folder, dataType);
		}

		protected override string RecordTableName(RecordDef def)
		{
			return def.Name;
		}

		protected override string HeaderTableName(HeadDef def)
		{
			return def.Name;
		}
	}
}
