namespace Intuit.Dalvevik.Map.Interop
{
	// This class contains commonly used COM HResult values.
	public sealed class HResults
	{
		public HResults() {}

		// HResult value for no error.
		public const int NOERROR = 0x00000000;

		// Common HResult values.
		public const int S_OK = 0x00000000;
		public const int S_FALSE = 0x00000001;
		/// <summary>
		/// The literal exceeds int.MaxValue, so unchecked is needed. The cast keeps the bit pattern
		/// and yields the negative value COM failure codes have.
		/// </summary>
		public const int E_NOTIMPL = unchecked((int)0x80004001);
		public const int E_NOINTERFACE = unchecked((int)0x80004002);
	}


    /// <summary>
    /// Two 32-bit ints in X, Y order. Structs default to sequential layout, which matches the Win32
    /// POINT.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
	}
}
