/*
 * Builds a tree of TopicTreeItem nodes from an outline's flat list of items, where each item
 * carries a depth. It also exposes commands to expand, collapse and show help. The constructor
 * takes the given IOutline or resolves one from Ioc, then FillTopicList builds TopicTree and picks
 * SelectedItem from the outline's current visible item. The expand and collapse commands change
 * IsExpanded flags in place and then raise one TopicTree property change. GotoSelectedItem
 * publishes a metrics event, moves the outline to the selected item and publishes a
 * switch-to-interview event.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.Help;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Outline.Outline.ViewModel
{
    public class TopicListViewModel : ViewModelBase, IDisposable
    {
        private IOutline myOutline;
        private TopicTreeItem mySelectedItem;
        private RelayCommand myExpandAllCommand;
        private RelayCommand myCollapseAllCommand;
        private RelayCommand myCollapseSection;
        private RelayCommand myDisplayHelp;

        /// <summary>
        /// A null outline falls back to the IOutline registered in Ioc. The tree is built straight
        /// away, so the outline must already hold its topic list and a non-null current visible
        /// item.
        /// </summary>
        public TopicListViewModel(IOutline outline)
        {
            if (outline != null)
            {
                myOutline = outline;
            }
            else
            {
                myOutline = Ioc.Resolve<IOutline>();
            }
            FillTopicList();
        }

        /// <summary>
        /// Parameterless form; it always resolves the outline through Ioc.
        /// </summary>
        public TopicListViewModel()
            : this(null)
        {
        }

        /// <summary>
        /// Read from the outline on every access; nothing is cached here.
        /// </summary>
        public ICollection<OutlineItem> TopicList
        {
            get
            {
                return myOutline.TopicList;
            }
        }

        public OutlineItem CurrentVisibleItem
        {
            get
            {
                return myOutline.CurrentVisibleItem;
            }
        }

        /// <summary>
        /// FillTopicList sets this to the node that matches the outline's current visible item.
        /// GotoSelectedItem acts on whatever it holds at call time.
        /// </summary>
        public TopicTreeItem SelectedItem
        {
            get
            {
                return mySelectedItem;
            }
            set
            {
                mySelectedItem = value;
            }
        }

        /// <summary>
        /// Holds the root nodes built by FillTopicList, which the constructor always calls.
        /// </summary>
        public List<TopicTreeItem> TopicTree
        {
            get;
            set;
        }

        /// <summary>
        /// The command is created on first read and the same instance is reused after that.
        /// </summary>
        public ICommand ExpandAllCommand
        {
            get
            {
                if (myExpandAllCommand == null)
                {
                    myExpandAllCommand = new RelayCommand(() =>
                    {
                        ExcecuteExpandAll();
                    });
                }
                return myExpandAllCommand;
            }
        }

        /// <summary>
        /// Expands every node at every depth, recursing through children, and then raises the
        /// change notification once.
        /// </summary>
        private void ExcecuteExpandAll()
        {
            foreach (TopicTreeItem item in TopicTree)
            {
                item.IsExpanded = true;
                if (item.HasChildren)
                {
                    ExpandOrCollapseChildren(item, true);
                }
            }
            OnPropertyChanged("TopicTree");
        }

        public ICommand CollapseAllCommand
        {
            get
            {
                if (myCollapseAllCommand == null)
                {
                    myCollapseAllCommand = new RelayCommand(() =>
                    {
                        ExecuteCollapseAll();
                    });
                }
                return myCollapseAllCommand;
            }
        }

        /// <summary>
        /// Collapses every node at every depth, mirroring the expand-all path.
        /// </summary>
        private void ExecuteCollapseAll()
        {
            foreach (TopicTreeItem item in TopicTree)
            {
                item.IsExpanded = false;
                if (item.HasChildren)
                {
                    ExpandOrCollapseChildren(item, false);
                }
            }
            OnPropertyChanged("TopicTree");
        }

        /// <summary>
        /// Depth-first recursion that sets the same flag on every descendant; the recursion goes as
        /// deep as the tree.
        /// </summary>
        private void ExpandOrCollapseChildren(TopicTreeItem item, bool expandOrCollapse)
        {
            foreach (TopicTreeItem child in item.Children)
            {
                child.IsExpanded = expandOrCollapse;
                if (child.HasChildren)
                {
                    ExpandOrCollapseChildren(child, expandOrCollapse);
                }
            }
        }

        public ICommand CollapseSection
        {
            get
            {
                if (myCollapseSection == null)
                {
                    myCollapseSection = new RelayCommand(() =>
                    {
                        ExcecuteCollapseSection();
                    });
                }
                return myCollapseSection;
            }
        }

        /// <summary>
        /// Keeps the first two levels open and collapses the third level and everything below it.
        /// For example, in category &gt; topic &gt; subtopic, the subtopic stays visible but is
        /// collapsed, and anything under it is collapsed too.
        /// </summary>
        private void ExcecuteCollapseSection()
        {
            foreach (TopicTreeItem item in TopicTree)
            {
                item.IsExpanded = true;
                foreach (TopicTreeItem subitem in item.Children)
                {
                    subitem.IsExpanded = true;
                    foreach (TopicTreeItem subsubitem in subitem.Children)
                    {
                        subsubitem.IsExpanded = false;
                        if (subsubitem.HasChildren)
                        {
                            ExpandOrCollapseChildren(subsubitem, false);
                        }
                    }
                }
            }
            OnPropertyChanged("TopicTree");
        }

        public ICommand DisplayHelp
        {
            get
            {
                if (myDisplayHelp == null)
                {
                    myDisplayHelp = new RelayCommand(
                        () =>
                        {
                            ExcecuteDisplayHelp();
                        });
                }
                return myDisplayHelp;
            }
        }

        /// <summary>
        /// Publishes a web-page help request for one fixed screen id through the kernel event
        /// mediator.
        /// </summary>
        private void ExcecuteDisplayHelp()
        {
            DisplayHelpEventArgs args = new DisplayHelpEventArgs();
            args.Type = HelpType.WebPage;
            args.ScreenId = "Scr30427";
            Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish(Intuit.Dalvevik.Wte.Service.Help.DisplayHelp.DisplayHelpNotification, this, args);
        }

        public void FillTopicList()
        {
            OutlineItem currentItem = CurrentVisibleItem;
            ICollection<OutlineItem> outlineItems = TopicList;
            List<TopicTreeItem> itemsTreeViewSource = new List<TopicTreeItem>();
            // Categories are numbered from 1 in outline order to form labels such as "1. Name".
            int topId = 0;
            // Maps each depth to the newest node seen at that depth, so a node's parent is the
            // last node seen one level up. This only works if the outline lists every parent
            // before its children.
            var itemsDictionary = new Dictionary<int, TopicTreeItem>();
            foreach (OutlineItem item in outlineItems)
            {
                string description;
                // Example: a category at VisualDepth 0 keeps depth 0 and becomes a root, while a
                // topic at VisualDepth 0 gets depth 1 and is attached under the latest category.
                var depth = item.VisualDepth;
                if (item.IsCategory == true)
                {
                    topId++;
                    description = topId.ToString() + @". " + item.CategoryName;
                }
                else
                {
                    description = item.Description;
                    // Non-category items are moved down one level. Only the local depth changes,
                    // so the shared OutlineItem keeps its own depth.
                    depth += 1;
                }
                TopicTreeItem itemTreeViewItem = new TopicTreeItem();
                itemTreeViewItem.Description = description;
                itemTreeViewItem.IsExpanded = true;
                // Combines the label with the adjusted depth, for example "1. Name_0" for the
                // first category.
                itemTreeViewItem.Signature = description + "_" + depth;
                if (item.MarkedAsDone)
                {
                    itemTreeViewItem.ImageUri = @"..\Resources\TopicListMarked_16.png";
                }
                else
                {
                    itemTreeViewItem.ImageUri = @"..\Resources\TopicList_16.png";
                }
                // use the Dictionary for efficiency. IndexOf could be a huge performance issue.
                {
                    // Overwriting keeps only the newest node per depth, so the children of a later
                    // sibling attach to that sibling and not to an earlier one.
                    if (itemsDictionary.ContainsKey(depth) == false)
                    {
                        itemsDictionary.Add(depth, itemTreeViewItem);
                    }
                    else
                    {
                        itemsDictionary[depth] = itemTreeViewItem;
                    }
                    itemTreeViewItem.Tag = item;
                }
                if (depth == 0)
                {
                    itemsTreeViewSource.Add(itemTreeViewItem);
                }
                else
                {
                    // If no node has been seen one level up, this node is added nowhere and does
                    // not appear in the tree.
                    if (itemsDictionary.ContainsKey(depth - 1))
                    {
                        itemsDictionary[depth - 1].Children.Add(itemTreeViewItem);
                    }
                }
                // Only non-category items are compared with the current item's Index. A match gets
                // the "selected" icon variant and becomes SelectedItem. If several items match,
                // the last one wins.
                if (!item.IsCategory && (item.Index == currentItem.Index))
                {
                    if (item.MarkedAsDone)
                    {
                        itemTreeViewItem.ImageUri = @"..\Resources\TopicListSelectedMarked_16.png";
                    }
                    else
                    {
                        itemTreeViewItem.ImageUri = @"..\Resources\TopicListSelected_16.png";
                    }
                    SelectedItem = itemTreeViewItem;
                }
            }
            // The whole list is assigned once building is finished, replacing the previous tree.
            TopicTree = itemsTreeViewSource;
        }

        /// <summary>
        /// Returns false and does nothing when no node is selected. Otherwise it sends metrics with
        /// the item's Identifier and Description, moves the outline to the item, and then publishes
        /// the switch to the interview.
        /// </summary>
        public bool GotoSelectedItem()
        {
            bool result = true;
            if (SelectedItem != null)
            {
                OutlineItem outlineItem = SelectedItem.Tag;

                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties["Identifier"] = outlineItem.Identifier;
                properties["Description"] = outlineItem.Description;

                // Metrics go out through AsyncPublish under the name "InProductSearch", before any
                // navigation happens.
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.AsyncPublish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("InProductSearch", properties));

                GoToitem(SelectedItem.Tag);
                // Published only after the outline has been moved to the chosen item.
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchToInterview", this, EventArgs.Empty);
            }
            else
            {
                result = false;
            }
            return result;
        }

        private void GoToitem(OutlineItem item)
        {
            myOutline.GotoItem(item);
        }

        /// <summary>
        /// No resources are held, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
