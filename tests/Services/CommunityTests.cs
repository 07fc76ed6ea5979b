/*
 * Checks that the community page's parameters follow interview navigation. Publishing a navigation
 * notification sets the tags and topic path on the shared UrlParameters singleton and raises
 * ParametersChanged. ToString then renders those parameters as a query string. The finally block
 * detaches the handler and sets SID, because the singleton's state outlives the test.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Community;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Outline;
using Xunit;

namespace Tests.Services
{
    public class CommunityTests
    {
        // The community page's parameters follow the interview: a navigation notification with the page's
        // tags sets the tags and the topic path (leaf first) and tells the listeners; the parameters render
        // as the query the community page is opened with.
        [Fact]
        public void NavigationSetsTheCommunityParameters()
        {
            UrlParameters.Initialize();
            int changes = 0;
            EventHandler<EventArgs> changed = (s, e) => changes++;
            UrlParameters.Instance.ParametersChanged += changed;
            try
            {
                var path = new List<OutlineItem>
                {
                    new OutlineItem { Identifier = "income", CategoryName = "Income", IsCategory = true },
                    new OutlineItem { Identifier = "w2", CategoryName = null, Description = "Wages" }
                };
                // The random suffix makes these tags differ from any value the shared singleton
                // already holds, so the first publish counts as a change.
                string tags = "w2-" + Guid.NewGuid().ToString("N");
                ServiceMediator.EventMediator.Publish(Navigation.NavigationNotification, this, new InterviewNavigationEventArgs(path, "Wages", tags));
                ServiceMediator.EventMediator.Publish(Navigation.NavigationNotification, this, new InterviewNavigationEventArgs(path, "Wages", tags));

                // The same notification was published twice, but only the first one changed the
                // parameters, so the count is 1.
                Assert.Equal(1, changes);
                Assert.Equal(tags, UrlParameters.Instance.Tags);
                // The leaf item comes first: w2, then income, joined by ~ inside brackets.
                Assert.Equal("[w2~income]", UrlParameters.Instance.CurrentTopicPath);
                Assert.Equal("income:Income/w2:Wages/", UrlParameters.Instance.UnprocessedTags);

                UrlParameters.Instance.FormsetId = "fed";
                Assert.Equal("tags=" + tags + "&sid=fed&w=1280&h=1024", UrlParameters.Instance.ToString());
            }
            finally
            {
                UrlParameters.Instance.ParametersChanged -= changed;
                // The singleton is left with this SID once the test ends.
                UrlParameters.Instance.SID = "DialogWelcome";
            }
        }
    }
}
