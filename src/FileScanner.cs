using System;
using System.Collections;
using System.IO;

namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Lists the files that match a sequence of folder and pattern specifications.
	/// </summary>
	internal class FileScanner
	{
		private class Specification
		{
			public string Folder;
			public string Pattern;
			public object[] Tag;
		}

		private ArrayList _specs;

		public FileScanner()
		{
			_specs = new ArrayList();
		}

		/// <summary>
		/// In the pattern, * matches any run of characters and ? exactly one; the tag is handed on
		/// with every file this specification finds.
		/// </summary>
		public void AddSpecification(string folder, string pattern, params object[] tag)
		{
			Specification spec = new Specification();
			spec.Folder = folder;
			spec.Pattern = pattern;
			spec.Tag = tag;
			_specs.Add(spec);
		}

		/// <summary>
		/// Specifications are scanned in the order added, each one's matches sorted by name; a
		/// folder that does not exist adds nothing.
		/// </summary>
		public FileScanInfo[] Scan()
		{
			ArrayList files = new ArrayList();

			foreach (Specification spec in _specs)
			{
				if (!Directory.Exists(spec.Folder))
				{
					continue;
				}

				string[] names = Directory.GetFiles(Path.GetFullPath(spec.Folder), spec.Pattern, new EnumerationOptions());
				Array.Sort(names, StringComparer.Ordinal);

				foreach (string name in names)
				{
					files.Add(new FileScanInfo(name, spec.Tag));
				}
			}

			return (FileScanInfo[])files.ToArray(typeof(FileScanInfo));
		}
	}
}
