/*
 * Contract for the content aggregation service, organised around user sessions. Every member
 * except Enumerate takes a ContextKey naming a session, which is created, given data sources,
 * driven by flows, values and actions, saved to or loaded from a stream, and closed.
 * Creating/Created and Closing/Closed event pairs are declared for the session lifetime.
 * ValueChanged, ViewContextChanged and StringAction report other changes to listeners.
 */
namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;
    using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

    public interface IContentAggregationService
    {
        void AddDataSource(ContextKey sessionKey, object dataSource);

        void CloseUserSession(ContextKey sessionKey);

        void CreateUserSession(ContextKey sessionKey);

        IList<ContextKey> Enumerate();

        /// <summary>
        /// The returned view depends on a category context and an action context as well as on the
        /// session.
        /// </summary>
        CavViewInfo GetCurrentView(ContextKey sessionKey, ViewCategoryContext categoryContext, ActionContext actionContext);

        void HandleAction(ContextKey sessionKey, ActionContext actionContext);

        /// <summary>
        /// LoadSession reads from the stream it is given, and SaveSession writes to the stream it
        /// is given; both streams are supplied by the caller.
        /// </summary>
        void LoadSession(ContextKey sessionKey, Stream iStream);

        void RemoveDataSource(ContextKey sessionKey, object dataSource);

        void SaveSession(ContextKey sessionKey, Stream oStream);

        void SetValue(ContextKey sessionKey, ValueContext valueContext, String newValue);

        void StartFlow(ContextKey sessionKey, FlowContext flowContext);

        event EventHandler<ValueChangedEventArgs> ValueChanged;

        event EventHandler<SessionEventArgs> CreatingUserSession;

        event EventHandler<SessionEventArgs> CreatedUserSession;

        event EventHandler<SessionEventArgs> ClosingUserSession;

        event EventHandler<SessionEventArgs> ClosedUserSession;

        event EventHandler<ViewContextEventArgs> ViewContextChanged;

        event EventHandler<StringActionEventArgs> StringAction;
    }
}
