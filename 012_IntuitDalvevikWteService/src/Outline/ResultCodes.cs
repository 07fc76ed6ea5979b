/*
 * Maps result codes between two forms, an int from 1001 to 1042 and a string equal to the
 * constant's own name, in both directions. The two ConvertResultCode overloads share two static
 * dictionaries that Init fills on first use. Each overload checks the volatile flag first and
 * calls Init only while it is false, and Init repeats that check under a lock so the tables are
 * filled once. A value missing from a table converts to the Unknown code, 1001 or "kEPRC_Unknown",
 * instead of throwing. UnknownResultCode returns 1001 directly and does not touch the tables.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Summary description for ResultCodes.
    /// </summary>
    public static class ResultCodes
    {
        /// <summary>
        /// Each int and string constant below comes in a pair, and Init enters each pair in both
        /// tables. A new code needs a new pair here plus one Add in each table, or one direction of
        /// conversion falls back to Unknown. 1001 is also the result of every failed lookup, so a
        /// caller cannot tell a real Unknown from a miss.
        /// </summary>
        public const int kEPRC_Unknown     = 1001;
        public const string kStrEPRC_Unknown = "kEPRC_Unknown";

        /// <summary>
        /// True and False are plain codes 1002 and 1003 here, unrelated to kDialog_True and
        /// kDialog_False below.
        /// </summary>
        public const int kEPRC_True        = 1002;
        public const string kStrEPRC_True    = "kEPRC_True";

        public const int kEPRC_False       = 1003;
        public const string kStrEPRC_False   = "kEPRC_False";

        public const int kEPRC_Back        = 1004;
        public const string kStrEPRC_Back    = "kEPRC_Back";

        public const int kEPRC_Done        = 1005;
        public const string kStrEPRC_Done    = "kEPRC_Done";

        public const int kEPRC_Enter       = 1006;
        public const string kStrEPRC_Enter   = "kEPRC_Enter";

        /// <summary>
        /// Button1 through Button15 take 1007 to 1021 in order, so ButtonN is 1006 + N; for example
        /// Button3 is 1009.
        /// </summary>
        public const int kEPRC_Button1     = 1007;
        public const string kStrEPRC_Button1 = "kEPRC_Button1";

        public const int kEPRC_Button2     = 1008;
        public const string kStrEPRC_Button2 = "kEPRC_Button2";

        public const int kEPRC_Button3     = 1009;
        public const string kStrEPRC_Button3 = "kEPRC_Button3";

        public const int kEPRC_Button4     = 1010;
        public const string kStrEPRC_Button4 = "kEPRC_Button4";

        public const int kEPRC_Button5     = 1011;
        public const string kStrEPRC_Button5 = "kEPRC_Button5";

        public const int kEPRC_Button6     = 1012;
        public const string kStrEPRC_Button6 = "kEPRC_Button6";

        public const int kEPRC_Button7     = 1013;
        public const string kStrEPRC_Button7 = "kEPRC_Button7";

        public const int kEPRC_Button8     = 1014;
        public const string kStrEPRC_Button8 = "kEPRC_Button8";

        public const int kEPRC_Button9     = 1015;
        public const string kStrEPRC_Button9 = "kEPRC_Button9";

        public const int kEPRC_Button10    = 1016;
        public const string kStrEPRC_Button10 = "kEPRC_Button10";

        public const int kEPRC_Button11    = 1017;
        public const string kStrEPRC_Button11 = "kEPRC_Button11";

        public const int kEPRC_Button12    = 1018;
        public const string kStrEPRC_Button12 = "kEPRC_Button12";

        public const int kEPRC_Button13    = 1019;
        public const string kStrEPRC_Button13 = "kEPRC_Button13";

        public const int kEPRC_Button14    = 1020;
        public const string kStrEPRC_Button14 = "kEPRC_Button14";

        public const int kEPRC_Button15    = 1021;
        public const string kStrEPRC_Button15 = "kEPRC_Button15";

        /// <summary>
        /// The numbers keep running without gaps after the buttons: LBSelect1 is 1022, LBDblClk1 is
        /// 1023, and CheckBox1 through CheckBox8 take 1024 to 1031.
        /// </summary>
        public const int kEPRC_LBSelect1   = 1022;
        public const string kStrEPRC_LBSelect1= "kEPRC_LBSelect1";

        public const int kEPRC_LBDblClk1   = 1023;
        public const string kStrEPRC_LBDblClk1= "kEPRC_LBDblClk1";

        public const int kEPRC_CheckBox1   = 1024;
        public const string kStrEPRC_CheckBox1= "kEPRC_CheckBox1";

        public const int kEPRC_CheckBox2   = 1025;
        public const string kStrEPRC_CheckBox2= "kEPRC_CheckBox2";

        public const int kEPRC_CheckBox3   = 1026;
        public const string kStrEPRC_CheckBox3= "kEPRC_CheckBox3";

        public const int kEPRC_CheckBox4   = 1027;
        public const string kStrEPRC_CheckBox4= "kEPRC_CheckBox4";

        public const int kEPRC_CheckBox5   = 1028;
        public const string kStrEPRC_CheckBox5= "kEPRC_CheckBox5";

        public const int kEPRC_CheckBox6   = 1029;
        public const string kStrEPRC_CheckBox6= "kEPRC_CheckBox6";

        public const int kEPRC_CheckBox7   = 1030;
        public const string kStrEPRC_CheckBox7= "kEPRC_CheckBox7";

        public const int kEPRC_CheckBox8   = 1031;
        public const string kStrEPRC_CheckBox8= "kEPRC_CheckBox8";

        /// <summary>
        /// From here on the constants are private, so callers cannot name them, yet Init still adds
        /// them to both tables. ConvertResultCode(1034) therefore returns "kEPRC_EditCtrl1", and
        /// that string converts back to 1034. Navigator is 1032, ListCtrl1 is 1033, and EditCtrl1
        /// through EditCtrl9 take 1034 to 1042.
        /// </summary>
        const int kEPRC_Navigator          = 1032;
        const string kStrEPRC_Navigator      = "kEPRC_Navigator";

        const int kEPRC_ListCtrl1          = 1033;
        const string kStrEPRC_ListCtrl1      = "kEPRC_ListCtrl1";

        const int kEPRC_EditCtrl1          = 1034;
        const string kStrEPRC_EditCtrl1      = "kEPRC_EditCtrl1";

        const int kEPRC_EditCtrl2          = 1035;
        const string kStrEPRC_EditCtrl2      = "kEPRC_EditCtrl2";

        const int kEPRC_EditCtrl3          = 1036;
        const string kStrEPRC_EditCtrl3      = "kEPRC_EditCtrl3";

        const int kEPRC_EditCtrl4          = 1037;
        const string kStrEPRC_EditCtrl4      = "kEPRC_EditCtrl4";

        const int kEPRC_EditCtrl5          = 1038;
        const string kStrEPRC_EditCtrl5      = "kEPRC_EditCtrl5";

        const int kEPRC_EditCtrl6          = 1039;
        const string kStrEPRC_EditCtrl6      = "kEPRC_EditCtrl6";

        const int kEPRC_EditCtrl7          = 1040;
        const string kStrEPRC_EditCtrl7      = "kEPRC_EditCtrl7";

        const int kEPRC_EditCtrl8          = 1041;
        const string kStrEPRC_EditCtrl8      = "kEPRC_EditCtrl8";

        const int kEPRC_EditCtrl9          = 1042;
        const string kStrEPRC_EditCtrl9      = "kEPRC_EditCtrl9";

        /// <summary>
        /// Neither dialog string is a key in the tables, so passing "true" to
        /// ConvertResultCode(string) gives 1001.
        /// </summary>
        public const string kDialog_True   = "true";
        public const string kDialog_False  = "";

        /// <summary>
        /// The tables are filled lazily on the first conversion call. The flag is set only after
        /// every entry is added, under a lock, so a second caller waits for Init to finish.
        /// </summary>
        static volatile bool myInit = false;
        /// <summary>
        /// Private and readonly, so only Init locks on this object and it is never replaced between
        /// callers.
        /// </summary>
        static readonly object myInitLock = new object();
        /// <summary>
        /// String-to-int table read by ConvertResultCode(string). It is built without a comparer,
        /// so keys match by ordinal, case-sensitive comparison: "KEPRC_True" is not found and
        /// converts to 1001.
        /// </summary>
        static Dictionary<string, int> myMapCodesToInts = new Dictionary<string, int>();
        /// <summary>
        /// Int-to-string table read by ConvertResultCode(int); it holds the same 42 pairs as the
        /// table above, reversed. Dictionary.Add throws on a repeated key, so reusing a number or a
        /// string in a new pair makes Init throw.
        /// </summary>
        static Dictionary<int, string> myMapIntsToCodes = new Dictionary<int, string>();

        /*--------------------------------------------------------------------------*/
        private static void Init()
        {
            // The flag is set last, under the lock. If Init ever threw partway, later calls would
            // retry and fail on the entries already added.
            lock ( myInitLock )
            {
            // Two threads can both see the flag false outside the lock and both reach this point.
            // The second waits on the lock and must return here, because a second round of Add
            // calls would throw on the keys the first thread already added.
            if ( myInit )
            {
                return;
            }

            // These 42 Add calls fill the string-to-int table; their order does not affect
            // lookups.
            myMapCodesToInts.Add( kStrEPRC_Unknown, kEPRC_Unknown );
            myMapCodesToInts.Add( kStrEPRC_True, kEPRC_True );
            myMapCodesToInts.Add( kStrEPRC_False, kEPRC_False );
            myMapCodesToInts.Add( kStrEPRC_Back, kEPRC_Back );
            myMapCodesToInts.Add( kStrEPRC_Done, kEPRC_Done );
            myMapCodesToInts.Add( kStrEPRC_Enter, kEPRC_Enter );
            myMapCodesToInts.Add( kStrEPRC_Button1, kEPRC_Button1 );
            myMapCodesToInts.Add( kStrEPRC_Button2, kEPRC_Button2 );
            myMapCodesToInts.Add( kStrEPRC_Button3, kEPRC_Button3 );
            myMapCodesToInts.Add( kStrEPRC_Button4, kEPRC_Button4 );
            myMapCodesToInts.Add( kStrEPRC_Button5, kEPRC_Button5 );
            myMapCodesToInts.Add( kStrEPRC_Button6, kEPRC_Button6 );
            myMapCodesToInts.Add( kStrEPRC_Button7, kEPRC_Button7 );
            myMapCodesToInts.Add( kStrEPRC_Button8, kEPRC_Button8 );
            myMapCodesToInts.Add( kStrEPRC_Button9, kEPRC_Button9 );
            myMapCodesToInts.Add( kStrEPRC_Button10, kEPRC_Button10 );
            myMapCodesToInts.Add( kStrEPRC_Button11, kEPRC_Button11 );
            myMapCodesToInts.Add( kStrEPRC_Button12, kEPRC_Button12 );
            myMapCodesToInts.Add( kStrEPRC_Button13, kEPRC_Button13 );
            myMapCodesToInts.Add( kStrEPRC_Button14, kEPRC_Button14 );
            myMapCodesToInts.Add( kStrEPRC_Button15, kEPRC_Button15 );
            myMapCodesToInts.Add( kStrEPRC_LBSelect1, kEPRC_LBSelect1 );
            myMapCodesToInts.Add( kStrEPRC_LBDblClk1, kEPRC_LBDblClk1 );
            myMapCodesToInts.Add( kStrEPRC_CheckBox1, kEPRC_CheckBox1 );
            myMapCodesToInts.Add( kStrEPRC_CheckBox2, kEPRC_CheckBox2 );
            myMapCodesToInts.Add( kStrEPRC_CheckBox3, kEPRC_CheckBox3 );
            myMapCodesToInts.Add( kStrEPRC_CheckBox4, kEPRC_CheckBox4 );
            myMapCodesToInts.Add( kStrEPRC_CheckBox5, kEPRC_CheckBox5 );
            myMapCodesToInts.Add( kStrEPRC_CheckBox6, kEPRC_CheckBox6 );
            myMapCodesToInts.Add( kStrEPRC_CheckBox7, kEPRC_CheckBox7 );            
            myMapCodesToInts.Add( kStrEPRC_CheckBox8, kEPRC_CheckBox8 );

            myMapCodesToInts.Add( kStrEPRC_Navigator, kEPRC_Navigator );
            myMapCodesToInts.Add( kStrEPRC_ListCtrl1, kEPRC_ListCtrl1 );
            myMapCodesToInts.Add( kStrEPRC_EditCtrl1, kEPRC_EditCtrl1 );
            myMapCodesToInts.Add( kStrEPRC_EditCtrl2, kEPRC_EditCtrl2 );
            myMapCodesToInts.Add( kStrEPRC_EditCtrl3, kEPRC_EditCtrl3 );
            myMapCodesToInts.Add( kStrEPRC_EditCtrl4, kEPRC_EditCtrl4 );
            myMapCodesToInts.Add( kStrEPRC_EditCtrl5, kEPRC_EditCtrl5 );
            myMapCodesToInts.Add( kStrEPRC_EditCtrl6, kEPRC_EditCtrl6 );
            myMapCodesToInts.Add( kStrEPRC_EditCtrl7, kEPRC_EditCtrl7 );
            myMapCodesToInts.Add( kStrEPRC_EditCtrl8, kEPRC_EditCtrl8 );
            myMapCodesToInts.Add( kStrEPRC_EditCtrl9, kEPRC_EditCtrl9 );

            // The same pairs, reversed, for the int-to-string direction. Leaving one out here
            // makes that code convert to "kEPRC_Unknown" while its string still converts to its
            // number.
            myMapIntsToCodes.Add( kEPRC_Unknown, kStrEPRC_Unknown );
            myMapIntsToCodes.Add( kEPRC_True, kStrEPRC_True );
            myMapIntsToCodes.Add( kEPRC_False, kStrEPRC_False );
            myMapIntsToCodes.Add( kEPRC_Back, kStrEPRC_Back );
            myMapIntsToCodes.Add( kEPRC_Done, kStrEPRC_Done );
            myMapIntsToCodes.Add( kEPRC_Enter, kStrEPRC_Enter );
            myMapIntsToCodes.Add( kEPRC_Button1, kStrEPRC_Button1 );
            myMapIntsToCodes.Add( kEPRC_Button2, kStrEPRC_Button2 );
            myMapIntsToCodes.Add( kEPRC_Button3, kStrEPRC_Button3 );
            myMapIntsToCodes.Add( kEPRC_Button4, kStrEPRC_Button4 );
            myMapIntsToCodes.Add( kEPRC_Button5, kStrEPRC_Button5 );
            myMapIntsToCodes.Add( kEPRC_Button6, kStrEPRC_Button6 );
            myMapIntsToCodes.Add( kEPRC_Button7, kStrEPRC_Button7 );
            myMapIntsToCodes.Add( kEPRC_Button8, kStrEPRC_Button8 );
            myMapIntsToCodes.Add( kEPRC_Button9, kStrEPRC_Button9 );
            myMapIntsToCodes.Add( kEPRC_Button10, kStrEPRC_Button10 );
            myMapIntsToCodes.Add( kEPRC_Button11, kStrEPRC_Button11 );
            myMapIntsToCodes.Add( kEPRC_Button12, kStrEPRC_Button12 );
            myMapIntsToCodes.Add( kEPRC_Button13, kStrEPRC_Button13 );
            myMapIntsToCodes.Add( kEPRC_Button14, kStrEPRC_Button14 );
            myMapIntsToCodes.Add( kEPRC_Button15, kStrEPRC_Button15 );
            myMapIntsToCodes.Add( kEPRC_LBSelect1, kStrEPRC_LBSelect1 );
            myMapIntsToCodes.Add( kEPRC_LBDblClk1, kStrEPRC_LBDblClk1 );
            
            myMapIntsToCodes.Add( kEPRC_CheckBox1, kStrEPRC_CheckBox1 );
            myMapIntsToCodes.Add( kEPRC_CheckBox2, kStrEPRC_CheckBox2 );
            myMapIntsToCodes.Add( kEPRC_CheckBox3, kStrEPRC_CheckBox3 );
            myMapIntsToCodes.Add( kEPRC_CheckBox4, kStrEPRC_CheckBox4 );
            myMapIntsToCodes.Add( kEPRC_CheckBox5, kStrEPRC_CheckBox5 );
            myMapIntsToCodes.Add( kEPRC_CheckBox6, kStrEPRC_CheckBox6 );
            myMapIntsToCodes.Add( kEPRC_CheckBox7, kStrEPRC_CheckBox7 );
            myMapIntsToCodes.Add( kEPRC_CheckBox8, kStrEPRC_CheckBox8 );

            myMapIntsToCodes.Add( kEPRC_Navigator, kStrEPRC_Navigator );
            myMapIntsToCodes.Add( kEPRC_ListCtrl1, kStrEPRC_ListCtrl1 );
            myMapIntsToCodes.Add( kEPRC_EditCtrl1, kStrEPRC_EditCtrl1 );
            myMapIntsToCodes.Add( kEPRC_EditCtrl2, kStrEPRC_EditCtrl2 );
            myMapIntsToCodes.Add( kEPRC_EditCtrl3, kStrEPRC_EditCtrl3 );
            myMapIntsToCodes.Add( kEPRC_EditCtrl4, kStrEPRC_EditCtrl4 );
            myMapIntsToCodes.Add( kEPRC_EditCtrl5, kStrEPRC_EditCtrl5 );
            myMapIntsToCodes.Add( kEPRC_EditCtrl6, kStrEPRC_EditCtrl6 );
            myMapIntsToCodes.Add( kEPRC_EditCtrl7, kStrEPRC_EditCtrl7 );
            myMapIntsToCodes.Add( kEPRC_EditCtrl8, kStrEPRC_EditCtrl8 );
            myMapIntsToCodes.Add( kEPRC_EditCtrl9, kStrEPRC_EditCtrl9 );

            // Because the field is volatile, this write cannot become visible before the Add calls
            // above. A caller that reads true without the lock therefore finds both tables filled.
            myInit = true;
            }
        }

        /*--------------------------------------------------------------------------*/
        public static int ConvertResultCode( string resultCode )
        {
            // Lock-free fast path: after the first completed Init, each call skips the lock and
            // goes straight to the lookup.
            if ( !myInit )
            {
                Init();
            }

            int resultCodeInt = kEPRC_Unknown;
            // The key must not be null, since Dictionary.TryGetValue throws ArgumentNullException
            // on a null key. On a miss TryGetValue sets the out value to 0, overwriting the 1001
            // assigned above, so the branch below puts 1001 back. For example "kEPRC_Button3"
            // gives 1009, and "Button3" gives 1001.
            if ( !myMapCodesToInts.TryGetValue( resultCode, out resultCodeInt ) )
            {
                resultCodeInt = kEPRC_Unknown;
            }
            return resultCodeInt;
        }

        /*--------------------------------------------------------------------------*/
        public static string ConvertResultCode( int resultCode )
        {
            if ( !myInit )
            {
                Init();
            }

            string resultCodeStr = kStrEPRC_Unknown;
            // On a miss TryGetValue sets the out value to null, so the branch below restores
            // "kEPRC_Unknown". For example 1009 gives "kEPRC_Button3", while 0 or 1043 give
            // "kEPRC_Unknown".
            if ( !myMapIntsToCodes.TryGetValue( resultCode, out resultCodeStr ) )
            {
                resultCodeStr = kStrEPRC_Unknown;
            }
            return resultCodeStr;
        }

        /*--------------------------------------------------------------------------*/
        public static int UnknownResultCode
        {
            get
            {
                // Returns the constant without calling Init, so reading it never fills the tables.
                return ResultCodes.kEPRC_Unknown;
            }
        }
    }
}
