namespace Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions {
    /// <summary>
    /// <code>SpcfMatcher</code> is a regular expression matcher.  This class
    /// adopts certain methods from <code>System.Text.RegularExpressions.Match</code>.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    internal abstract class SpcfMatcher {
        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        private SpcfPattern mPattern = null;

        public abstract bool Find();
        public abstract int GroupCount();
        public abstract string Group();
        public abstract string Group(int group);
        public abstract int Start();
        public abstract int Start(int group);
        public abstract int End();
        public abstract int End(int group);

        /// <summary>
        /// A null pattern is rejected here, so Pattern never returns null for a constructed
        /// matcher.
        /// </summary>
        protected SpcfMatcher(SpcfPattern pattern) {
        	SpcfParamValidator.CheckIsNotNull(pattern, "pattern");
            mPattern = pattern;
		}

        /// <summary>
        /// This method returns a reference to the associated pattern.
        /// 
        /// <returns>a reference to the associated pattern</returns>
        /// </summary>
        public virtual SpcfPattern Pattern {
            // Returns the same pattern instance that was passed in at construction.
            get {
                return mPattern;
            }
        }
	}
}
