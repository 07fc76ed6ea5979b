namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Acts for the itemization (supporting details) popup of one field of a form.
    /// </summary>
    public class ItemizationPresenter : FormPresenter
    {
        public ItemizationPresenter(ItemizationDisplayEventArgs e)
            : base(e.FormAddress)
        {
        }

        public void CloseItemization()
        {
            CloseForm();
        }

        /// <summary>
        /// Removes the itemization from the return; with <paramref name="closeViews"/> the views of
        /// its form are closed too, else the caller closes its own view. Returns whether it was
        /// removed.
        /// </summary>
        public bool RemoveItemization(bool closeViews)
        {
            bool removed = RemoveFromReturn();
            if (removed && closeViews)
            {
                CloseForm();
            }

            return removed;
        }
    }
}
