/*
 * Password quality spec with stricter limits than the base defaults. The private constructor sets
 * its values, and CreateInstance is the only way to obtain one.
 */
using System;

namespace Intuit.Jalrato.Foundations.Portability.Security
{
    internal class SpcfIndustryBestPracticePasswordQualitySpec : SpcfPasswordQualitySpec
    {
        #region Object Factory Method

        public static SpcfIndustryBestPracticePasswordQualitySpec CreateInstance() 
        {
            SpcfIndustryBestPracticePasswordQualitySpec instance = new SpcfIndustryBestPracticePasswordQualitySpec();
            return instance;
        }

        private SpcfIndustryBestPracticePasswordQualitySpec() 
        {
            SetSpecValues();
        }

        #endregion Object Factory Method

        #region Methods

        private void SetSpecValues()
        {
            this.MinUpperCaseChars = 1;
            this.MinLowerCaseChars = 1;
            this.MinNumericChars = 1;
            this.MinSymbolChars = 1;
            this.MaxSequenceChars = 1;
            // The base field initializers have already run, so this raises MinLength from 6 to 8.
            // MinLetterChars, MaxConsecutiveChars, BlackListedRegex and SymbolSet keep their base
            // values.
            this.MinLength = 8;
        }

        #endregion Methods
    }
}
