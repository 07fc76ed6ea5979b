/*
 * Numeric error codes; the only member starts at 27000.
 */
namespace Intuit.Dalvevik.Map.Logging
{
		public enum ErrorCodes
		{
				PrintMissingMappingFile = 27000
		}
}
