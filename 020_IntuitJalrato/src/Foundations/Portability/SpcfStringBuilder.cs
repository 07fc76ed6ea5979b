/*
 * Declares the mutable-string contract for the portability layer. The static CreateInstance asks
 * the factory in SpcfFactory.Instance for a concrete builder. Every other member is abstract, so
 * behaviour, bounds checks and thrown exceptions all come from that implementation. Inheriting
 * SpcfParamValidator gives implementations its argument checks.
 */
using System;
using Intuit.Jalrato.Foundations.Portability.Text;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// A mutable string. Instances come from the factory; every editing member returns this
    /// builder so calls can be chained.
    /// </summary>
    internal abstract class SpcfStringBuilder : SpcfParamValidator, IComparable
    {
        /// <summary>
        /// Each call returns a new builder from the factory. The factory has to be installed first;
        /// on .NET, SpcfPortabilityUtilNT.InitializeFactory does that.
        /// </summary>
        public static SpcfStringBuilder CreateInstance()
        {
            return SpcfFactory.Instance.CreateStringBuilder();
        }

        public abstract int CompareTo(object o);
        /// <summary>
        /// CompareTo takes any object, as IComparable requires; CompareToString compares directly
        /// against a plain string.
        /// </summary>
        public abstract int CompareToString(string str);
        public abstract int Length { get; set; }
        /// <summary>
        /// Bytes takes no encoding argument, so the encoding used is whatever the implementation
        /// picks.
        /// </summary>
        public abstract byte[] Bytes { get; }
        public abstract char CharAt(int index);
        public abstract SpcfStringBuilder SetCharAt(int index, char ch);
        public abstract SpcfStringBuilder SetToUpperCase();
        public abstract SpcfStringBuilder SetToUpperCase(SpcfLocaleInfo locale);
        public abstract SpcfStringBuilder SetToLowerCase();
        public abstract SpcfStringBuilder SetToLowerCase(SpcfLocaleInfo locale);
        public abstract SpcfStringBuilder ReplaceAll(string regex, string replacement);
        /// <summary>
        /// The overloads without escapeMetaCharacters leave that choice to the implementation.
        /// </summary>
        public abstract SpcfStringBuilder ReplaceAll(string regex, string replacement, bool escapeMetaCharacters);
        public abstract SpcfStringBuilder ReplaceFirst(string regex, string replacement);
        public abstract SpcfStringBuilder ReplaceFirst(string regex, string replacement, bool escapeMetaCharacters);
        public abstract SpcfStringBuilder Append(bool b);
        public abstract SpcfStringBuilder Append(char c);
        public abstract SpcfStringBuilder Append(int i);
        public abstract SpcfStringBuilder Append(long l);
        public abstract SpcfStringBuilder Append(float f);
        public abstract SpcfStringBuilder Append(double d);
        public abstract SpcfStringBuilder Append(object o);
        public abstract SpcfStringBuilder Append(string f);
        public abstract SpcfStringBuilder Append(SpcfStringBuilder sb);
        public abstract SpcfStringBuilder Append(char[] str);
        /// <summary>
        /// This overload appends only a slice of str, starting at offset and len characters long.
        /// </summary>
        public abstract SpcfStringBuilder Append(char[] str, int offset, int len);
        public abstract SpcfStringBuilder Insert(int offset, bool b);
        public abstract SpcfStringBuilder Insert(int offset, char c);
        public abstract SpcfStringBuilder Insert(int offset, int i);
        public abstract SpcfStringBuilder Insert(int offset, long l);
        public abstract SpcfStringBuilder Insert(int offset, float f);
        public abstract SpcfStringBuilder Insert(int offset, double d);
        public abstract SpcfStringBuilder Insert(int offset, object o);
        public abstract SpcfStringBuilder Insert(int offset, string f);
        public abstract SpcfStringBuilder Insert(int offset, SpcfStringBuilder sb);
        public abstract SpcfStringBuilder Insert(int offset, char[] str);
        /// <summary>
        /// Unlike the other Insert overloads, index is the insert position here, while offset and
        /// len select the slice of str.
        /// </summary>
        public abstract SpcfStringBuilder Insert(int index, char[] str, int offset, int len);
        public abstract SpcfStringBuilder DeleteCharAt(int index);
        /// <summary>
        /// Delete and Replace take start and end positions, not a start and a length.
        /// </summary>
        public abstract SpcfStringBuilder Delete(int start, int end);
        public abstract SpcfStringBuilder Replace(int start, int end, string str);
        /// <summary>
        /// These two take plain old and new text, while ReplaceAll and ReplaceFirst take a
        /// parameter named regex.
        /// </summary>
        public abstract SpcfStringBuilder ReplaceAllStrings(string oldValue, string newValue);
        public abstract SpcfStringBuilder ReplaceFirstString(string oldValue, string newValue);
        /// <summary>
        /// Capacity is read-only; it grows through EnsureCapacity, whereas Length also has a
        /// setter.
        /// </summary>
        public abstract int Capacity { get; }
        public abstract void EnsureCapacity(int minimumCapacity);
    }
}
