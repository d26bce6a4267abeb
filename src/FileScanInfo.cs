namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// One file found by a FileScanner, with the tag of the specification that found it.
	/// </summary>
	internal class FileScanInfo
	{
		public string File;
		public object[] Tag;

		public FileScanInfo(string file, object[] tag)
		{
			File = file;
			Tag = tag;
		}
	}
}
