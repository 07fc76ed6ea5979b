/*
 * Process-wide settings for the install API: a message server string and the publishing phases to
 * accept, with only the live phase on by default.
 */
using System.Collections.Generic;
using Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public static class EsdConfiguration
    {
        #region Static

        /// <summary>
        /// A static constructor runs before any member is first used, so Live reads true unless
        /// turned off. The other flags start false.
        /// </summary>
        static EsdConfiguration()
        {
            LivePhaseSupported = true;  // default setting
        }

        #endregion

        #region Static Public Properties

        public static string MessageServer { get; set; }

        public static bool AuthorPhaseSupported { get; set; }

        public static bool TestPhaseSupported { get; set; }

        public static bool VerifiedPhaseSupported { get; set; }

        public static bool LivePhaseSupported { get; set; }

        #endregion

        #region Static Internal Methods
        /// <summary>
        /// Builds a new list on each call in the fixed order Author, Test, Verified, Live. With
        /// Test and Live on it returns [Test, Live], and with every flag off it returns an empty
        /// list.
        /// </summary>
        internal static IEnumerable< PublishingPhase > GetSupportedPublishingPhases()
        {
            var publishingPhases = new List<PublishingPhase>();
            if( AuthorPhaseSupported )
            {
                publishingPhases.Add( PublishingPhase.Author );
            }

            if( TestPhaseSupported )
            {
                publishingPhases.Add( PublishingPhase.Test );
            }

            if( VerifiedPhaseSupported )
            {
                publishingPhases.Add( PublishingPhase.Verified );
            }
            
            if( LivePhaseSupported )
            {
                publishingPhases.Add( PublishingPhase.Live );
            }

            return publishingPhases;
        }

        #endregion
    }
}
