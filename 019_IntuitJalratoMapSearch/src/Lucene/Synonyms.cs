/*
 * Parses synonym XML into a map from a lower-cased word or phrase to its distinct lower-cased
 * synonyms, and finds the synonyms that apply to a query. Each Item element gives a word in its
 * first child and, in its second, a space-separated list in which double quotes keep a phrase
 * together. For lookup, the keys are regrouped once by their stemmed form, and the query's stemmed
 * sentence is searched for each stemmed key as a whole-word run. Matching synonyms come back as
 * quoted terms, which Searcher turns into phrase queries weighted by its synonym weight. The
 * IDictionary members pass straight through to the parsed map.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Intuit.Jalrato.Map.Search.Lucene
{
    class Synonyms : IDictionary<string, IList<string>>
    {
        private IDictionary<string, IList<string>> mWrapped;
        /// <summary>
        /// Built once by InitSynonymsByStem and never rebuilt, so changes made through the
        /// IDictionary members after the first lookup do not reach it.
        /// </summary>
        private IDictionary<string, IList<string>> mSynonymsByStem;

        /// <summary>
        /// Core split function
        /// </summary>
        /// <param name="word">single word as item one</param>
        /// <param name="str">a chunk of space-separated quoted strings/terms</param>
        /// <returns>splitted list</returns>
        private IList<string> Split(string word, string str)
        {
            LuceneSearchException.CheckNullArg(this, word, "word");
            LuceneSearchException.CheckNullArg(this, str, "str");


            word = word.Trim().ToLower();
            str = str.ToLower();
            IList<string> result = new List<string>();
            // Each match is either a run with no spaces or quotes, or a whole quoted section.
            // Example: the word 'car' with the text 'Auto "Motor Vehicle" car' gives the matches
            // auto, "motor vehicle" and car. The quotes are trimmed, and car is dropped because it
            // equals the word, leaving [auto, motor vehicle].
            Regex r = new Regex("([^ \"]+)|(\"[^\"]*\")");
            Match m = r.Match(str);
            int matchCounter = 0;
            while (m.Success)
            {
                matchCounter++;
                string synonym = m.Value.Trim(new Char[] { '\"' }).Trim();
                Spc.Map.Search.Tracing.SearchTraceUtil.TraceDefault(System.Diagnostics.TraceEventType.Verbose,
                    System.String.Format("Synonyms.Split match: '{0}'", synonym));
                // Empty quoted sections, the word itself and repeats are skipped.
                if (synonym != System.String.Empty && synonym != word && !result.Contains(synonym))
                {
                    result.Add(synonym);
                }
                m = m.NextMatch();
            }
            return result;
        }

        /// <summary>
        /// Appends lower-cased copies of the src items not already in dest, keeping dest's order,
        /// so lists merge without duplicates.
        /// </summary>
        private void AddToList(IList<string> dest, IList<string> src)
        {
            foreach (string s in src)
            {
                string normalized = s.ToLower();
                if (!dest.Contains(normalized))
                {
                    dest.Add(normalized);
                }
            }
        }

        public Synonyms(string synonymContent)
        {
            LuceneSearchException.CheckNullArg(this, synonymContent, "synonymContent");

            mWrapped = new Dictionary<string, IList<string>>();
            using (System.IO.TextReader sr = new System.IO.StringReader(synonymContent))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the content are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(sr);
                // Every Item element anywhere in the document is read, whatever its parent.
                XmlNodeList nodes = doc.GetElementsByTagName("Item");
                foreach (XmlNode node in nodes)
                {
                    // The first child holds the word and the second the synonym list, so each Item
                    // needs at least two child nodes.
                    string word = node.ChildNodes[0].InnerText;
                    if (word != null && word.Trim() != System.String.Empty)
                    {
                        word = word.Trim().ToLower();
                        Spc.Map.Search.Tracing.SearchTraceUtil.TraceDefault(System.Diagnostics.TraceEventType.Verbose,
                            System.String.Format("Getting synonyms for term '{0}'", word));
                        IList<string> tmp = Split(word, node.ChildNodes[1].InnerText);
                        // A word listed in several Items gets the union of their synonym lists.
                        if (!mWrapped.ContainsKey(word))
                        {
                            mWrapped[word] = tmp;
                        }
                        else
                        {
                            AddToList(mWrapped[word], tmp);
                        }
                    }
                    else
                    {
                        // Blank words are reported through InternalError rather than silently
                        // skipped.
                        LuceneSearchException.InternalError(this, System.String.Format("parsed term in synonym content {0} is null or empty string", synonymContent));
                    }
                }
            }
        }

        /// <summary>
        /// Re-extracts terms from the list's UnparsedText with a copy of its policy, then joins the
        /// unquoted words with single spaces, each passed through StemWord; quoted terms are left
        /// out. Because the raw text is used, a spelling-corrected UnparsedText is what gets
        /// matched.
        /// </summary>
        private string GetStemmedTermsSentence(TermsList terms)
        {
            LuceneSearchException.CheckNullArg(this, terms, "terms");

            TextExtractionPolicy etp = new TextExtractionPolicy();
            etp.Language = terms.Policy.Language;
            etp.DoStemming = terms.Policy.DoStemming;
            etp.TreatQuotedSubstringAsOneTerm = terms.Policy.TreatQuotedSubstringAsOneTerm;
            etp.InsertQuotedPhrase = terms.Policy.InsertQuotedPhrase;
            etp.StemmingOverrideWordsContent = terms.Policy.StemmingOverrideWordsContent;
            terms = etp.ExtractTerms(terms.UnparsedText) as TermsList;

            SearchException.Assert(this, terms != null, "terms is null");

            StringBuilder sb = new StringBuilder();
            int termCounter = 0;
            foreach (Term t in terms.Terms)
            {
                if (!t.IsQuoted)
                {
                    if (termCounter > 0)
                    {
                        sb.Append(" ");
                    }
                    string stemmedString = ManualStemmingOverrideFilter.StemWord(t.Word, terms.Policy);
                    sb.Append(stemmedString);
                    termCounter++;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Groups every parsed word under its stemmed sentence, so words that stem alike share one
        /// merged synonym list. The map is built on the first call using that call's policy and
        /// cached; later calls return the cache whatever policy they pass.
        /// </summary>
        private IDictionary<string, IList<string>> InitSynonymsByStem(ITextExtractionPolicy policy)
        {
            if (mSynonymsByStem == null)
            {
                mSynonymsByStem = new Dictionary<string, IList<string>>();
                foreach (string word in mWrapped.Keys)
                {
                    string stemOfWord = this.GetStemmedTermsSentence(policy.ExtractTerms(word) as TermsList);
                    SearchException.Assert(this, stemOfWord != null, "stem of term '{0}' is null", word);
                    if (!mSynonymsByStem.ContainsKey(stemOfWord))
                    {
                        mSynonymsByStem[stemOfWord] = new List<string>();
                    }
                    AddToList(mSynonymsByStem[stemOfWord], mWrapped[word]);
                }
            }
            return mSynonymsByStem;
        }

        /// <summary>
        /// Returns a new list of quoted synonym terms. It uses a policy copied from the query's but
        /// with quoted substrings kept as one term, so each multi-word synonym stays a single Term.
        /// An empty stemmed sentence, such as a query made only of quoted phrases, yields an empty
        /// list without building the stem map.
        /// </summary>
        internal TermsList GetSynonyms(TermsList terms)
        {
            LuceneSearchException.CheckNullArg(this, terms, "terms");

            TextExtractionPolicy tep = new TextExtractionPolicy();
            tep.Language = terms.Policy.Language;
            tep.DoStemming = terms.Policy.DoStemming;
            tep.TreatQuotedSubstringAsOneTerm = true;
            tep.InsertQuotedPhrase = terms.Policy.InsertQuotedPhrase;
            tep.StemmingOverrideWordsContent = terms.Policy.StemmingOverrideWordsContent;
            TermsList synonyms = new TermsList(tep);
            string stemmedTermsSentence = GetStemmedTermsSentence(terms);

            Spc.Map.Search.Tracing.SearchTraceUtil.TraceDefault(System.Diagnostics.TraceEventType.Verbose,
                    System.String.Format("Synonyms.GetSynonyms: stemmedTermsSentence='{0}'", stemmedTermsSentence));

            if (stemmedTermsSentence.Trim() == System.String.Empty)
            {
                return synonyms;
            }
                        
            IDictionary<string, IList<string>> synonymsByStem = InitSynonymsByStem(tep);

            SearchException.Assert(this, synonymsByStem != null, "Internal Error: InitSynonymsByStem returns null");

            // Example: the stemmed sentence 'red car hire' matches the keys 'car' and 'car hire'
            // but not 'ar', because the 'c' before it is a word character.
            foreach (string stemmedSynonymKey in synonymsByStem.Keys)
            {
                Spc.Map.Search.Tracing.SearchTraceUtil.TraceDefault(System.Diagnostics.TraceEventType.Verbose,
                    System.String.Format("Synonyms.GetSynonyms: stemmedSynonymKey='{0}'", stemmedSynonymKey));
                // The sentence is wrapped in quotes so a key at the start or end still has a
                // non-word character on both sides; the key is matched as literal text, and a
                // multi-word key matches only a consecutive run.
                if (Regex.IsMatch("\"" + stemmedTermsSentence + "\"", ".*\\W+" + Regex.Escape(stemmedSynonymKey) + "\\W+.*"))
                {
                    foreach(string s in synonymsByStem[stemmedSynonymKey])
                    {
                        // Each synonym of a matching key is extracted as one quoted term.
                        // TermsList keeps only the first Term with a given text, so a synonym
                        // shared by two matching keys is added once.
                        synonyms.Add(tep.ExtractTerms("\"" + s + "\"") as TermsList);
                    }
                }
            }
            return synonyms;
        }

        #region IDictionary<string,IList<string>> Members

        public void Add(string key, IList<string> value)
        {
            mWrapped.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return mWrapped.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get { return mWrapped.Keys; }
        }

        public bool Remove(string key)
        {
            return mWrapped.Remove(key);
        }

        public bool TryGetValue(string key, out IList<string> value)
        {
            return mWrapped.TryGetValue(key, out value);
        }

        public ICollection<IList<string>> Values
        {
            get { return mWrapped.Values; }
        }

        public IList<string> this[string key]
        {
            get
            {
                return mWrapped[key];
            }
            set
            {
                 mWrapped[key] = value;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<string,IList<string>>> Members

        public void Add(KeyValuePair<string, IList<string>> item)
        {
            mWrapped.Add(item);
        }

        public void Clear()
        {
            mWrapped.Clear();
        }

        public bool Contains(KeyValuePair<string, IList<string>> item)
        {
            return mWrapped.Contains(item);
        }

        public void CopyTo(KeyValuePair<string, IList<string>>[] array, int arrayIndex)
        {
            mWrapped.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return mWrapped.Count; }
        }

        public bool IsReadOnly
        {
            get   { return mWrapped.IsReadOnly; }
        }

        public bool Remove(KeyValuePair<string, IList<string>> item)
        {
            return mWrapped.Remove(item);
        }
        #endregion

        #region IEnumerable<KeyValuePair<string,IList<string>>> Members

        public IEnumerator<KeyValuePair<string, IList<string>>> GetEnumerator()
        {
            return mWrapped.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mWrapped.GetEnumerator();
        }
        #endregion
    }
}
