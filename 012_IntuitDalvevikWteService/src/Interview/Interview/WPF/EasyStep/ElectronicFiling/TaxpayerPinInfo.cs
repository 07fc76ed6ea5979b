/*
 * Pairs a taxpayer's PIN with a display label built from the first name; FirstName returns that
 * whole label, not the raw name.
 */
using System;
using System.Linq;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ElectronicFiling
{
    public class TaxpayerPinInfo
    {
        #region Variables

        string myFirstName;
        string myPin;

        #endregion Variables

        #region Properties

        public string FirstName
        {
            get
            {
                return myFirstName;
            }
        }

        public string Pin
        {
            get
            {
                return myPin;
            }
        }

        #endregion Properties

        #region Constructor

        public TaxpayerPinInfo(string firstname, string pin)
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(firstname);
            // EndsWith is case-sensitive and is called on firstname, which must therefore be
            // non-null. "James" becomes "James' PIN: ", "Ann" becomes "Ann's PIN: ", and "JAMES"
            // becomes "JAMES's PIN: ".
            if (firstname.EndsWith("s"))
            {
                strBuilder.Append("'");
            }
            else
            {
                strBuilder.Append("'s");
            }
            strBuilder.Append(" PIN: ");
            
            myFirstName = strBuilder.ToString();
            myPin = pin;
        }

        #endregion Constructor
    }
}
