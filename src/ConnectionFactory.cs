/*
 * Maps provider names to connection types and creates a new, unopened connection for a given name;
 * an unknown name raises ArgumentException.
 */
using System;
using System.Collections;

namespace Sage.Data.Pervasive.Transactional
{
	/// <summary>
	/// Summary description for ConnectionFactory.
	/// </summary>
	public sealed class ConnectionFactory
	{
		/// <summary>
		/// Keys are compared case-sensitively by the default Hashtable comparer, and a missing key
		/// yields null.
		/// </summary>
		static System.Collections.Hashtable s_providers;

		static ConnectionFactory()
		{
			s_providers = new System.Collections.Hashtable();
			s_providers["Accounting Data"] = typeof(AccountingDataConnection);
			s_providers["Estimating Data"] = typeof(EstimatingDataConnection);
			s_providers["Estimating Database"] = typeof(EstimatingDatabaseConnection);
			s_providers["System"] = typeof(SystemConnection);
		}

		public static string[] Providers
		{
			get
			{
				// Returns a fresh copy of the names, in the Hashtable's own order rather than the
				// order in which they were added.
				var providers = new string[s_providers.Count];
				s_providers.Keys.CopyTo(providers, 0);
				return providers;
			}
		}

		public static IDataConnection CreateConnection(string provider)
		{
			Type type = (Type)s_providers[provider];
			if (type == null)
			{
				string errorMsg = string.Format("Invalid provider argument for ConnectionFactory: {0}", provider);
				throw new ArgumentException(errorMsg, "provider");
			}

			// Activator uses each type's parameterless constructor, so the connection starts
			// closed with default settings.
			return (IDataConnection)Activator.CreateInstance(type);
		}
	}
}
