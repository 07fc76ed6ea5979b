/*
 * Maps a scheme name to a fixed palette of hex RGB color strings. Any name other than the three
 * exact matches falls back to the 18-entry Rainbow palette. The shared static array itself is
 * returned, so a caller that changes an entry changes it for every later caller.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    public static class ChartColorSchemes
    {
        private static String[] Rainbow = new string[] {"#07a634", "#ad2934", "#285f9f", "#a6662f", "#4b289f", "#81a130", "#07a38f", "#9b219f", "#7e7e7e", 
            "#83d299", "#d69499", "#93afcf", "#d2b297", "#a593cf", "#c0d097", "#83d1c7", "#cd90cf", "#bebebe"};

        private static String[] Greens = new string[] { "#07a634", "#39b85d", "#6aca85", "#9cdbae", "#cdedd6", "#e7f6eb" };

        private static String[] Reds = new string[] { "#ad2934", "#bd545d", "#ce7f85", "#dea9ae", "#efd4d6", "#f7eaeb" };

        private static String[] Blues = new string[] { "#285f9f", "#537fb2", "#7e9fc5", "#a9bfd9", "#d4dfec", "#eaeff6" };

        public static string[] GetColorScheme(string scheme)
        {
            // Matching is exact and case-sensitive, so "greens" gets Rainbow. A null scheme throws
            // here, because Equals is called on it.
            if (scheme.Equals("Greens"))
            {
                return Greens;
            }
            else if (scheme.Equals("Reds"))
            {
                return Reds;
            }
            else if (scheme.Equals("Blues"))
            {
                return Blues;
            }
            else
            {
                return Rainbow;
            }
        }
    }
}
