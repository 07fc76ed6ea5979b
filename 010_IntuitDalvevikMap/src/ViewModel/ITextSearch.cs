namespace Intuit.Dalvevik.Map.ViewModel
{
		/// <summary>
		/// Exposes the current search text as read-only.
		/// </summary>
		public interface ITextSearch
		{
				/// <summary>
				/// Gets the search text.
				/// </summary>
				string SearchText { get; }
		}
}
