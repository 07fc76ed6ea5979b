/*
 * Abstract base for a client profile store. GetClientProfile builds the SQL Server Compact
 * subclass and calls its Create before returning it. GetNewMutex builds a mutex whose name is
 * keyed to the schema version. Subclasses supply Create, Delete and the entity context.
 */
using System;
using System.Data.Entity;
using System.Data.Objects;
using System.Globalization;

using Intuit.Jalrato.Map.Features.Metrix.Models;

namespace Intuit.Jalrato.Map.Features.Metrix.Persistence
{
  internal abstract class MetrixClientProfileBase
  {
    #region SqlServerCompact Priviledge Elevation Methods

    /// <summary>
    /// Used in the mutex name, so "2.0" gives Global\Metrix_2.0; changing this value changes the
    /// name.
    /// </summary>
    internal static string MetrixClientProfileSchemaVersion = "2.0";

    internal static NamedSystemMutex GetNewMutex()
    {
      string mutexName = string.Format(
         CultureInfo.InvariantCulture,
         @"Global\Metrix_{0}", MetrixClientProfileSchemaVersion);

      NamedSystemMutex mutex = new NamedSystemMutex(mutexName);

      return mutex;
    }

    internal static MetrixClientProfileBase GetClientProfile()
    {

      MetrixClientProfileBase clientProfile;

      PersistenceImplementation persistenceImplementation =
        PersistenceImplementation.SqlServerCompact;

      // The value is fixed just above, so only the SqlServerCompact case runs here.
      switch (persistenceImplementation)
      {
        case PersistenceImplementation.SqlServerCompact:

          clientProfile = new SqlServerCompactMetrixClientProfile();

          // Callers therefore get a profile whose Create has already run.
          clientProfile.Create();

          break;

        default:

          throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture,
            "The {0} MetrixClientProfile implementation is not supported.",
            persistenceImplementation.ToString()));
      }


      return (clientProfile);
    }

    protected abstract void Create();

    internal abstract void Delete();

    internal abstract MetrixClientProfileEntities MetrixClientProfileEntitiesObjectContext
    {
      get;
    }

    #endregion SqlServerCompact Priviledge Elevation Methods
  }
}
