using System;
using System.IO;
using System.Xml;

namespace Sage.Configuration
{
	/// <summary>
	/// Resolves urls of the form tsPath://Section.Key[/rest]. Section Environment reads the
	/// environment variable Key; any other section reads attribute Key of element Section in
	/// sageconfig.xml beside the running program, a relative value taken from that file's folder.
	/// </summary>
	public static class Paths
	{
		private const string UrlPrefix = "tsPath://";
		private const string ConfigFileName = "sageconfig.xml";
		private const string EnvironmentSection = "Environment";

		/// <summary>
		/// Anything not starting with tsPath:// comes back unchanged; an unknown key or unset
		/// variable throws ArgumentException.
		/// </summary>
		public static string ResolveUrl(string url)
		{
			if (!url.StartsWith(UrlPrefix, StringComparison.Ordinal))
			{
				return url;
			}

			string name = url.Substring(UrlPrefix.Length);
			string rest = string.Empty;
			int slash = name.IndexOf('/');

			if (slash >= 0)
			{
				rest = name.Substring(slash + 1);
				name = name.Substring(0, slash);
			}

			string value = null;
			int dot = name.IndexOf('.');

			if (dot > 0)
			{
				string section = name.Substring(0, dot);
				string key = name.Substring(dot + 1);

				value = (section == EnvironmentSection) ? Environment.GetEnvironmentVariable(key) : ConfigValue(section, key);
			}

			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException(string.Format("Path is not configured: {0}", url), "url");
			}

			return (rest.Length == 0) ? value : Path.Combine(value, rest);
		}

		private static string ConfigValue(string section, string key)
		{
			string configFile = Path.Combine(AppContext.BaseDirectory, ConfigFileName);
			XmlDocument config = new XmlDocument();
			config.Load(configFile);

			XmlElement element = config.DocumentElement[section];
			string value = (element == null) ? string.Empty : element.GetAttribute(key);

			if (value.Length == 0)
			{
				return null;
			}

			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(configFile), value));
		}

		public static class EstimatingPaths
		{
			public static string DictionariesFolder
			{
				get { return ResolveUrl("tsPath://Estimating.Dictionaries"); }
			}
		}
	}
}
