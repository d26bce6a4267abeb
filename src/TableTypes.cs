/*
 * Three table kinds; Unknown comes first, so it is the zero default.
 */
namespace Sage.Data.Pervasive.Transactional
{
	internal enum TableTypes 
	{
		Unknown,
		Header,
		Record
	}
}
