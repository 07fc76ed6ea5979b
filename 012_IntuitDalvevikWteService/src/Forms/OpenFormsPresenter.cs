/*
 * Gives a forms-navigation view two lazily built, cached lists fetched through the service
 * mediator: form templates for the active runtime and tax return project, filtered by state
 * entitlement, and form copies with hidden or unused copies removed. The constructor subscribes to
 * the tax data model's CalcsComplete event. Each completion clears the copy cache and raises
 * PropertyChanged for "PorCopies", so a bound view re-reads and rebuilds that list. The template
 * list is never cleared once built. The CreateShowForm overloads turn a chosen copy or template
 * into a ShowForm event, and Dispose must be called to detach the CalcsComplete handler.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System.ComponentModel;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public class OpenFormsPresenter : INotifyPropertyChanged, IDisposable
    {
        #region Constructors...

        public OpenFormsPresenter()
        {
            // If the mediator returns null or an object that is not an ITaxDataModelService,
            // nothing is subscribed and the copy list is never refreshed automatically.
            ITaxDataModelService taxService = ServiceMediator.CommandMediator.Publish(
                    "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new EventArgs()) as ITaxDataModelService;

            if (taxService != null)
            {
                // Despite its name, the handler is wired to CalcsComplete, so every finished
                // calculation pass drops the cached copy list.
                taxService.CalcsComplete += new EventHandler<EventArgs>(taxService_GroupCopiesChanged);
            }
        }

        /// <summary>
        /// When the calculations complete then the forms navigation control
        /// should be refreshed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void taxService_GroupCopiesChanged(object sender, EventArgs e)
        {
            ForceRefresh();
        }
        #endregion

        #region Properties...

        /// <summary>
        /// Null means "not built yet". Once set, even to an empty list because the service was
        /// unavailable, it is never rebuilt.
        /// </summary>
        private List<ContainerTemplateList> myItems;
        public IList<ContainerTemplateList> Items
        {
            get
            {
                if (myItems == null)
                {
                    myItems = new List<ContainerTemplateList>();

                    ITaxDataModelService taxService = ServiceMediator.CommandMediator.Publish(
                        "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new EventArgs()) as ITaxDataModelService;

                    if (taxService != null)
                    {
                        EnumerateContainerTemplatesContext ectCtx = new EnumerateContainerTemplatesContext(taxService.ActiveRuntime.Id);
                        ectCtx.TaxReturnProjectId = taxService.ActiveTaxReturnProject.Id;
                        ectCtx.SortForHierarchicalDisplay = true;
                        IList<ContainerTemplateList> forms = taxService.EnumerateContainerTemplates(ectCtx);
                        myItems.Clear();
                        Entitlement.IEntitlementService svcEntitlement = 
                              ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService", this, new EventArgs())
                              as Entitlement.IEntitlementService;
                        foreach (ContainerTemplateList ctl in forms)
                        {
                            // Only templates whose parent is scoped UseWhenStateIsEntitled are
                            // checked against entitlement, and all others are kept. If the
                            // entitlement service is unavailable, every template is kept,
                            // including state-scoped ones.
                            if (svcEntitlement != null && 
                                ctl.Parent.AgencyScope == GroupTemplate.AgencyScopeType.UseWhenStateIsEntitled)
                            {
                                bool entitled = svcEntitlement.IsStateEntitled(ctl.Parent.Id);
                                if (entitled)
                                {
                                    myItems.Add(ctl);
                                }
                            }
                            else
                            {
                                myItems.Add(ctl);
                            }
                        }
                    }
                }
                // Returns a read-only wrapper over the cached list, so callers cannot add or
                // remove entries.
                return myItems.AsReadOnly();
            }
        }

        /// <summary>
        /// Null means the list must be rebuilt on the next read of PorCopies, and ForceRefresh sets
        /// it back to null.
        /// </summary>
        private List<ContainerCopyList> myPorCopies;
        public IList<ContainerCopyList> PorCopies
        {
            get
            {
                if (myPorCopies == null)
                {
                    myPorCopies = new List<ContainerCopyList>();

                    ITaxDataModelService taxService = ServiceMediator.CommandMediator.Publish(
                        "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new EventArgs()) as ITaxDataModelService;

                    if (taxService == null)
                    {
                        // With no tax service, an empty list is cached and returned until the next
                        // ForceRefresh.
                        return myPorCopies.AsReadOnly();
                    }

                    EnumerateContainerCopiesContext ectCtx = new EnumerateContainerCopiesContext(taxService.ActiveTaxReturnProject);
                    ectCtx.SortForHierarchicalDisplay = true;
                    IList<ContainerCopyList> porCopies = taxService.EnumerateContainerCopies(ectCtx);
                    myPorCopies.Clear();
                    foreach (ContainerCopyList ccl in porCopies)
                    {
						// Walks backwards so that RemoveAt does not shift entries that have not
						// been visited yet. A copy is kept only if it is not hidden and is either
						// part of the return or used. For example, [A hidden, B used, C neither
						// part of return nor used] leaves [B]. The service's returned lists are
						// modified in place.
						for (int i = ccl.Containers.Count - 1; i >= 0; i--)
						{
							if (ccl.Containers[i].Hidden)
							{
								ccl.Containers.RemoveAt(i);
							}
							else if (!ccl.Containers[i].PartOfReturn && !ccl.Containers[i].Used)
							{
								ccl.Containers.RemoveAt(i);
							}
						}
                    }
                    myPorCopies.AddRange(porCopies);
                }
                return myPorCopies.AsReadOnly();
            }
        }
        #endregion

        #region Public Methods...

        /// <summary>
        /// Compares positionally: the result is false if either argument is null or the group
        /// counts differ. Otherwise each group's copies are compared pair by pair on eight fields.
        /// The same copies in a different order count as different, and two empty lists count as
        /// equal.
        /// </summary>
        public bool ComparePorCopies(IList<ContainerCopyList> porCopies1, IList<ContainerCopyList> porCopies2)
        {
            // Assume that they are not the same
            bool ret = false;

            // Make sure everything is there
            if ((porCopies1 != null) && (porCopies2 != null))
            {
                if (porCopies1.Count == porCopies2.Count)
                {
                    // Assume that they are the same
                    ret = true;

                    // Compare the individual group copies, interation over all of the 
                    // group copies in the first list.
                    int index = 0;
                    foreach (ContainerCopyList copyList1 in porCopies1)
                    {
                        // get the same copy group from the other list
                        ContainerCopyList copyList2 = porCopies2[index++];

                        // first things first - make sure the copyLists are the same length
                        if (copyList1.Containers.Count == copyList2.Containers.Count)
                        {
                            // Iterate over each copy in the container copy list examining the 
                            // values passed-on from the business rule.
                            int index2 = 0;
                            foreach (ContainerCopy copy1 in copyList1.Containers)
                            {
                                ContainerCopy copy2 = copyList2.Containers[index2++];
                                // Now compare the values - any inequality results in an early breakout
                                if (!((copy1.Address == copy2.Address) &&
                                    (copy1.Done == copy2.Done) &&
                                    (copy1.Hidden == copy2.Hidden) &&
                                    (copy1.LongName == copy2.LongName) &&
                                    (copy1.PartOfReturn == copy2.PartOfReturn) &&
                                    (copy1.RuntimeId == copy2.RuntimeId) &&
                                    (copy1.ShortName == copy2.ShortName) &&
                                    (copy1.Used == copy2.Used)))
                                {
                                    ret = false;
                                    // Only leaves the inner loop; the check after it carries the
                                    // mismatch out of the outer loop.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Mismatch in the copy lists length - early breakout
                            ret = false;
                            break;
                        }

                        // If we had an early breakout from the inner loop - then we
                        // still need to breakout the outer lop & quit
                        if (!ret)
                        {
                            // Stops at the first mismatching group so ret stays false.
                            break;
                        }
                    }
                }
                else
                {
                    // Mismatch in the copy lists - early breakout
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// The view is addressed by the copy's address rather than its template. A null ShortName
        /// would throw at Trim before the event is raised.
        /// </summary>
        public void CreateShowForm(ContainerCopy toShow)
        {
            FormsDisplayEventArgs args = new FormsDisplayEventArgs();
            args.FormCopyAddress = toShow.Address;

            // Use copy's name, not template name
            args.DisplayName = toShow.ShortName.Trim();

            ShowForm(this, args);
        }

        /// <summary>
        /// For a template, its Id is passed as FormTemplateAddress and no copy address is set.
        /// </summary>
        public void CreateShowForm(ContainerTemplate toShow)
        {
            FormsDisplayEventArgs args = new FormsDisplayEventArgs();
            args.FormTemplateAddress = toShow.Id;
            args.DisplayName = toShow.ShortName.Trim();

            ShowForm(this, args);
        }

        /// <summary>
        /// Only the copy cache is dropped; Items keeps its first result. Listeners are expected to
        /// re-read PorCopies, which re-queries the service.
        /// </summary>
        public void ForceRefresh()
        {
            myPorCopies = null;
            PropertyChanged(this, new PropertyChangedEventArgs("PorCopies"));
        }
        #endregion

        #region Events...

        /// <summary>
        /// Both events start with empty handlers, so raising them with no subscribers does not
        /// throw.
        /// </summary>
        public event EventHandler<FormsDisplayEventArgs> ShowForm = (a, b) => { };
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Fetches the service again rather than keeping a reference. Removal still matches because
        /// delegate equality compares the method and target, not the delegate instance.
        /// </summary>
        public void Dispose()
        {
            ITaxDataModelService taxService = ServiceMediator.CommandMediator.Publish(
                   "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new EventArgs()) as ITaxDataModelService;

            if (taxService != null)
            {
                taxService.CalcsComplete -= new EventHandler<EventArgs>(taxService_GroupCopiesChanged);
            }
        }
        #endregion
    }
}
