using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Derives where the user stands from a navigation event; each kind of event calls its own visit.
    /// </summary>
    public interface INavigationLocationVisitor
    {
        bool visit(InterviewNavigationEventArgs navArgs);

        bool visit(EZStepNavigationEventArgs ezNavArgs);

        bool visit(ExplicitNavigationEventArgs explicitTagArgs);
    }

    /// <summary>
    /// A navigation event (Navigation.NavigationNotification) that hands itself to a location visitor.
    /// </summary>
    public abstract class NavigationEventArgs : EventArgs
    {
        /// <summary>
        /// True when the visitor found a location in this event.
        /// </summary>
        public abstract bool accept(INavigationLocationVisitor visitor);
    }

    /// <summary>A place named by an explicit tag rather than by the interview's path.</summary>
    public class ExplicitNavigationEventArgs : NavigationEventArgs
    {
        public ExplicitNavigationEventArgs(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; private set; }

        public override bool accept(INavigationLocationVisitor visitor)
        {
            return visitor.visit(this);
        }
    }
}
