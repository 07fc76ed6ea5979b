/*
 * Keeps three lazily built static lookup tables that tie form-set IDs (the stateYear prefix plus a
 * short code) to component names and to human-readable display names, and derives a third table
 * from component name to display name. Every public member first calls the builder it needs, so
 * callers never have to initialise anything. The builders return at once when their field is
 * already set, so each table is filled only once per process. The component table is built from
 * the other two, which is why its builder calls both of the others before it reads them. The two
 * ID-based lookups also accept IDs carrying "2022" by retrying with that text replaced.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    /// <summary>
    /// Static-only holder for the form-set tables; it has no instance state, so all members are
    /// used through the type name.
    /// </summary>
    public class eStoreMapping
    {
        /// <summary>
        /// Form-set ID to component name, filled by BuildDeliveryMap; null until the first call
        /// that needs it, then never replaced.
        /// </summary>
        static Dictionary<string, string> eDeliveryMap;
        /// <summary>
        /// Form-set ID to display name, filled by BuildDisplayNameMap; its keys are built with the
        /// same stateYear prefix as eDeliveryMap so both tables can be read with one ID.
        /// </summary>
        static Dictionary<string, string> eDeliveryDisplayNameMap;
        /// <summary>
        /// Component name to display name, derived in BuildComponentMap by pairing the two tables
        /// above through their shared IDs.
        /// </summary>
        static Dictionary<string, string> eDeliveryComponentMap;                

        /// <summary>
        /// Exposes the IDs that have a component name; every one starts with the stateYear prefix,
        /// so no "2022" form ever appears here even though the lookups accept one.
        /// </summary>
        public static IEnumerable<string> FormSets
        {
            get
            {
                // Ensures the table exists before its keys are read; without this the first read
                // would hit a null field.
                BuildDeliveryMap();
                return eDeliveryMap.Keys;
            }
        }

        /// <summary>
        /// Looks an ID up exactly, then once more with "2022" replaced; the result is false with a
        /// null componentName when both tries miss, and the default comparer makes the match
        /// case-sensitive.
        /// </summary>
        public static bool TryGetComponentName(string fsid, out string componentName)
        {
            BuildDeliveryMap();
            // The second try only differs from the first when the ID contains "2022": "S2022CA100"
            // misses, becomes "S2023CA100" and yields "wcacbpmStateIS", while an ID without "2022"
            // is simply looked up twice. A null fsid throws before either try.
            return (eDeliveryMap.TryGetValue(fsid, out componentName) || eDeliveryMap.TryGetValue(fsid.Replace("2022", "2023"), out componentName));            
        }        

        /// <summary>
        /// Same two-step lookup as TryGetComponentName but against the display-name table, so an ID
        /// may resolve here and not there if only one table holds it.
        /// </summary>
        public static bool TryGetDisplayName(string fsid, out string displayName)
        {
            BuildDisplayNameMap();
            // Replace swaps every occurrence of "2022", not just the year prefix, so any other
            // "2022" inside the code part of an ID is changed as well.
            return (eDeliveryDisplayNameMap.TryGetValue(fsid, out displayName) || eDeliveryDisplayNameMap.TryGetValue(fsid.Replace("2022", "2023"), out displayName));            
        }

        /// <summary>
        /// Reverse lookup from a component name to its ID by walking the whole table, since the
        /// table is keyed only by ID; cost grows with the number of entries.
        /// </summary>
        public static bool TryGetFSIDFromComponentName(string componentName, out string fsid)
        {
            BuildDeliveryMap();

            // Enumerates pairs rather than keys so the matching ID can be returned without a
            // second lookup.
            foreach (var kv in eDeliveryMap)
            {
                // CompareTo on strings uses the current culture's rules and returns 0 for equal
                // text; a null componentName throws here instead of returning false.
                if ( componentName.CompareTo(kv.Value) == 0 )
                {
                    fsid = kv.Key;
                    return true;
                }
            }

            // On a miss the out value is an empty string, unlike the other lookups, which leave
            // null; callers testing for null will not see this failure.
            fsid = "";
            return false;
        }

        /// <summary>
        /// Single dictionary lookup once the derived table exists; there is no "2022" retry because
        /// the keys here are component names, not IDs.
        /// </summary>
        public static bool TryGetDisplayNameFromComponent(string componentName, out string displayName)
        {
            BuildComponentMap();
            return eDeliveryComponentMap.TryGetValue(componentName, out displayName);
        }


        /// <summary>
        /// Synchronized on a static method locks on the type, and the other two builders take the
        /// same lock, so the nested calls below re-enter it on the same thread and no other builder
        /// can run in parallel.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        static void BuildComponentMap()
        {
            // Once the derived table exists, later calls return here without building it again.
            if (eDeliveryComponentMap != null)
            {
                return;
            }

            // Both source tables must be filled before the loop, because the loop reads the first
            // and the lookups inside it read the second.
            BuildDeliveryMap();
            BuildDisplayNameMap();
                        
            // The field is assigned before it is filled; other threads cannot see it half filled
            // through this class, because they wait for the type lock in this builder first.
            eDeliveryComponentMap = new Dictionary<string, string>();

            foreach ( var fsid in eDeliveryMap.Keys )
            {
                // Every key comes from eDeliveryMap, so the component lookup always hits on the
                // first try; an ID missing from the display-name table fails the second test and
                // is left out of the derived table.
                if ( TryGetComponentName(fsid, out string componentName) && TryGetDisplayName(fsid, out string displayName) )
                {
                    // Keeps the first display name seen for a component, so a second ID pointing
                    // at the same component would not overwrite it or throw from Add.
                    if ( !eDeliveryComponentMap.ContainsKey(componentName) )
                    {
                        eDeliveryComponentMap.Add(componentName, displayName);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the ID-to-component table once under the type lock; callers rely on it being
        /// complete when this method returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        static void BuildDeliveryMap()
        {
            // Prefix joined to every code below, so "ALCORP" becomes the key "S2023ALCORP"; it
            // must match the prefix in BuildDisplayNameMap or no ID would pair up across the two
            // tables.
            var stateYear = "S2023";           

            // Early exit for every call after the first; the Add calls below would throw on a
            // second run because the keys would already be present.
            if (eDeliveryMap != null)
            {
                return;
            }

            // Add throws ArgumentException on a repeated key, so every code added below must be
            // unique within this table.
            eDeliveryMap = new Dictionary<string, string>();

            // This block maps codes to names that end in "bpmStateIS"; each entry here has a
            // matching key in the display-name table built below.
            eDeliveryMap.Add(stateYear + "ALCORP", "walcbpmStateIS");
            eDeliveryMap.Add(stateYear + "ALSCORP", "walsbpmStateIS");
            eDeliveryMap.Add(stateYear + "ALP", "walpbpmStateIS");
            eDeliveryMap.Add(stateYear + "ARC", "warcbpmStateIS");
            eDeliveryMap.Add(stateYear + "ARS", "warsbpmStateIS");
            eDeliveryMap.Add(stateYear + "ARP", "warpbpmStateIS");
            eDeliveryMap.Add(stateYear + "AZC", "wazcbpmStateIS");
            eDeliveryMap.Add(stateYear + "AZS", "wazsbpmStateIS");
            eDeliveryMap.Add(stateYear + "AZP", "wazpbpmStateIS");
            eDeliveryMap.Add(stateYear + "AZF", "wazfbpmStateIS");
            eDeliveryMap.Add(stateYear + "CA100", "wcacbpmStateIS");
            eDeliveryMap.Add(stateYear + "CA100S", "wcasbpmStateIS");
            eDeliveryMap.Add(stateYear + "CA565", "wcapbpmStateIS");
            eDeliveryMap.Add(stateYear + "CA541", "wcafbpmStateIS");
            eDeliveryMap.Add(stateYear + "CA568", "wcalbpmStateIS");
            eDeliveryMap.Add(stateYear + "COC112", "wcocbpmStateIS");
            eDeliveryMap.Add(stateYear + "FCOS", "wcosbpmStateIS");
            eDeliveryMap.Add(stateYear + "COP", "wcopbpmStateIS");
            eDeliveryMap.Add(stateYear + "COF", "wcofbpmStateIS");
            eDeliveryMap.Add(stateYear + "CT1120", "wctcbpmStateIS");
            eDeliveryMap.Add(stateYear + "CT1120S", "wctsbpmStateIS");
            eDeliveryMap.Add(stateYear + "CT1065", "wctpbpmStateIS");
            eDeliveryMap.Add(stateYear + "CTF", "wctfbpmStateIS");
            eDeliveryMap.Add(stateYear + "DCC", "wdccbpmStateIS");
            eDeliveryMap.Add(stateYear + "DEC", "wdecbpmStateIS");
            eDeliveryMap.Add(stateYear + "FL1120", "wflcbpmStateIS");
            eDeliveryMap.Add(stateYear + "FL1065", "wflpbpmStateIS");
            eDeliveryMap.Add(stateYear + "DR601C", "wflfbpmStateIS");
            eDeliveryMap.Add(stateYear + "GA600", "wgacbpmStateIS");
            eDeliveryMap.Add(stateYear + "GA600S", "wgasbpmStateIS");
            eDeliveryMap.Add(stateYear + "GA700", "wgapbpmStateIS");
            eDeliveryMap.Add(stateYear + "GAF", "wgafbpmStateIS");
            eDeliveryMap.Add(stateYear + "HIC", "whicbpmStateIS");
            eDeliveryMap.Add(stateYear + "HIP", "whipbpmStateIS");
            eDeliveryMap.Add(stateYear + "HIS", "whisbpmStateIS");
            eDeliveryMap.Add(stateYear + "IAC", "wiacbpmStateIS");
            eDeliveryMap.Add(stateYear + "IAS", "wiasbpmStateIS");
            eDeliveryMap.Add(stateYear + "IAP", "wiapbpmStateIS");
            eDeliveryMap.Add(stateYear + "IAF", "wiafbpmStateIS");
            eDeliveryMap.Add(stateYear + "ILC1120", "wilcbpmStateIS");
            eDeliveryMap.Add(stateYear + "IL1120S", "wilsbpmStateIS");
            eDeliveryMap.Add(stateYear + "ILP1065", "wilpbpmStateIS");
            eDeliveryMap.Add(stateYear + "IL1041", "wilfbpmStateIS");
            eDeliveryMap.Add(stateYear + "INC", "wincbpmStateIS");
            eDeliveryMap.Add(stateYear + "INS", "winsbpmStateIS");
            eDeliveryMap.Add(stateYear + "INP", "winpbpmStateIS");
            eDeliveryMap.Add(stateYear + "KS120", "wkscbpmStateIS");
            eDeliveryMap.Add(stateYear + "KS120S", "wkssbpmStateIS");
            eDeliveryMap.Add(stateYear + "KSP", "wkspbpmStateIS");
            eDeliveryMap.Add(stateYear + "KY720", "wkycbpmStateIS");
            eDeliveryMap.Add(stateYear + "KYS", "wkysbpmStateIS");
            eDeliveryMap.Add(stateYear + "KYP", "wkypbpmStateIS");
            eDeliveryMap.Add(stateYear + "LA620", "wlacbpmStateIS");
            eDeliveryMap.Add(stateYear + "LAP1065", "wlapbpmStateIS");
            eDeliveryMap.Add(stateYear + "MA355A", "wmacbpmStateIS");
            eDeliveryMap.Add(stateYear + "MAS", "wmasbpmStateIS");
            eDeliveryMap.Add(stateYear + "MAP", "wmapbpmStateIS");
            eDeliveryMap.Add(stateYear + "MAF", "wmafbpmStateIS");
            eDeliveryMap.Add(stateYear + "MD500", "wmdcbpmStateIS");
            eDeliveryMap.Add(stateYear + "MDP", "wmdpbpmStateIS");
            eDeliveryMap.Add(stateYear + "MDS", "wmdsbpmStateIS");
            eDeliveryMap.Add(stateYear + "MDF", "wmdfbpmStateIS");
            eDeliveryMap.Add(stateYear + "MISBT", "wmiobpmStateIS");
            eDeliveryMap.Add(stateYear + "MIF", "wmifbpmStateIS");
            eDeliveryMap.Add(stateYear + "MNC", "wmncbpmStateIS");
            eDeliveryMap.Add(stateYear + "MNS", "wmnsbpmStateIS");
            eDeliveryMap.Add(stateYear + "MNP", "wmnpbpmStateIS");
            eDeliveryMap.Add(stateYear + "MO1120", "wmocbpmStateIS");
            eDeliveryMap.Add(stateYear + "MO1120S", "wmosbpmStateIS");
            eDeliveryMap.Add(stateYear + "MOP", "wmopbpmStateIS");
            eDeliveryMap.Add(stateYear + "MOF", "wmofbpmStateIS");
            eDeliveryMap.Add(stateYear + "MSC", "wmscbpmStateIS");
            eDeliveryMap.Add(stateYear + "MSP", "wmspbpmStateIS");
            eDeliveryMap.Add(stateYear + "MSS", "wmssbpmStateIS");
            eDeliveryMap.Add(stateYear + "NCC", "wnccbpmStateIS");
            eDeliveryMap.Add(stateYear + "NCS", "wncsbpmStateIS");
            eDeliveryMap.Add(stateYear + "NCP", "wncpbpmStateIS");
            eDeliveryMap.Add(stateYear + "NEC", "wnecbpmStateIS");
            eDeliveryMap.Add(stateYear + "NEP", "wnepbpmStateIS");
            eDeliveryMap.Add(stateYear + "NES", "wnesbpmStateIS");
            eDeliveryMap.Add(stateYear + "NHC", "wnhcbpmStateIS");
            eDeliveryMap.Add(stateYear + "NHP", "wnhpbpmStateIS");
            eDeliveryMap.Add(stateYear + "NMC", "wnmcbpmStateIS");
            eDeliveryMap.Add(stateYear + "NMS", "wnmsbpmStateIS");
            eDeliveryMap.Add(stateYear + "NMP", "wnmpbpmStateIS");
            eDeliveryMap.Add(stateYear + "NJCORP", "wnjcbpmStateIS");
            eDeliveryMap.Add(stateYear + "NJSCORP", "wnjsbpmStateIS");
            eDeliveryMap.Add(stateYear + "NJPART", "wnjpbpmStateIS");
            eDeliveryMap.Add(stateYear + "NJF", "wnjfbpmStateIS");
            eDeliveryMap.Add(stateYear + "NYCT3", "wnycbpmStateIS");
            eDeliveryMap.Add(stateYear + "NYS", "wnysbpmStateIS");
            eDeliveryMap.Add(stateYear + "NYP", "wnypbpmStateIS");
            eDeliveryMap.Add(stateYear + "NYF", "wnyfbpmStateIS");
            eDeliveryMap.Add(stateYear + "YCC3L", "wyccbpmStateIS");
            eDeliveryMap.Add(stateYear + "YCS", "wycsbpmStateIS");
            eDeliveryMap.Add(stateYear + "NYCP204", "wycpbpmStateIS");
            eDeliveryMap.Add(stateYear + "OH120", "wohcbpmStateIS");
            eDeliveryMap.Add(stateYear + "OH1120S", "wohsbpmStateIS");
            eDeliveryMap.Add(stateYear + "OKC", "wokcbpmStateIS");
            eDeliveryMap.Add(stateYear + "OKS", "woksbpmStateIS");
            eDeliveryMap.Add(stateYear + "OKP", "wokpbpmStateIS");
            eDeliveryMap.Add(stateYear + "OKF", "wokfbpmStateIS");
            eDeliveryMap.Add(stateYear + "ORC", "worcbpmStateIS");
            eDeliveryMap.Add(stateYear + "ORS", "worsbpmStateIS");
            eDeliveryMap.Add(stateYear + "ORP", "worpbpmStateIS");
            eDeliveryMap.Add(stateYear + "PA101", "wpacbpmStateIS");
            eDeliveryMap.Add(stateYear + "PA20S", "wpasbpmStateIS");
            eDeliveryMap.Add(stateYear + "PA65", "wpapbpmStateIS");
            eDeliveryMap.Add(stateYear + "PAF", "wpafbpmStateIS");
            eDeliveryMap.Add(stateYear + "RIC", "wricbpmStateIS");
            eDeliveryMap.Add(stateYear + "RIS", "wrisbpmStateIS");
            eDeliveryMap.Add(stateYear + "SC1120", "wsccbpmStateIS");
            eDeliveryMap.Add(stateYear + "SCS", "wscsbpmStateIS");
            eDeliveryMap.Add(stateYear + "SCP", "wscpbpmStateIS");
            eDeliveryMap.Add(stateYear + "TNO", "wtncbpmStateIS");
            eDeliveryMap.Add(stateYear + "TXC", "wtxcbpmStateIS");
            eDeliveryMap.Add(stateYear + "UTC", "wutcbpmStateIS");
            eDeliveryMap.Add(stateYear + "UTP", "wutpbpmStateIS");
            eDeliveryMap.Add(stateYear + "UTS", "wutsbpmStateIS");
            eDeliveryMap.Add(stateYear + "VAC", "wvacbpmStateIS");
            eDeliveryMap.Add(stateYear + "VAS500S", "wvasbpmStateIS");
            eDeliveryMap.Add(stateYear + "VAP", "wvapbpmStateIS");
            eDeliveryMap.Add(stateYear + "VAF", "wvafbpmStateIS");
            eDeliveryMap.Add(stateYear + "WIC", "wwicbpmStateIS");
            eDeliveryMap.Add(stateYear + "WIS", "wwisbpmStateIS");
            eDeliveryMap.Add(stateYear + "WIP", "wwipbpmStateIS");
            eDeliveryMap.Add(stateYear + "WIF", "wwifbpmStateIS");
            eDeliveryMap.Add(stateYear + "WIO", "wwiobpmStateIS");

            // Second block, whose component names end in "iperStateIS"; most of its codes begin
            // with "Z", but a few such as "COI", "DEI" and "IAI" do not.
            eDeliveryMap.Add(stateYear + "ZAL", "waliperStateIS");
            eDeliveryMap.Add(stateYear + "ZAR", "wariperStateIS");
            eDeliveryMap.Add(stateYear + "ZAZ", "waziperStateIS");
            eDeliveryMap.Add(stateYear + "ZCA", "wcaiperStateIS");
            eDeliveryMap.Add(stateYear + "COI", "wcoiperStateIS");
            eDeliveryMap.Add(stateYear + "ZCT", "wctiperStateIS");
            eDeliveryMap.Add(stateYear + "ZDC", "wdciperStateIS");
            eDeliveryMap.Add(stateYear + "DEI", "wdeiperStateIS");
            eDeliveryMap.Add(stateYear + "ZFL", "wfliperStateIS");
            eDeliveryMap.Add(stateYear + "ZGA", "wgaiperStateIS");
            eDeliveryMap.Add(stateYear + "ZHI", "whiiperStateIS");
            eDeliveryMap.Add(stateYear + "IAI", "wiaiperStateIS");
            eDeliveryMap.Add(stateYear + "ZID", "widiperStateIS");
            eDeliveryMap.Add(stateYear + "ZIL", "wiliperStateIS");
            eDeliveryMap.Add(stateYear + "ZIN", "winiperStateIS");
            eDeliveryMap.Add(stateYear + "ZKS", "wksiperStateIS");
            eDeliveryMap.Add(stateYear + "ZKY", "wkyiperStateIS");
            eDeliveryMap.Add(stateYear + "ZLA", "wlaiperStateIS");
            eDeliveryMap.Add(stateYear + "ZMA", "wmaiperStateIS");
            eDeliveryMap.Add(stateYear + "ZMD", "wmdiperStateIS");
            eDeliveryMap.Add(stateYear + "ZME", "wmeiperStateIS");
            eDeliveryMap.Add(stateYear + "ZMI", "wmiiperStateIS");
            eDeliveryMap.Add(stateYear + "ZMN", "wmniperStateIS");
            eDeliveryMap.Add(stateYear + "MOI", "wmoiperStateIS");
            eDeliveryMap.Add(stateYear + "MSI", "wmsiperStateIS");
            eDeliveryMap.Add(stateYear + "ZMT", "wmtiperStateIS");
            eDeliveryMap.Add(stateYear + "ZNC", "wnciperStateIS");
            eDeliveryMap.Add(stateYear + "ZND", "wndiperStateIS");
            eDeliveryMap.Add(stateYear + "ZNE", "wneiperStateIS");
            eDeliveryMap.Add(stateYear + "ZNH", "wnhiperStateIS");
            eDeliveryMap.Add(stateYear + "ZNJ", "wnjiperStateIS");
            eDeliveryMap.Add(stateYear + "ZNM", "wnmiperStateIS");
            eDeliveryMap.Add(stateYear + "ZNY", "wnyiperStateIS");
            eDeliveryMap.Add(stateYear + "OHI", "wohiperStateIS");
            eDeliveryMap.Add(stateYear + "ZOK", "wokiperStateIS");
            eDeliveryMap.Add(stateYear + "ZOR", "woriperStateIS");
            eDeliveryMap.Add(stateYear + "ZPA", "wpaiperStateIS");
            eDeliveryMap.Add(stateYear + "ZRI", "wriiperStateIS");
            eDeliveryMap.Add(stateYear + "ZSC", "wsciperStateIS");
            eDeliveryMap.Add(stateYear + "ZTN", "wtniperStateIS");
            eDeliveryMap.Add(stateYear + "ZUT", "wutiperStateIS");
            eDeliveryMap.Add(stateYear + "ZVA", "wvaiperStateIS");
            eDeliveryMap.Add(stateYear + "ZVT", "wvtiperStateIS");
            eDeliveryMap.Add(stateYear + "ZWI", "wwiiperStateIS");
            eDeliveryMap.Add(stateYear + "ZWV", "wwviperStateIS");
        }

        /// <summary>
        /// Builds the ID-to-display-name table once, under the same type lock as the other
        /// builders, so it may also be reached from BuildComponentMap while that lock is held.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        static void BuildDisplayNameMap()
        {
            var stateYear = "S2023";

            // Return early when the table already exists, which keeps the Add calls below from
            // running twice and throwing on the existing keys.
            if (eDeliveryDisplayNameMap != null)
            {
                return;
            }

            // Keys must be unique for Add; their order here differs from the component table,
            // which does not matter since both are read only by key.
            eDeliveryDisplayNameMap = new Dictionary<string, string>();

            // Entity-level names such as "Alabama Corporation" for the first block of IDs; these
            // become the values of the derived component table.
            eDeliveryDisplayNameMap.Add(stateYear + "ALCORP", "Alabama Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "ALP", "Alabama Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "ALSCORP", "Alabama S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "AZC", "Arizona Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "AZF", "Arizona Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "AZP", "Arizona Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "AZS", "Arizona S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "ARC", "Arkansas Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "ARP", "Arkansas Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "ARS", "Arkansas S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "CA100", "California Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "CA541", "California Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "CA568", "California LLC");
            eDeliveryDisplayNameMap.Add(stateYear + "CA565", "California Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "CA100S", "California S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "COC112", "Colorado Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "COF", "Colorado Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "COP", "Colorado Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "FCOS", "Colorado S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "CT1120", "Connecticut Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "CTF", "Connecticut Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "CT1065", "Connecticut Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "CT1120S", "Connecticut S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "DEC", "Delaware Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "DCC", "District of Columbia Corp/S-Corp");
            eDeliveryDisplayNameMap.Add(stateYear + "FL1120", "Florida Corp/S-Corp");
            eDeliveryDisplayNameMap.Add(stateYear + "DR601C", "Florida Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "FL1065", "Florida Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "GA600", "Georgia Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "GAF", "Georgia Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "GA700", "Georgia Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "GA600S", "Georgia S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "HIC", "Hawaii Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "HIP", "Hawaii Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "HIS", "Hawaii S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "ILC1120", "Illinois Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "IL1041", "Illinois Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "ILP1065", "Illinois Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "IL1120S", "Illinois S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "INC", "Indiana Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "INP", "Indiana Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "INS", "Indiana S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "IAC", "Iowa Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "IAF", "Iowa Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "IAP", "Iowa Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "IAS", "Iowa S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "KS120", "Kansas Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "KSP", "Kansas Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "KS120S", "Kansas S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "KY720", "Kentucky Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "KYP", "Kentucky Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "KYS", "Kentucky S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "LA620", "Louisiana Corp/S-Corp");
            eDeliveryDisplayNameMap.Add(stateYear + "LAP1065", "Louisiana Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "MD500", "Maryland Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "MDF", "Maryland Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "MDP", "Maryland Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "MDS", "Maryland S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "MA355A", "Massachusetts Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "MAF", "Massachusetts Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "MAP", "Massachusetts Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "MAS", "Massachusetts S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "MISBT", "Michigan Corp/SCorp/Part/Fid/SBT");
            eDeliveryDisplayNameMap.Add(stateYear + "MIF", "Michigan Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "MNC", "Minnesota Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "MNP", "Minnesota Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "MNS", "Minnesota S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "MSC", "Mississippi Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "MSP", "Mississippi Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "MSS", "Mississippi S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "MO1120", "Missouri Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "MOF", "Missouri Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "MOP", "Missouri Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "MO1120S", "Missouri S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NEC", "Nebraska Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NEP", "Nebraska Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "NES", "Nebraska S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NHC", "New Hampshire Corp/S-Corp");
            eDeliveryDisplayNameMap.Add(stateYear + "NHP", "New Hampshire Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "NJCORP", "New Jersey Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NJF", "New Jersey Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "NJPART", "New Jersey Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "NJSCORP", "New Jersey S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NMC", "New Mexico Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NMP", "New Mexico Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "NMS", "New Mexico S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "YCC3L", "New York City Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "YCS", "New York City S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NYCP204", "New York City Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "NYCT3", "New York Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NYF", "New York Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "NYP", "New York Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "NYS", "New York S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NCC", "North Carolina Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "NCP", "North Carolina Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "NCS", "North Carolina S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "OH120", "Ohio Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "OH1120S", "Ohio S-Corp/Part");
            eDeliveryDisplayNameMap.Add(stateYear + "OKC", "Oklahoma Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "OKF", "Oklahoma Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "OKP", "Oklahoma Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "OKS", "Oklahoma S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "ORC", "Oregon Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "ORP", "Oregon Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "ORS", "Oregon S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "PA101", "Pennsylvania Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "PAF", "Pennsylvania Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "PA65", "Pennsylvania Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "PA20S", "Pennsylvania S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "RIC", "Rhode Island Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "RIS", "Rhode Island S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "SC1120", "South Carolina Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "SCP", "South Carolina Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "SCS", "South Carolina S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "TNO", "Tennessee Corp/S-Corp");
            eDeliveryDisplayNameMap.Add(stateYear + "TXC", "Texas Corp/S-Corp/Part");
            eDeliveryDisplayNameMap.Add(stateYear + "UTC", "Utah Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "UTP", "Utah Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "UTS", "Utah S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "VAC", "Virginia Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "VAF", "Virginia Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "VAP", "Virginia Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "VAS500S", "Virginia S-Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "WIC", "Wisconsin Corporation");
            eDeliveryDisplayNameMap.Add(stateYear + "WIF", "Wisconsin Fiduciary");
            eDeliveryDisplayNameMap.Add(stateYear + "WIO", "Wisconsin Multi-state");
            eDeliveryDisplayNameMap.Add(stateYear + "WIP", "Wisconsin Partnership");
            eDeliveryDisplayNameMap.Add(stateYear + "WIS", "Wisconsin S-Corporation");

            // Second block gives only the state name, so two different components can show the
            // same text, for example "S2023ZAL" and "S2023ALCORP" both begin with "Alabama".
            eDeliveryDisplayNameMap.Add(stateYear + "ZAL", "Alabama");
            eDeliveryDisplayNameMap.Add(stateYear + "ZAR", "Arkansas");
            eDeliveryDisplayNameMap.Add(stateYear + "ZAZ", "Arizona");
            eDeliveryDisplayNameMap.Add(stateYear + "ZCA", "California");
            eDeliveryDisplayNameMap.Add(stateYear + "COI", "Colorado");
            eDeliveryDisplayNameMap.Add(stateYear + "ZCT", "Connecticut");
            eDeliveryDisplayNameMap.Add(stateYear + "ZDC", "District Of Columbia");
            eDeliveryDisplayNameMap.Add(stateYear + "DEI", "Delaware");
            eDeliveryDisplayNameMap.Add(stateYear + "ZFL", "Florida");
            eDeliveryDisplayNameMap.Add(stateYear + "ZGA", "Georgia");
            eDeliveryDisplayNameMap.Add(stateYear + "ZHI", "Hawaii");
            eDeliveryDisplayNameMap.Add(stateYear + "IAI", "Iowa");
            eDeliveryDisplayNameMap.Add(stateYear + "ZID", "Idaho");
            eDeliveryDisplayNameMap.Add(stateYear + "ZIL", "Illinois");
            eDeliveryDisplayNameMap.Add(stateYear + "ZIN", "Indiana");
            eDeliveryDisplayNameMap.Add(stateYear + "ZKS", "Kansas");
            eDeliveryDisplayNameMap.Add(stateYear + "ZKY", "Kentucky");
            eDeliveryDisplayNameMap.Add(stateYear + "ZLA", "Louisiana");
            eDeliveryDisplayNameMap.Add(stateYear + "ZMA", "Massachusetts");
            eDeliveryDisplayNameMap.Add(stateYear + "ZMD", "Maryland");
            eDeliveryDisplayNameMap.Add(stateYear + "ZME", "Maine");
            eDeliveryDisplayNameMap.Add(stateYear + "ZMI", "Michigan");
            eDeliveryDisplayNameMap.Add(stateYear + "ZMN", "Minnesota");
            eDeliveryDisplayNameMap.Add(stateYear + "MOI", "Missouri");
            eDeliveryDisplayNameMap.Add(stateYear + "MSI", "Mississippi");
            eDeliveryDisplayNameMap.Add(stateYear + "ZMT", "Montana");
            eDeliveryDisplayNameMap.Add(stateYear + "ZNC", "North Carolina");
            eDeliveryDisplayNameMap.Add(stateYear + "ZND", "North Dakota");
            eDeliveryDisplayNameMap.Add(stateYear + "ZNE", "Nebraska");
            eDeliveryDisplayNameMap.Add(stateYear + "ZNH", "New Hampshire");
            eDeliveryDisplayNameMap.Add(stateYear + "ZNJ", "New Jersey");
            eDeliveryDisplayNameMap.Add(stateYear + "ZNM", "New Mexico");
            eDeliveryDisplayNameMap.Add(stateYear + "ZNY", "New York");
            eDeliveryDisplayNameMap.Add(stateYear + "OHI", "Ohio");
            eDeliveryDisplayNameMap.Add(stateYear + "ZOK", "Oklahoma");
            eDeliveryDisplayNameMap.Add(stateYear + "ZOR", "Oregon");
            eDeliveryDisplayNameMap.Add(stateYear + "ZPA", "Pennsylvania");
            eDeliveryDisplayNameMap.Add(stateYear + "ZRI", "Rhode Island");
            eDeliveryDisplayNameMap.Add(stateYear + "ZSC", "South Carolina");
            eDeliveryDisplayNameMap.Add(stateYear + "ZTN", "Tennessee");
            eDeliveryDisplayNameMap.Add(stateYear + "ZUT", "Utah");
            eDeliveryDisplayNameMap.Add(stateYear + "ZVA", "Virginia");
            eDeliveryDisplayNameMap.Add(stateYear + "ZVT", "Vermont");
            eDeliveryDisplayNameMap.Add(stateYear + "ZWI", "Wisconsin");
            eDeliveryDisplayNameMap.Add(stateYear + "ZWV", "West Virginia");
        }
    }
}
