/*
 * Base holder for password quality limits: minimum counts per character class, minimum length,
 * sequence and consecutive limits, blacklist patterns and the symbol set. Every setter is
 * protected, so only subclasses can change values, typically in their constructors. Outside code
 * can only read the values. The properties are virtual, so a subclass may also override a getter
 * instead of assigning a field.
 */
namespace Intuit.Jalrato.Foundations.Portability.Security
{
    internal abstract class SpcfPasswordQualitySpec
    {
        #region Accessors

        public virtual int MinLowerCaseChars
        {
            get
            {
                return minLowerCaseChars;
            }
            // Protected, so a spec's values are fixed by its subclass and cannot be changed by
            // callers.
            protected set
            {
                minLowerCaseChars = value;
            }
        }

        public virtual int MinUpperCaseChars
        {
            get
            {
                return minUpperCaseChars;
            }
            protected set
            {
                minUpperCaseChars = value;
            }
        }

        public virtual int MinLetterChars
        {
            get
            {
                return minLetterChars;
            }
            protected set
            {
                minLetterChars = value;
            }
        }

        public virtual int MinNumericChars
        {
            get
            {
                return minNumericChars;
            }
            protected set
            {
                minNumericChars = value;
            }
        }

        public virtual int MinSymbolChars
        {
            get
            {
                return minSymbolChars;
            }
            protected set
            {
                minSymbolChars = value;
            }
        }

        public virtual int MinLength
        {
            get
            {
                return minLength;
            }
            protected set
            {
                minLength = value;
            }
        }

        public virtual int MaxSequenceChars
        {
            get
            {
                return maxSequenceChars;
            }
            protected set
            {
                maxSequenceChars = value;
            }
        }

        public virtual int MaxConsecutiveChars
        {
            get
            {
                return maxConsecutiveChars;
            }
            protected set
            {
                maxConsecutiveChars = value;
            }
        }

        public virtual string[] BlackListedRegex
        {
            get
            {
                return blackListedRegex;
            }
            protected set
            {
                blackListedRegex = value;
            }
        }

        public virtual char[] SymbolSet
        {
            get
            {
                return symbolSet;
            }
            protected set
            {
                symbolSet = value;
            }
        }

        #endregion Accessors

        #region Fields

        private int minLowerCaseChars = 0;
        private int minUpperCaseChars = 0;
        private int minLetterChars = 0;
        private int minNumericChars = 0;
        private int minSymbolChars = 0;
        /// <summary>
        /// The only nonzero numeric default. A subclass that sets nothing still requires a length
        /// of 6.
        /// </summary>
        private int minLength = 6;
        /// <summary>
        /// Not initialized, so it starts at 0, and so does maxConsecutiveChars.
        /// </summary>
        private int maxSequenceChars;
        private int maxConsecutiveChars;
        /// <summary>
        /// Null unless a subclass assigns patterns.
        /// </summary>
        private string[] blackListedRegex;
        /// <summary>
        /// Each instance gets its own array from ToCharArray. The getter returns that same array
        /// rather than a copy.
        /// </summary>
        private char[] symbolSet = "~`?!@#$%^&*()_-+={}[]|\\:;<>,.?/?".ToCharArray();
 
        #endregion Fields
    }
}
