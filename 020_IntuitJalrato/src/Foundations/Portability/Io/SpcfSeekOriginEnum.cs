namespace Intuit.Jalrato.Foundations.Portability.Io
{
	/// <summary>
	/// This enumeration can be used to represent the different locations to seek from.
	/// </summary>
	internal enum SpcfSeekOriginEnum
	{
        /// <summary>
        /// Seek from beginning of file
        /// </summary>
		FromBeginning,

        /// <summary>
        /// Seek from current position
        /// </summary>
        FromCurrentPosition,

        /// <summary>
        /// Seek from end of file
        /// </summary>
        FromEnd
	}
}
