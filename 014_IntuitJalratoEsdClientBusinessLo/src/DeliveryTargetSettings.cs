using System;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Util;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	/// <summary>
	/// Delivery target settings
	/// </summary>
	[Serializable]
	public class DeliveryTargetSettings
	{
		private String mChannelName;

		/// <summary>
		/// Default constructor
		/// </summary>
		public DeliveryTargetSettings() 
		{
			InitializeDefaults();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="channelName">The channel name representing a store front manifest</param>
		public DeliveryTargetSettings(String channelName)
		{
			ParamValidator.CheckIsNotNullOrEmptyString(channelName, "channelName");
			ChannelName = channelName;
			InitializeDefaults();
		}

		/// <summary>
		/// By default only the live phase is checked; other phases must be enabled explicitly.
		/// </summary>
		private void InitializeDefaults()
		{
			AuthorPhaseSupported = false;
			TestPhaseSupported = false;
			VerifiedPhaseSupported = false;
			LivePhaseSupported = true;
		}

		/// <summary>
		/// Gets the channel name
		/// </summary>
		public String ChannelName
		{
			get 
            {
                return mChannelName; 
            }
            set
            {
                ParamValidator.CheckIsNotNullOrEmptyString(value, "value");
                mChannelName = value;
            }
		}


		/// <summary>
		/// Gets or sets a value indicating whether the author phase is supported
		/// </summary>
		public Boolean AuthorPhaseSupported
		{
			// The server helper does not read this flag; it never checks the author phase.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the test phase is supported
		/// </summary>
		public Boolean TestPhaseSupported
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the verified phase is supported
		/// </summary>
		public Boolean VerifiedPhaseSupported
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the live phase is supported
		/// </summary>
		public Boolean LivePhaseSupported
		{
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the APPLICATION id for logging purpose only
        /// </summary>
        public String ApplicationId
        {
            get;
            set;
        }
	}

}
