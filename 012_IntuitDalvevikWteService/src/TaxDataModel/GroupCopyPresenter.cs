/*
 * Wraps one tax return project and asks the shared TaxDataModelService instance for the group
 * copies and group templates tied to it, and removes copies through it. Every property builds a
 * fresh request context from the current TaxReturn and queries the service on each read, so
 * results follow whatever TaxReturn is set at that moment and nothing is cached.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class GroupCopyPresenter
    {
        TaxReturnProject myTaxReturn;
        IList<GroupCopy> myExitingCopies;

        public GroupCopyPresenter(TaxReturnProject taxReturn)
        {
            this.TaxReturn = taxReturn;
        }

        #region Properties

        public TaxReturnProject TaxReturn
        {
            get { return this.myTaxReturn; }
            set
            {
                this.myTaxReturn = value;
            }
        }

        public IList<GroupCopy> ExistingCopies
        {
            get
            {
                // The context takes the return as given, with no other settings changed, so each
                // read issues a new enumeration.
                EnumerateGroupCopiesContext context = new EnumerateGroupCopiesContext(this.TaxReturn);
                return TaxDataModelService.Instance.EnumerateGroupCopies(context);
            }
        }

        /// <summary>
        /// This property returns the agency scope from existing copies
        /// </summary>
        public GroupTemplate.AgencyScopeType CopyAgencyScope
        {
            get
            {
                // Enumerate all groupcopies that related to current taxreturn
                EnumerateGroupCopiesContext context = new EnumerateGroupCopiesContext(this.TaxReturn);
                // Unlike ExistingCopies, this query turns Hierarchal off before enumerating.
                context.Hierarchal = false;
                IList<GroupCopy> copies = TaxDataModelService.Instance.EnumerateGroupCopies(context);

                // Loop thru all and compute agency scope
                GroupTemplate.AgencyScopeType scope = 0;
                // Scopes are combined with bitwise OR from zero, so no copies gives 0; copies with
                // scopes 1 and 2 give 3, and repeated scopes add nothing.
                foreach (GroupCopy copy in copies)
                {
                    scope = scope | copy.Template.AgencyScope;
                }

                return scope;
            }
        }

        /// <summary>
        /// This property returns the agency scope from existing templates
        /// </summary>
        public GroupTemplate.AgencyScopeType TemplateAgencyScope
        {
            get
            {
                // Both the return's RuntimeId and its Id go into the template query.
                EnumerateGroupTemplatesContext context = new EnumerateGroupTemplatesContext(this.TaxReturn.RuntimeId);
                context.TaxReturnProjectId = this.TaxReturn.Id;
                IList<GroupTemplate> templates = TaxDataModelService.Instance.EnumerateGroupTemplates(context);

                // Loop thru all and compute agency scope
                GroupTemplate.AgencyScopeType scope = 0;
                foreach (GroupTemplate template in templates)
                {
                    scope = scope | template.AgencyScope;
                }

                return scope;
            }
        }
        #endregion

        #region Remove Actions

        public void RemoveGroupCopy(GroupCopy groupCopy)
        {
            // Only the copy's Address is sent to the service; a null groupCopy throws here before
            // any request is made.
            var address = groupCopy.Address;
            RemoveGroupCopyContext context = new RemoveGroupCopyContext(this.TaxReturn)
            {
                GroupCopyAddress = address
            };
            TaxDataModelService.Instance.RemoveGroupCopy(context);
        }
        #endregion
   }
}
