namespace Intuit.Jalrato.Map.Search.Lucene {

    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using SF.Snowball;
    using SF.Snowball.Ext;
    using global::Lucene.Net.Analysis;
    using System.Reflection;
    using global::Lucene.Net.Analysis.Snowball;

    /// <summary>
    /// Token filter that stems tokens, honouring the manual stemming overrides
    /// of the text extraction policy.
    /// </summary>
    public class ManualStemmingOverrideFilter: TokenFilter {

        /// <summary>
        /// Shared empty argument array for the reflective call, so each token does not allocate
        /// one.
        /// </summary>
        private static readonly object[] EMPTY_ARGS = new object[0];

        private const string kEnglish = "English";
        private const string kFrench = "French";

        private SnowballProgram mSnowballStemmer;

        private MethodInfo mSnowballStemMethod;

        private ITextExtractionPolicy mTextExtractionPolicy;

        private string mLanguageToUse;

        /// <summary>
        /// Static caches are shared by all filters and by StemWord, so they hold one stem per
        /// lowercased word and language for the life of the process.
        /// </summary>
        private static IDictionary<string, string> mEnglishStemsCashe =
                new Dictionary<string, string>();

        private static IDictionary<string, string> mFrenchStemsCashe =
                new Dictionary<string, string>();

        /// <summary>
        /// Maps a language name to its cache; only the English and French keys exist, so any other
        /// name throws on lookup.
        /// </summary>
        private static IDictionary<string,IDictionary<string,string>> mStemsCache = 
                new Dictionary<string,IDictionary<string,string>>();

        static ManualStemmingOverrideFilter() {
            mStemsCache[kEnglish] = mEnglishStemsCashe;
            mStemsCache[kFrench] = mFrenchStemsCashe;
        }

        /// <summary>
        /// Clears both caches, so stems from earlier policy overrides stop being reused.
        /// </summary>
        public static void EmptyStemmingCache() {
            lock (mStemsCache) {
                mEnglishStemsCashe.Clear();
                mFrenchStemsCashe.Clear();
            }
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ManualStemmingOverrideFilter(TokenStream tokenStream, ITextExtractionPolicy textExtractionPolicy): 
            base(tokenStream) {

            // Any failure, including the unsupported-language throw, is passed to
            // WrapNonMapException and then rethrown.
            try {
                SearchException.CheckNullArg(this, tokenStream,"tokenStream");
                mTextExtractionPolicy = textExtractionPolicy;
                
                if (mTextExtractionPolicy != null) {
                    if (mTextExtractionPolicy.Language == TextExtractionLanguage.ENGLISH) {
                        mLanguageToUse = kEnglish;
                        mSnowballStemmer = new EnglishStemmer();
                    }
                    else if (mTextExtractionPolicy.Language == TextExtractionLanguage.FRENCH) {
                        mLanguageToUse = kFrench;
                        mSnowballStemmer = new FrenchStemmer();
                    }
                    else {
                        throw new SearchException("Unsupported language specified.");
                    }// if-else
                }
                else {
                    // With no policy, English is used and no overrides apply.
                    mLanguageToUse = kEnglish;
                    mSnowballStemmer = new EnglishStemmer();
                }// if-else for policy
                
                Type type = mSnowballStemmer.GetType();
                // The parameterless Stem is found once here and invoked for every token.
                mSnowballStemMethod = type.GetMethod("Stem", new Type[]{}/*no args*/);

            }
            catch (Exception e) {
                SearchException.WrapNonMapException(this, 
                    "Couldn't construct ManualOverrideFilter stemming filter.", e);
                throw;
            }
        }

        /// <summary>
        /// Returns the next token of the input stream in its stemmed form.
        /// </summary>
        /// <returns></returns>
        public override Token Next() {
            Token t = input.Next();
            
            if (t == null) {
                return null;
            }

            // Lowercasing makes the cache and override lookups case-insensitive; the emitted token
            // is always lowercase.
            string stemKey = t.TermText().ToLower();

            lock (mStemsCache) {
            // Cache the stems we have already computed
            if (!mStemsCache[mLanguageToUse].ContainsKey(stemKey)) {

                string stemmedValue;

                // Check if this is a stem override.
                if (mTextExtractionPolicy is TextExtractionPolicy &&
                    ((TextExtractionPolicy)mTextExtractionPolicy).StemmingOverrideWords != null &&
                    ((TextExtractionPolicy)mTextExtractionPolicy).StemmingOverrideWords.ContainsKey(stemKey)) {

                    // An override value replaces the Snowball stem entirely.
                    stemmedValue = ((TextExtractionPolicy)mTextExtractionPolicy).StemmingOverrideWords[stemKey];
                }
                else {
                    // The stemmer holds state for one word at a time, so one filter instance
                    // cannot be shared across threads.
                    mSnowballStemmer.SetCurrent(stemKey);

                    try {
                        mSnowballStemMethod.Invoke(mSnowballStemmer, EMPTY_ARGS);
                    }
                    catch (Exception anException) {
                        // The inner exception's text is kept but the exception type is lost.
                        throw new System.SystemException(anException.ToString());
                    }// try- catch

                    stemmedValue = mSnowballStemmer.GetCurrent();
                }

                // The caches are plain dictionaries, so they are only touched while holding the
                // lock on mStemsCache.
                mStemsCache[mLanguageToUse][stemKey] = stemmedValue;

            }// if key exists
            
            // Offsets, type and position increment come from the input token, so phrase and
            // proximity queries still line up with the original text.
            Token retVal = new Token(mStemsCache[mLanguageToUse][stemKey], t.StartOffset(),
                t.EndOffset(),t.Type());
            retVal.SetPositionIncrement(t.GetPositionIncrement());
            return retVal;
            }
        }

        /// <summary>
        /// Stems a single word and returns the stemmed value back.
        /// </summary>
        public static string StemWord(string word, ITextExtractionPolicy policy) {
            // Throws for a null word; an empty string is stemmed as usual.
            LuceneSearchException.CheckNullArg(null, word, "word");
            
            string language = kEnglish;
            // Any language other than French falls back to English here, while the constructor
            // throws for it instead.
            if (policy != null && policy.Language == TextExtractionLanguage.FRENCH) {
                language = kFrench;
            }

            word = word.ToLower();
            lock (mStemsCache) {
            if (!mStemsCache[language].ContainsKey(word)) {
                string stemmedValue;

                // Check if this is a stem override.
                if (policy is TextExtractionPolicy &&
                    ((TextExtractionPolicy)policy).StemmingOverrideWords != null &&
                    ((TextExtractionPolicy)policy).StemmingOverrideWords.ContainsKey(word)) {

                    // The same override rule as Next, so query words stem the same way as indexed
                    // text.
                    stemmedValue = ((TextExtractionPolicy)policy).StemmingOverrideWords[word];
                }
                else {
                    // Doing it in such a roundabout way seems really silly, 
                    // but it's a reasonably quick way to get this right and keep the
                    // level of consistency between query and text processing almost
                    // perfect.
                    SnowballFilter stemmer = new SnowballFilter(new KeywordAnalyzer().TokenStream(null,
                        new StringReader(word)), language);

                    // Next() returns null for an empty word, so this throws.
                    stemmedValue = stemmer.Next().TermText();
                    stemmer.Close();
                }

                mStemsCache[language][word] = stemmedValue;
            }
            return mStemsCache[language][word];
            }
        }
    }
}
