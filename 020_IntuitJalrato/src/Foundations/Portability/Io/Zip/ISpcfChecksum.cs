namespace Intuit.Jalrato.Foundations.Portability.Io.Zip
{
	/// <summary>
	/// This is an interface used to represent checksum.
	/// </summary>
	internal interface ISpcfChecksum
	{
		/// <summary>
		/// Returns the current checksum.
		/// </summary>
		/// <returns>The current checksum.</returns>
		long Value
		{
			// Value of the checksum over every byte passed to Update since the last Reset.
			get;
		}

		/// <summary>
		/// Resets the checksum to its initial value.
		/// </summary>
		void Reset();

		/// <summary>
		/// Updates the checksum with the specified array of bytes.
		/// </summary>
		/// <param name="buffer">Buffer to update the checksum with.</param>
		void Update(byte[] buffer);

		/// <summary>
		/// Updates the checksum with the specified array of bytes.
		/// </summary>
		/// <param name="buffer">Buffer to update the checksum with.</param>
		/// <param name="off">Index into the buffer for the first byte.</param>
		/// <param name="len">Number of bytes to read from the buffer.</param>
		void Update(byte[] buffer, int off, int len);

        /// <summary>
        /// Updates the checksum with the specified byte.
        /// </summary>
        /// <param name="bval">Byte to update the checksum with.</param>
		void Update(int bval);
	}
}
