using System;
using System.Reflection;
using System.Text;

using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace Intuit.Dalvevik.Wte.Service.Community
{
	/// <summary>
	/// Singleton holding the help community query parameters; ToString renders them as key=value
	/// pairs joined by '&amp;'.
	/// </summary>
	public class UrlParameters
	{
        # region  " members " 
 
		private static UrlParameters myInstance = null;

		const string defaultSid = "DialogWelcome";

		CommunityLocationVisitor tagVisitor = new CommunityLocationVisitor();

		private string sid = defaultSid;

		/// <summary>
		/// Note: Hardcoded height and width parameters since many Community
		/// sites use pixel based styles and would require regression testing
		/// in order to convert.
		/// </summary>
		const string BigScreenHeight = "1024";
		const string BigScreenWidth = "1280";

        private string width = BigScreenWidth;
		private string height = BigScreenHeight;

        private event EventHandler<EventArgs> fn;
		
		const char parameterSeparator = '&';

		const char nameValueSeparator = '=';
		
		private string tags;

        /// <summary>
		/// Identifies the product as a combination of the base product, edition, and
		/// release year.  Examples: 1091, 1151, 1181
		/// </summary>
        private string productID;

		private string formsetID;

		/// <summary>
		/// Returns the current topic/path to the community dialog
		/// </summary>
		private string currentTopicPath;

		private string unprocessedTags;

	    # endregion

        # region   " properties " 
   
		public static UrlParameters Instance
		{
			get
			{
                // Created lazily; the constructor subscribes to navigation notifications, so tags
                // are tracked only once an instance exists.
                if (myInstance == null) 
				{
					myInstance = new UrlParameters();
				}
				return myInstance;
			}
		}

		/// <summary>
		/// Creates the instance early so page changes are tracked before any caller reads Instance.
		/// </summary>
		public static void Initialize()
		{
			if (myInstance == null)
			{
				myInstance = new UrlParameters();
			}
		}


		[ParameterType("tags")]
		public string Tags
		{
			get
			{
				return tags;
			}
			set
			{
				tags = value;
			}
		}


		/// <summary>
		/// Note: SID and FormsetID are mutually exclusive, Assigning
		/// SID will force FormsetID to null
		/// </summary>
		[ParameterType("sid")]
		public string SID
		{
			get
			{
				return sid;
			}
			set
			{
				// Assigning null leaves formsetID unchanged.
				sid = value;
				if (sid != null)
				{
					formsetID = null;
				}
			}
		}

        /// <summary>
        /// Returns "1" followed by the numeric value of the EditionNames member named productName;
        /// a member with value 5 gives "15". Unmatched names, including null, come back unchanged.
        /// </summary>
        internal string TranslateProductVariant(string productName)
        {
            string releaseVariant = productName;
            foreach (VariantConst.EditionNames name in Enum.GetValues(typeof(VariantConst.EditionNames)))
            {
                string valToTest = name.ToString();
                if(valToTest.Equals(productName))
                {
                    int targetedsalesEditionIndex = (int)name;
                    releaseVariant = "1" + targetedsalesEditionIndex;
                    break;
                }
            }
            return releaseVariant;
        }

        /// <summary>
        /// Identifies the product as a combination of the base product, edition, and
        /// release year.  Examples: 1091, 1151, 1181
        ///
        /// These are identified in the VariantConst class as EditionNames.
        /// </summary>
        [ParameterType("prodID")]
        public string ProductID
        {
            get
            {
                return productID;
            }
            set
            {
                productID = TranslateProductVariant(value);
            }
        }

        public VariantConst.EditionNames ProductVariantID
        {
            set
            {
                // Same "1" + value form as TranslateProductVariant, without the name lookup.
                productID = "1" + (int)value;
            }
        }

		/// <summary>
		/// Note: SID and FormsetID are mutually exclusive, Assigning 
		/// FormsetID will force SID to null
		/// </summary>
		[ParameterType("sid")]
		public string FormsetId
		{
			get
			{
				return formsetID;
			}
			set
			{
				// Assigning null leaves sid unchanged.
				formsetID = value;
				if (formsetID != null)
				{
					sid = null;
				}
			}
		}


		[ParameterType("w")]
		public string Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}


		[ParameterType("h")]
		public string Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		public string CurrentTopicPath
		{
			get
			{
				return currentTopicPath;
			}
			set
			{
				currentTopicPath = value;
			}
		}

		public string UnprocessedTags
		{
			get
			{
				return unprocessedTags;
			}
			set
			{
				unprocessedTags = value;
			}
		}


	    # endregion

       # region   " constructor/Deconstructor "
		private UrlParameters()
		{
            EventMediator.Subscribe(Intuit.Dalvevik.Wte.Service.Interview.Navigation.NavigationNotification, new EventHandler(myOutline_ChangedCurrentItem));
		}

        ~UrlParameters()
        {
            EventMediator.Unsubscribe(Intuit.Dalvevik.Wte.Service.Interview.Navigation.NavigationNotification, new EventHandler(myOutline_ChangedCurrentItem));
        }
	    # endregion

        # region   " event handlers "
		/// <summary>
		/// Responds to notifications that the interview has changed current page.
		/// </summary>
		internal void myOutline_ChangedCurrentItem(object sender, EventArgs e)
		{
			// Expects NavigationEventArgs. tagVisitor is reused, so its values come from this
			// accept call.
			NavigationEventArgs nea = e as NavigationEventArgs;
			if (nea.accept(tagVisitor))
			{
				string currentTags = tagVisitor.Tags;
				// Empty tags or a repeat of the current tags change nothing. Topic path and
				// unprocessed tags are updated only together with the tags.
				if (currentTags != null && currentTags.Length > 0 && !currentTags.Equals(this.Tags))
				{
					this.Tags = tagVisitor.Tags;
					this.CurrentTopicPath = tagVisitor.UniqueId;
					this.UnprocessedTags = tagVisitor.UnprocessedTags;
					NotifyParameterChange();
				}
			}
		}

		/// <summary>
		/// Responds to actions like Save and Resume that the interview has 
		/// navigated to a new location, like a resumed location or careening
		/// from the PIF to the InterviewHome page.
		/// </summary>
		internal void Navigate(object sender, EventArgs e)
		{
			myOutline_ChangedCurrentItem(sender, e);
		}

        internal void NotifyParameterChange()
		{
			// Does nothing when no listener is attached.
			if (fn != null)
			{
				fn(this, new EventArgs()); 
			}
        }


        # endregion



        # region   " public members "
        public event EventHandler<EventArgs> ParametersChanged
		{
			add { fn += value; }
			remove { fn -= value; }
		}


		/// <summary>
		/// Only string properties marked with ParameterType and not null are emitted. SID and
		/// FormsetId share the key "sid", and setting one to non-null clears the other, so normally
		/// one appears.
		/// </summary>
		public override string ToString()
		{
			string returnValue = null;
			StringBuilder ret = new StringBuilder();
			Type t = this.GetType();
			foreach (PropertyInfo propertyInfo in t.GetProperties())
			{
				foreach (Attribute attribute in propertyInfo.GetCustomAttributes(typeof(ParameterTypeAttribute), false))
				{
					object propertyValue = propertyInfo.GetValue(this, null);
					if (propertyValue != null)
					{
						string propertyValueString = propertyValue as String;

						if (propertyValueString != null)
						{
                            string propertyNameString = ((ParameterTypeAttribute)attribute).Key;
							ret.Append(propertyNameString);
							ret.Append(nameValueSeparator);
							ret.Append(Uri.EscapeDataString(propertyValueString));
							ret.Append(parameterSeparator);
						}
					}
				}
			}
			returnValue = ret.ToString();
            if (returnValue != null && returnValue.Length > 0)
            {
                // Strips the trailing '&'. With no values the result is an empty string.
                returnValue = returnValue.TrimEnd(parameterSeparator);
            }
			return returnValue;
		}
	    # endregion 

	}
}
