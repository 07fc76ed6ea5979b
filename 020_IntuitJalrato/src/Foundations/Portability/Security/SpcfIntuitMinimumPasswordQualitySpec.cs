/*
 * Password quality spec built through CreateInstance. Its private constructor sets only the
 * minimum length.
 */
using System;

namespace Intuit.Jalrato.Foundations.Portability.Security
{
    internal class SpcfIntuitMinimumPasswordQualitySpec : SpcfPasswordQualitySpec
    {
        #region Object Factory Method

        public static SpcfIntuitMinimumPasswordQualitySpec CreateInstance() 
        {
            SpcfIntuitMinimumPasswordQualitySpec instance = new SpcfIntuitMinimumPasswordQualitySpec();
            return instance;
        }

        private SpcfIntuitMinimumPasswordQualitySpec() 
        {
            SetSpecValues();
        }

        #endregion Object Factory Method

        #region Methods

        private void SetSpecValues()
        {
            // Six matches the base default, so every value of this spec equals what the base class
            // starts with.
            this.MinLength = 6;
        }

        #endregion Methods
    }
}
