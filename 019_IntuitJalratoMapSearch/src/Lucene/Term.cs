/*
 * Holds one query term: either a single word, or a quoted phrase kept both as its word list and as
 * those words joined by single spaces. Word is the text that TermsList keys terms by.
 * CorrectSpelling may replace it, and for phrases each word, with a dictionary's suggestions, at
 * most once per Term.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Intuit.Jalrato.Map.Search.Lucene
{
    class Term
    {
        private string mWord;
        private IList<string> mQuotedWords;
        private bool mIsQuoted;
        private bool mSpellChecked;

        private Term()
        {
            //not allowed
        }
        
        internal Term(string unQuotedStr)
        {
            LuceneSearchException.CheckNullArg(this, unQuotedStr, "unQuotedStr");
            this.mWord = unQuotedStr;
            this.mIsQuoted = false;
            mSpellChecked = false;
        }

        /// <summary>
        /// Word becomes the words joined by single spaces, e.g. ['new', 'york'] gives 'new york';
        /// the list reference itself is stored.
        /// </summary>
        internal Term(IList<string> quotedWords)
        {
            LuceneSearchException.CheckNullArg(this, quotedWords, "quotedWords");

            StringBuilder sb = new StringBuilder();
            foreach (string s in quotedWords)
            {
                sb.Append(s);
                sb.Append(" ");
            }

            this.mWord = sb.ToString().Trim();
            this.mQuotedWords = quotedWords;
            this.mIsQuoted = true;
            mSpellChecked = false;
        }

        internal string Word
        {
            get
            {
                return this.mWord;
            }
            private set
            {
                mWord = value;
            }
        }

        internal IList<string> QuotedWords
        {
            get
            {
                return this.mQuotedWords;
            }
            private set
            {
                mQuotedWords = value;
            }
        }

        internal bool IsQuoted
        {
            get
            {
                return this.mIsQuoted;
            }
        }

        /// <summary>
        /// Runs only once per Term, so a later call, even with another dictionary, does nothing. A
        /// null suggestion keeps the original word. For phrases, Word is rebuilt from the corrected
        /// words so that Word and QuotedWords agree.
        /// </summary>
        internal void CorrectSpelling(IDictionary dictionary)
        {
            LuceneSearchException.CheckNullArg(this, dictionary, "dictionary");

            if (!mSpellChecked)
            {
                if (this.IsQuoted)
                {
                    StringBuilder sb = new StringBuilder();
                    IList<string> newQuotedWords = new List<string>();
                    foreach (string q in this.QuotedWords)
                    {
                        string newStr = dictionary.SuggestText(q);
                        if (newStr != null)
                        {
                            newQuotedWords.Add(newStr);
                            sb.Append(newStr);
                        }
                        else
                        {
                            newQuotedWords.Add(q);
                            sb.Append(q);
                        }
                        sb.Append(" ");
                    }
                    Word = sb.ToString().Trim();
                    QuotedWords = newQuotedWords;
                }
                else
                {
                    string newStr = dictionary.SuggestText(Word);
                    if (newStr != null)
                    {
                        Word = newStr;
                    }
                }
                mSpellChecked = true;
            }
        }
    }
}
