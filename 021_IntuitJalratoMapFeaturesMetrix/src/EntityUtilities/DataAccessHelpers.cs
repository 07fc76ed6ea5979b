/*
 * Describes an ADO.NET provider factory by its name, description, invariant name and type, filled
 * from values or from a data row. A subclass presets the SQL Server Compact 4.0 provider.
 */
using System.Data;

namespace Intuit.Jalrato.Map.Features.Metrix.EntityUtilities
{
    class DbProviderFactoryDescription
    {
        public string Name { get; set; }

        public string Invariant { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }
        
        public DbProviderFactoryDescription()
        {
        }
        
        /// <summary>
        /// Takes description before invariant, unlike the order the properties are declared in; the
        /// subclass passes its constants in this order.
        /// </summary>
        public DbProviderFactoryDescription(string name, string description, string invariant, string type)
        {
            Name = name;
            Description = description;
            Invariant = invariant;
            Type = type;
        }

        /// <summary>
        /// Reads columns by position: 0 name, 1 description, 2 invariant, 3 type. A cell holding
        /// DBNull is not null, so it becomes an empty string.
        /// </summary>
        internal DbProviderFactoryDescription(DataRow row)
        {
            Name = (row[0] != null ? row[0].ToString() : null);
            Description = (row[1] != null ? row[1].ToString() : null);
            Invariant = (row[2] != null ? row[2].ToString() : null);
            Type = (row[3] != null ? row[3].ToString() : null);
        }
    }

    internal class SqlServerCompactProviderFactoryDescription : DbProviderFactoryDescription
    {
        public const string ProviderName = "SQL Server Compact Edition 4.0";

        public const string ProviderInvariant = "System.Data.SqlServerCe.4.0";

        public const string ProviderDescription = ".NET Framework Data Provider for Microsoft SQL Server Compact Edition 4.0";

        /// <summary>
        /// Assembly-qualified name of the provider's factory type, which pins the assembly version
        /// and key.
        /// </summary>
        public const string ProviderType =
            "System.Data.SqlServerCe.SqlCeProviderFactory, System.Data.SqlServerCe, Version=4.0.0.1, Culture=neutral, PublicKeyToken=89845dcd8080cc91";

        public SqlServerCompactProviderFactoryDescription() : base(
            ProviderName,
            ProviderDescription,
            ProviderInvariant,
            ProviderType) { }
    }
}
