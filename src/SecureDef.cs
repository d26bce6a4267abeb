using Sage.Data.Pervasive.Marshaller;

namespace Sage.Data.Pervasive
{
	/// <summary>
	/// One security entry of a dictionary.
	/// </summary>
	public struct SecureDef
	{
		[Field("FILE_ID", 1, Key=true)]   public int FileID;
		[Field("SECURE_ID", 2, Key=true)] public int SecureID;
		[Field("NAME", 3)]                public string Name;
		[Field("DESCRIPTION", 4)]         public string Description;
	}
}
