/*
 * Contract through which the data accessors and PersistenceManager reach one store. It covers
 * creating the database, opening connections, and running commands as single text, as text batches
 * or as prepared DbCommand objects.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
using System.Collections.Generic;
using System.Data.Common;


    public interface IPersistenceHelper
    {
        void CreateDatabase();

        DbConnection OpenConnection();

        int ExecuteNonQuery(string commandText);

        int ExecuteNonQuery(string[] commandTextList);

        int ExecuteNonQuery(DbCommand command);

        /// <summary>
        /// The text-based NonTransacted variants return either a single value or every row, each
        /// row as an object array with one element per selected column.
        /// </summary>
        object ExecuteNonTransactedScalar(string commandText);

        object ExecuteScalar(DbCommand command);

        List<object[]> ExecuteNonTransactedReader(string commandText);

        List<object[]> ExecuteReader(DbCommand command);
    }
}
