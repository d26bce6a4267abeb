/*
 * Formats a message with string.Format and writes it to Trace with a "--tsData-- " prefix.
 */
using System.Diagnostics;

namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Summary description for DataTrace.
	/// </summary>
	internal class DataTrace
	{
		public static void WriteLine(string format, params object[] args)
		{
			string s = string.Format(format, args);
			System.Diagnostics.Trace.WriteLine("--tsData-- " + s);
		}
	}
}
