namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// <para>
    /// The base enum with an id property.
    /// </para>
    /// </summary>
    internal abstract class SpcfIdentifierEnum
    {
        /// <summary>
        /// <para>
        /// The id of the enum.
        /// </para>
        /// </summary>
        private int mId;

        /// <summary>
        /// <para>
        /// A protected constructor that takes an id.
        /// </para>
        /// </summary>
        /// <param name="id">The id of the enum.</param>
        protected SpcfIdentifierEnum(int id)
        {
            // The id is set only here and never changes afterwards.
            mId = id;
        }

        /// <summary>
        /// <para>
        /// Private.
        /// </para>
        /// </summary>
        private SpcfIdentifierEnum()
        {
        }

        /// <summary>
        /// <para>
        /// Gets the id of the enum.
        /// </para>
        /// </summary>
        public virtual int Id
        {
            get
            {
                // Subclasses may override Id; without an override it returns the value given to
                // the constructor.
                return mId;
            }
        }

    }
}
