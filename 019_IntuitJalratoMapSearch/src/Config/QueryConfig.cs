namespace Intuit.Jalrato.Map.Search.Config
{
	/// <summary>Description of QueryConfig</summary>
	public abstract class QueryConfig
	{
		/// <summary>
		/// Check if it is valid
		/// </summary>
		public abstract bool IsValid();
	}
}
