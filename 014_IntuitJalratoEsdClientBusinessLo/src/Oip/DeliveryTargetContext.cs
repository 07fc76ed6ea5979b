/*
 * Builds a client context that tells the messaging channel which delivery stages to include, based
 * on the phase flags in DeliveryTargetSettings. FromDeliveryTargetSettings collects the stage
 * numbers of the supported phases and stores them as one comma-separated string entry, which is
 * set only when at least one phase is supported.
 */
using System;
using System.Collections.Generic;


using Intuit.Jalrato.Esd.Client.Common.Exceptions;

using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable;

using Intuit.Jalrato.Oip.Messaging.Client.Externalapi;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Impl;
using System.Text;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
    class DeliveryTargetContext : SimpleClientContext, IChannelRequestContext
    {
        private const int AUTHOR_STAGE = 3;
        private const int TEST_STAGE = 2;
        private const int VERIFIED_STAGE = 1;
        private const int LIVE_STAGE = 0;

        /// <summary>
        /// The key and type name under which the stage list is stored through Set.
        /// </summary>
        private const String INCLUDED_STAGES_KEY = "IncludeStage";
        private const String INCLUDED_STAGES_TYPE = "string";

        internal DeliveryTargetContext()
        {
        }

        /// <summary>
        /// Write-only. It joins the values with commas, so {0, 2, 3} becomes "0,2,3". It reads
        /// value[0] without a check, so an empty array throws, which is why
        /// FromDeliveryTargetSettings checks the length first.
        /// </summary>
        internal int[] IncludedStages
        {
            set
            {
                var builder = new StringBuilder();
                builder.Append(value[0]);
                for (var i = 1; i < value.Length; ++i)
                {
                    builder.Append("," + value[i]);
                }
                Set(INCLUDED_STAGES_KEY, builder.ToString(), INCLUDED_STAGES_TYPE);
            }
        }
        
        internal static DeliveryTargetContext FromDeliveryTargetSettings(
            DeliveryTargetSettings settings)
        {
            var context = new DeliveryTargetContext();
            var stages = GetIncludedStages(settings);
            // If no phase is supported, no IncludeStage entry is written at all.
            if (stages.Length > 0)
            {
                context.IncludedStages = stages;
            }

            return context;
        }

        private static int[] GetIncludedStages(
            DeliveryTargetSettings settings)
        {
            // The order of the checks below fixes the order of the list, so supported stages
            // always appear in ascending order, from 0 up to 3.
            var usedStages = new List<int>();
            
            if (settings.LivePhaseSupported)
            {
                usedStages.Add(LIVE_STAGE);
            }

            if (settings.VerifiedPhaseSupported)
            {
                usedStages.Add(VERIFIED_STAGE);
            }

            if (settings.TestPhaseSupported)
            {
                usedStages.Add(TEST_STAGE);
            }
            
            if (settings.AuthorPhaseSupported)
            {
                usedStages.Add(AUTHOR_STAGE);
            }

            // Returns an empty array when none of the four phase flags is set.
            return usedStages.ToArray();
        }
    }
}
