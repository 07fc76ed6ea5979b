namespace Intuit.Jalrato.Foundations.Portability.Net
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Partial wrapper of the .net Url type.
	/// </summary>
	//--------------------------------------------------------------------------
	internal abstract class SpcfUrl
	{

		#region Public API

		#region Public Methods

		/// <summary>
		/// Each platform binding decides the text form; callers should not assume it round-trips
		/// through CreateInstance(spec).
		/// </summary>
		public abstract override string ToString();

		#endregion Public Methods

		#region Accessors

		///<summary> 
		///Gets the Query part of this  
		///</summary> 
		public abstract string Query { get; }

		///<summary> 
		///Gets the absolute path of the  
		///</summary> 
		public abstract string Path { get; }

		///<summary> 
		///Gets the userInfo part of this  
		///</summary> 
		public abstract string UserInfo { get; }

		///<summary> 
		/// Gets the Authority part of this  
		///</summary> 
		public abstract string Authority { get; }

		///<summary> 
		/// Gets the port number of this  
		///</summary> 
		public abstract int Port { get; }

		///<summary> 
		/// Gets the default port for use with this java 
		///</summary> 
		public abstract int DefaultPort { get; }

		///<summary> 
		/// Gets the protocol name of this  
		///</summary> 
		public abstract string Protocol { get; }

		///<summary> 
		/// Gets the host name of this  
		///</summary> 
		public abstract string Host { get; }

		///<summary> 
		///Gets the filename of this URL. 
		///</summary> 
		public abstract string File { get; } 

		///<summary> 
		/// Gets the anchor(also known as the "reference") of this 
		/// URL 
		///</summary> 
		public abstract string Ref { get; }

		#endregion Accessors

		#endregion Public API

		#region Factory

		/// <summary>
		/// Creates the instance.
		/// </summary>
		/// <param name="spec">The spec.</param>
		/// <returns></returns>
		public static SpcfUrl CreateInstance( string spec ) 
		{
			// All construction goes through SpcfFactory.Instance, so the concrete URL type and any
			// parse failure for a malformed spec come from the factory's platform binding, not
			// from this class.
			return SpcfFactory.Instance.CreateUrl( spec );
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// Creates Url object from protocol, host and file strings, using a default port for the
		/// protocol. Same as new URL(protocol, host, -1, file).
		/// </summary>
		/// <param name="protocol">URL protocol name. Must not be null.</param>
		/// <param name="host">URL host name. May be empty. Null is converted to empty.</param>
		/// <param name="file">URL file name. May be empty. Null is converted to empty.</param>
		/// <returns>J2EE URL object.</returns>
		//----------------------------------------------------------------------		
		public static SpcfUrl CreateInstance(
			string protocol,
			string host,
			string file
		)
		{
			// Passes no port, so the binding picks the protocol's default port; the documented
			// null-to-empty handling of host and file happens there, not here.
			return SpcfFactory.Instance.CreateUrl( protocol, host, file );
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// Creates Url object from protocol, host, port and file strings.
		/// </summary>
		/// <remarks>
		/// If the value is -1, the default port of the protocol 
		/// will be used.
		/// </remarks>
		/// <param name="protocol">URL protocol name. Must not be null.</param>
		/// <param name="host">URL host name. May be empty. Null is converted to empty.</param>
		/// <param name="port">URL port number.</param>
		/// <param name="file">URL file name. May be empty. Null is converted to empty.</param>
		/// <returns>J2EE URL object.</returns>
		//----------------------------------------------------------------------		
		public static SpcfUrl CreateInstance(
			string protocol,
			string host,
			int port,
			string file
		)
		{
			// A port of -1 asks for the protocol default; this method passes every value through
			// unchanged and does no range check.
			return SpcfFactory.Instance.CreateUrl( protocol, host, port, file );
		}

		#endregion Factory
	}
}
