namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    /// <summary>
    /// Mutable name and value pair. Neither the constructor nor the setters check for null or
    /// empty, so callers get back exactly what they stored.
    /// </summary>
    public sealed class BindingField
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="name">The name of the binding field</param>
        /// <param name="value">The value of the binding field</param>
        public BindingField(string name, string value)
        {
            mName = name;
            mValue = value;
        }

        private string mName;
        private string mValue;

        /// <summary>
        /// The first binding fields name
        /// </summary>
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        /// <summary>
        /// The first binding field values
        /// </summary>
        public string Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }



    }
}
