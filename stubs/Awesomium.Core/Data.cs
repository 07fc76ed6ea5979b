// Stand-in for Awesomium.Core.Data's data sources that serve assets to a session.
namespace Awesomium.Core.Data
{
    public enum ResourceType { Packed, Embedded }

    public abstract class DataSource
    {
    }

    public class ResourceDataSource : DataSource
    {
        public ResourceDataSource(ResourceType type)
        {
            Type = type;
        }

        public ResourceType Type { get; private set; }
    }
}
