namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Names each table after the DESCRIPTION of its dictionary entry when item is true
	/// (NameMode.DictItem), else after its ALT_DESCRIPTION (NameMode.DictAlt).
	/// </summary>
	internal class IODataFileManager_DictDesc : IODataFileManager
	{
		private bool _item;

		public IODataFileManager_DictDesc(IDataConnection con, IVirtualDataFolder folder, string dataType, bool item) : base(con)
		{
			_item = item;
			AddFiles(folder, dataType);
		}

		protected override string RecordTableName(RecordDef def)
		{
			return _item ? def.Description : def.AltDescription;
		}

		protected override string HeaderTableName(HeadDef def)
		{
			return _item ? def.Description : def.AltDescription;
		}
	}
}
