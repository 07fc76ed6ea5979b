/*
 * A node in the topic tree that holds its child nodes, display text, an image URI, a signature and
 * the OutlineItem it stands for.
 */
using System.Collections.Generic;
using System.ComponentModel;
    namespace Intuit.Dalvevik.Wte.Service.Outline.Outline.ViewModel
{
  public class TopicTreeItem : INotifyPropertyChanged
  {
    /// <summary>
    /// The list instance never changes: children are added to it in place, and that raises no
    /// change notification.
    /// </summary>
    private List<TopicTreeItem> myChildren = new List<TopicTreeItem>();
    private bool myIsExpanded;
    private bool myHasChildren ;
    private string myImageUri;
    private string mySignature;
    public List<TopicTreeItem> Children
    {
      get
      {
        return myChildren ;
      }
    }

    public string Description { get; set; }

    public OutlineItem Tag { get; set; }

    /// <summary>
    /// The only property that raises PropertyChanged, so a bound tree can follow expand and
    /// collapse changes.
    /// </summary>
    public bool IsExpanded
    {
      get
      {
        return myIsExpanded;
      }
      set
      {
        myIsExpanded = value;
        OnPropertyChanged("IsExpanded");
      }
    }

    /// <summary>
    /// Worked out from Children.Count on every read, so the backing field only holds the last
    /// answer and setting it elsewhere has no effect.
    /// </summary>
    public bool HasChildren
    {
      get 
      {
        if( Children.Count > 0)
        {
          myHasChildren = true ;
        }
        else
        {
          myHasChildren = false;
         }
        return myHasChildren;
      }
    }

    public string ImageUri { get
                             {
                               return myImageUri;
                             } set
                              {
                                myImageUri = value;
                               }
                           }

    public string Signature
                            { get
                              {
                                return mySignature;
                              } set
                             {
                               mySignature = value;
                             }

                   }

    #region INotifyPropertyChanged members
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
      // The handler is copied to a local first, so a subscriber that leaves between the null check
      // and the call cannot make the call fail.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion
  }
}
