/*
 * Empty class in the Config namespace with only a default constructor.
 */
namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config
{
	class NamespaceDoc
	{
		public NamespaceDoc()
		{
		}
	}
}
