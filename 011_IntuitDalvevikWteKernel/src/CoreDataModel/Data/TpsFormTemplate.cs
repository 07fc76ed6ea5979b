/*
 * Value-type record of form metadata whose equality and hash code use Id alone, so FullName and
 * ShortName are ignored. The == and != operators delegate to Equals.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{
    public struct TpsFormTemplate
    {
        private string myId;
        public string Id
        {
            get { return myId; }
            set { myId = value; }
        }

        private string myFullName;
        public string FullName
        {
            get { return myFullName; }
            set { myFullName = value; }
        }

        private string myShortName;
        public string ShortName
        {
            get { return myShortName; }
            set { myShortName = value; }
        }

        /// <summary>
        /// Null and other types give false, and two null Ids give true. Otherwise the Ids are
        /// compared ordinally and case-sensitively, so "F1" differs from "f1".
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!obj.GetType().Equals(typeof(TpsFormTemplate)))
            {
                return false;
            }

            if (myId == null && ((TpsFormTemplate)obj).myId == null)
            {
                return true;
            }

            if (myId == null || !myId.Equals(((TpsFormTemplate)obj).myId))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Zero for a null Id keeps the hash consistent with Equals.
            return myId == null ? 0 : myId.GetHashCode();
        }

        public static bool operator ==(TpsFormTemplate obj1, TpsFormTemplate obj2)
        {
            return obj1.Equals(obj2);
        }

        public static bool operator !=(TpsFormTemplate obj1, TpsFormTemplate obj2)
        {
            return !obj1.Equals(obj2);
        }
    }
}
