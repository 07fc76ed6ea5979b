// Stand-in for SQL Server Compact's SqlCeProviderFactory: the provider named "System.Data.SqlServerCe.4.0", with its entity framework services.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeProviderFactory : DbProviderFactory, IServiceProvider
	{
		public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

		public override DbConnection CreateConnection()
		{
			return new SqlCeConnection(null);
		}

		public object GetService(Type serviceType)
		{
			return serviceType == typeof(DbProviderServices) ? SqlCeProviderServices.Instance : null;
		}
	}
}
