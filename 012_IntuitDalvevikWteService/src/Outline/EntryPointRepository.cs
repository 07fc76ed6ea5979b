using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using Intuit.Dalvevik.Wte.Service.Outline.Outline;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Caches entry point maps by name and loads a missing map from the script folder the first
    /// time it is asked for. A map that fails to load is not cached, so it is retried on every
    /// request.
    /// </summary>
    public class EntryPointRepository : IEntryPointRepository
    {
        /// <summary>
        /// /// The base data path for the EasyStep scripts.
        /// </summary>
        private string myDataPath;

        /// <summary>
        /// This is the static repository of EntryPointMaps.
        /// </summary>
        private Dictionary<string, EntryPointMap> myMaps;

        /// <summary>
        /// Constructs the EntryPointRepository.
        /// </summary>
        public EntryPointRepository()
        {
            // Keys are compared by ordinal, case-sensitive string equality, so map names that
            // differ only in case are kept as separate maps.
            myMaps = new Dictionary<string,EntryPointMap>();
            myDataPath = Intuit.Dalvevik.Wte.Service.Outline.Outline.EasyStepScriptPathFinder.EasyStepScriptParentFolderPath;
        }

        /// <summary>
        /// The base directory holding all of the Outline / EsayStep Scripts.  This is where the 
        /// indivdual files will be found for loading.
        /// </summary>
        internal string DataPath
        {
            get { return myDataPath; }
            set { myDataPath = value; }
        }

        /// <summary>
        /// Explicitly adds a new EntryPointMap to the repository.  Creates a dependency
        /// that the Name for each map is unique.  If a map is uploaded more than 
        /// once, the first one will remain in the repository.
        /// </summary>
        /// <param name="map"></param>
        /// <exception cref="ArgumentNullException">Throws a Null exception if the map is null.</exception>
        public void Add(EntryPointMap map)
        {
            if (map == null)
            {
                throw new ArgumentNullException("map", "A null entry point map cannot be added to the repository.");
            }
            if (string.IsNullOrEmpty(map.name))
            {
                throw new ArgumentNullException("map.name", "Each entry point map must have a name.");
            }
            // A duplicate name is logged and ignored rather than thrown, so the first map added
            // under a name stays in place.
            if (myMaps.Count > 0)
            {
                if (myMaps.ContainsKey(map.name))
                {
                    Map.Logger.Instance().Error("There is an attempt to add a duplicate entry point map: " + map.name);
                    return;
                }
            }
            myMaps.Add(map.name, map);
        }

        /// <summary>
        /// Finds a EntryPoint from a given address.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public EntryPoint Find(EZStepLocation location)
        {
            EntryPointMap map;
            EntryPoint point = null;

            // A missing map is loaded on demand. LoadMap throws ArgumentException when the file
            // does not exist, and that exception reaches the caller of Find.
            if (myMaps.TryGetValue(location.MapId, out map))
            {
                // we have the map
                point = map.Find(location.EntryId);
            }
            else
            {
                // we don't have the map - attempt to load it!
                EntryPointMap newMap = Load(location.MapId);
                if (newMap != null)
                {
                    point = newMap.Find(location.EntryId);
                }
            }
            return point;
        }

        /// <summary>
        /// Loads an EntryPointMap from the backing store.
        /// </summary>
        /// <param name="mapId">The map name.</param>
        /// <returns></returns>
        private EntryPointMap Load(string mapId)
        {
            // The map id is used as the file name under DataPath, so it has to include any
            // extension the file has on disk.
            EntryPointMap map = null;

            // Generate the specific topics from the files on disk.
            map = OutlineReader.LoadMap(Path.Combine(DataPath, mapId));
            if (map != null)
            {
                // Each entry point is stamped with the id it was loaded under, so it can later be
                // traced back to this map.
                foreach (EntryPoint entryPoint in map.ItemsList)
                {
                    entryPoint.MapId = mapId;
                }
                // Add runs only after the ids are stamped, so a cached map always carries its
                // MapId values.
                Add(map);
            }

            return map;
        }

        /// <summary>
        /// Finds a single map assuming that the id reflects the map name.
        /// </summary>
        /// <param name="mapId">The identifier of the map.</param>
        /// <returns>An EntryPointMap containing all of the EntryPointEntries;  or null if it cannot be found.</returns>
        public EntryPointMap FindMap(string mapId)
        {
            EntryPointMap map;

            if (myMaps.TryGetValue(mapId, out map))
            {
                // we have the map
                return map;
            }

            // we don't have the map - attempt to load it!
            EntryPointMap newMap = Load(mapId);
            if (newMap != null)
            {
                return newMap;
            }

            return null;
        }

        /// <summary>
        /// Finds the default entry point of a map, which is the first entry point
        /// of the map.
        /// </summary>
        /// <param name="mapId"></param>
        /// <returns></returns>
        public EntryPoint FindDefaultEntryPoint(string mapId)
        {
            EntryPointMap map;
            EntryPoint point = null;

            if (myMaps.TryGetValue(mapId, out map))
            {
                // we have the map
                if (map.ItemsList != null && map.ItemsList.Count > 0)
                {
                    point = map.ItemsList[0];
                }
            }
            else
            {
                // we don't have the map - attempt to load it!
                EntryPointMap newMap = Load(mapId);
                // Unlike the cached branch above, this one does not check for a null ItemsList
                // before reading Count.
                if (newMap != null && newMap.ItemsList.Count > 0)
                {
                    point = newMap.ItemsList[0];
                }
            }
            return point;
        }

    }
}
