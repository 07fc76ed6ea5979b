using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// AgencyScopeGroupTemplatesFilter class used to filter the templates based on the agency scope.
    /// Agency scope makes sure the right template is selected for the particular command based on
    /// the scope of impact. For example, AddIndividual command will contain Individual agency scope
    /// and only the templates with Individual scope will be selected.
    /// </summary>
    public class AgencyScopeGroupTemplateFilter : IGroupTemplateFilter
    {
        /// <summary>
        /// field to keep agency scope
        /// </summary>
        private GroupTemplate.AgencyScopeType myAgencyScope;

        /// <summary>
        /// Creates the IGroupTemplateFilter with the given agencyScope.
        /// </summary>
        /// <param name="agencyScope">Agency scope is used to filter out the templates and return only those
        /// templates which matches to the given agency scope</param>
        public AgencyScopeGroupTemplateFilter(GroupTemplate.AgencyScopeType agencyScope)
        {
            // The scope is fixed at creation but can be changed later through the property.
            AgencyScope = agencyScope;
        }

        /// <summary>
        /// Filters the template.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <returns>True or false based on the filter predicate output.</returns>
        public bool FilterTemplate(GroupTemplate template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            // True when a scope is set and the template has scope bits outside it. Example: filter
            // Self with template Self|Member gives true, and template Self gives false.
            if ((AgencyScope != GroupTemplate.AgencyScopeType.None) &&
                ((AgencyScope & template.AgencyScope) != template.AgencyScope))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets the agency scope.
        /// </summary>
        /// <value>The agency scope.</value>
        public GroupTemplate.AgencyScopeType AgencyScope
        {
            get
            {
                return myAgencyScope;
            }

            set
            {
                myAgencyScope = value;
            }
        }
    }

    /// <summary>
    /// Wraps a template for display in lists. ToString picks the first non-empty of Title, LongName
    /// and ShortName.
    /// </summary>
    public class GroupTemplateItem
    {
        private GroupTemplate myTemplate;

        public GroupTemplateItem(GroupTemplate template)
        {
            Template = template;
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(myTemplate.Title))
            {
                return myTemplate.Title;
            }

            if (!string.IsNullOrEmpty(myTemplate.LongName))
            {
                return myTemplate.LongName;
            }

            if (!string.IsNullOrEmpty(myTemplate.ShortName))
            {
                return myTemplate.ShortName;
            }

            // Final fallback in the form "RuntimeId:Id". A null template throws before this point.
            return myTemplate.RuntimeId + ":" + myTemplate.Id;
        }

        public GroupTemplate Template 
        {
            get
            {
                return (myTemplate);
            }
            set
            {
                myTemplate = value;
            }

        }
    }
}
