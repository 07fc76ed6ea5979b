using System.Configuration;
using System.Data;

namespace Intuit.Jalrato.Map.Features.Metrix.EntityUtilities
{
    /// <summary>
    /// The process's table of ADO.NET provider factories (the system.data section), so that a
    /// provider can be registered at run time instead of in machine or application configuration.
    /// </summary>
    internal class DbProviderFactoryRepository
    {
        private readonly DataTable mDbProviderFactoryTable;

        public DbProviderFactoryRepository()
        {
            DataSet dataSet = (DataSet)ConfigurationManager.GetSection("system.data");
            mDbProviderFactoryTable = dataSet.Tables[0];
        }

        /// <summary>
        /// Adds the provider, replacing an entry with the same invariant name.
        /// </summary>
        public void Add(DbProviderFactoryDescription provider)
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
