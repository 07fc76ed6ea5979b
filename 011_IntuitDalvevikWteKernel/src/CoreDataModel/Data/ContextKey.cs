/*
 * A string key wrapped in a class. GenerateKey produces a new GUID string in upper case. Implicit
 * conversions let strings and keys be used interchangeably, and a null key converts to a null
 * string. Equality is not overridden, so two keys holding the same string are different objects to
 * == and Equals.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{
    public class ContextKey
    {
        private string myKey;
        
        public string Key
        {
             get { return myKey; }
             set { myKey = value; }
        }

        public static ContextKey GenerateKey()
        {
            ContextKey key = new ContextKey();
            // The default GUID format gives 32 hex digits in groups separated by four hyphens.
            // Upper-casing it makes every generated key consistent in case.
            key.Key = Guid.NewGuid().ToString().ToUpper(CultureInfo.CurrentCulture);
            return key;
        }

        #region Operator Overloads

        /// <summary>
        /// A null string produces a non-null ContextKey whose Key is null.
        /// </summary>
        public static implicit operator ContextKey(string newValue)
        {
            ContextKey key = new ContextKey();
            key.Key = newValue;
            return key;
        }

        public virtual void FromString(string newValue)
        {
            Key = newValue;
        }

        #endregion

        public static implicit operator string(ContextKey key)
        {
            if (key != null)
            {
                return key.Key;
            }

            return null;
        }

        public override string ToString()
        {
            return Key;
        }
    }
}
