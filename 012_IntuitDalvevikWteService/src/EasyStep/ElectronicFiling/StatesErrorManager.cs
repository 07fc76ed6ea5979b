using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    /// <summary>
    /// The state formsets that the last review found in error, handed out one at a time to be
    /// corrected.
    /// </summary>
    public static class StatesErrorManager
    {
        private static readonly List<StateInfo> myFormSetsInError = new List<StateInfo>();

        public static bool HasFormSetsInError
        {
            get { return myFormSetsInError.Count > 0; }
        }

        /// <summary>
        /// The next state formset in error, taken off the list; null when none is left.
        /// </summary>
        public static StateInfo FormSetInError
        {
            get
            {
                if (myFormSetsInError.Count == 0)
                    return null;
                StateInfo next = myFormSetsInError[0];
                myFormSetsInError.RemoveAt(0);
                return next;
            }
        }

        public static void AddFormSetInError(StateInfo state)
        {
            myFormSetsInError.Add(state);
        }

        public static void ClearErrors()
        {
            myFormSetsInError.Clear();
        }
    }
}
