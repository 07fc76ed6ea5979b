namespace Intuit.Jalrato.Map.Core.Net
{
	/// <summary>
	/// Creates the HTTP clients that transfers run through; a caller may hand in its own.
	/// </summary>
	public interface IHttpClientFactory
	{
		HttpClientBase CreateHttpClient(string userAgent);
	}
}
