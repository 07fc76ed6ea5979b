/*
 * Turns interview navigation events into location strings for the community account. Each `visit`
 * overload handles one kind of event: an outline path, an easy-step dialog or an explicit tag. The
 * overloads write to shared fields that later visits overwrite, and return true when a non-empty
 * `tags` string is ready to read. For an outline path, `ConstructTags` also records the raw path
 * text in `UnprocessedTags`.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Community
{
    /// <summary>
    /// Helper class for reporting location see LocationReporter
    /// Visitor interface that examines events of an interview and derives
    /// an canonical id (in the context of the community user account) for
    /// where the user is currently.
    /// </summary>
    public class CommunityLocationVisitor : INavigationLocationVisitor
    {
        const string xmlExtension = ".xml";
        const string separator = "~";
        private string uniqueId;
        private string tags;
        private string unprocessedTags;

        /// <summary>
        /// Canonical account based id
        /// </summary>
        public string UniqueId { get { return uniqueId; } }
        public string Tags { get { return tags; } }
        public string UnprocessedTags { get { return unprocessedTags; } }

        /// <summary>
        /// Implements interview (tree based) location visits
        /// </summary>
        /// <param name="navArgs"></param>
        /// <returns></returns>
        public bool visit(InterviewNavigationEventArgs navArgs)
        {
            // A null path leaves `uniqueId` holding its value from an earlier visit.
            if (navArgs.PathToCurrentItem != null)
            {
                // `ConstructTags` returns null when no item in the path is a non-category, so
                // `uniqueId` can become null here.
                uniqueId = ConstructTags(navArgs.PathToCurrentItem);
            }
            tags = navArgs.Tags;
            
            if (tags != null && tags.Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the hierarchy in enumeration order and writes "Identifier:label/" for each item.
        /// The label is `Description` when `CategoryName` is null, otherwise a non-empty
        /// `CategoryName`. Example: category A ("Income"), then non-category B (null
        /// `CategoryName`, `Description` "Wages"), gives unprocessed "A:Income/B:Wages/" and
        /// returns "[B~A]".
        /// </summary>
        public string ConstructTags(ICollection<OutlineItem> itemHierarchy)
        {
            Stack<string> parentIdStack = new Stack<string>();
            StringBuilder tagBuilder = new StringBuilder();
            string retVal = null;
            bool placeNameBasedTags = false;
            foreach (OutlineItem item in itemHierarchy)
            {
                parentIdStack.Push(item.Identifier);
                tagBuilder.Append(item.Identifier);
                tagBuilder.Append(':');
                if (item.CategoryName == null)
                {
                    if (item.Description != null && item.Description.Length > 0)
                    {
                        tagBuilder.Append(item.Description);
                    }
                }
                else if (item.CategoryName.Length > 0)
                {
                    tagBuilder.Append(item.CategoryName);
                }
                tagBuilder.Append('/');
                if (!item.IsCategory)
                {
                    placeNameBasedTags = true;
                }
            }

            // An empty hierarchy, or one made only of categories, returns null and leaves
            // `unprocessedTags` unchanged.
            if (placeNameBasedTags == true)
            {
                this.unprocessedTags = tagBuilder.ToString();
                StringBuilder builder = new StringBuilder();
                builder.Append('[');
                // Popping reverses the path, so the deepest item comes first in the id.
                while (parentIdStack.Count > 0)
                {
                    // The stack still holds every item only before the first pop, so the separator
                    // goes between ids and never before the first one.
                    if (parentIdStack.Count != itemHierarchy.Count)
                    {
                        builder.Append(CommunityLocationVisitor.separator);
                    }
                    builder.Append(parentIdStack.Pop());
                }
                builder.Append(']');
                retVal = builder.ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Builds "topic~entryPoint~title". Example: `TopicId` "dir\wages.xml", `EntryPointId` "E1"
        /// and `DialogTitle` "Wages.xml" give "wages~E1~Wages". Unlike the outline visit,
        /// `uniqueId` is not touched.
        /// </summary>
        public bool visit(EZStepNavigationEventArgs ezNavArgs)
        {
            StringBuilder builder = new StringBuilder();
            string topicId = ezNavArgs.TopicId;
            string title = ezNavArgs.DialogTitle;

            if (topicId.EndsWith(xmlExtension))
            {
                // This cuts at the first ".xml" in the string, so "a.xml.xml" becomes "a".
                topicId = topicId.Remove(topicId.IndexOf(xmlExtension));
            }

            //Strip off paths if any
            if (topicId.Contains("\\"))
            {
                topicId = topicId.Substring(topicId.LastIndexOf('\\') + 1);
            }
            builder.Append(topicId);
            builder.Append(CommunityLocationVisitor.separator);
            builder.Append(ezNavArgs.EntryPointId);
            builder.Append(CommunityLocationVisitor.separator);
            if (title.EndsWith(xmlExtension))
            {
                title = title.Remove(title.IndexOf(xmlExtension));
            }
            builder.Append(title);
            tags = builder.ToString();
            if (tags != null && tags.Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty or null tag returns false and keeps the previous `tags` value.
        /// </summary>
        public bool visit(ExplicitNavigationEventArgs explicitTagArgs)
        {
            string explicitId = explicitTagArgs.Tag;
            if (explicitId != null && explicitId.Length > 0)
            {
                tags = explicitTagArgs.Tag;
                return true;
            }

            return false;
        }
    }
}
