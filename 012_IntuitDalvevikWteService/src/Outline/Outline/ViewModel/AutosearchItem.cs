/*
 * Wraps a SearchItem so text search matches against its Description.
 */
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Outline.Outline.ViewModel
{
  public class AutoSearchItem : ITextSearch
  {
    public SearchItem SearchItem { get; set; }
    public string SearchText
    {
      get { return SearchItem.Description; }
    }
  }
}
