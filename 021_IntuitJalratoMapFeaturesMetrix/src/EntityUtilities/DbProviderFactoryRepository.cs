using System.Data;
using System.Data.Common;
using System.Reflection;

namespace Intuit.Jalrato.Map.Features.Metrix.EntityUtilities
{
    /// <summary>
    /// The process's table of ADO.NET provider factories, so that a provider can be registered at
    /// run time instead of in machine or application configuration.
    /// </summary>
    internal class DbProviderFactoryRepository
    {
        private readonly DataTable mDbProviderFactoryTable;

        public DbProviderFactoryRepository()
        {
            // The table is read from configuration on first use and kept by DbProviderFactories.
            DbProviderFactories.GetFactoryClasses();
            mDbProviderFactoryTable = (DataTable)typeof(DbProviderFactories)
                .GetField("_providerTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// Adds the provider, replacing an entry with the same invariant name.
        /// </summary>
        public void Add(DbProviderFactoryDescription provider)
        {
            lock (mDbProviderFactoryTable)
            {
                foreach (DataRow row in mDbProviderFactoryTable.Select())
                {
                    if (new DbProviderFactoryDescription(row).Invariant == provider.Invariant)
                        mDbProviderFactoryTable.Rows.Remove(row);
                }
                mDbProviderFactoryTable.Rows.Add(provider.Name, provider.Description, provider.Invariant, provider.Type);
            }
        }
    }
}
