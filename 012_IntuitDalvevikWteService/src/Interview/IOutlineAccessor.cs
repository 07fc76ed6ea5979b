using Intuit.Dalvevik.Wte.Service.Outline;
namespace Intuit.Dalvevik.Wte.Service.Interview {
    /// <summary>
    /// Provides a way to retrieve an Outline, for use by multiple presenters
    /// </summary>
    public interface IOutlineAccessor {
        /// <summary>
        /// Gets tax outline
        /// </summary>
        /// <value>Tax outline</value>
        IOutline Outline { get; }
    }
}
