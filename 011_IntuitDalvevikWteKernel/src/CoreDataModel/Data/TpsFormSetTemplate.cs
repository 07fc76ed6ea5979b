/*
 * Value-type record of form-set metadata whose equality and hash code depend only on Id, so Title,
 * LongName and ShortName are ignored. The == and != operators both delegate to Equals. A default
 * instance has a null Id, so it equals any other instance whose Id is null.
 */
using System;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{

    public struct TpsFormSetTemplate
    {
        private string myId;
        public string Id
        {
            get { return myId; }
            set { myId = value; }
        }
        private string myTitle;
        public string Title
        {
            get { return myTitle; }
            set { myTitle = value; }
        }
        private string myLongName;
        public string LongName
        {
            get { return myLongName; }
            set { myLongName = value; }
        }
        private string myShortName;
        public string ShortName
        {
            get { return myShortName; }
            set { myShortName = value; }
        }

        /// <summary>
        /// Returns false for null and for any boxed type other than this struct. Two null Ids count
        /// as equal. Otherwise it uses string Equals, which is ordinal and case-sensitive, so Ids
        /// "A1" and "a1" differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!obj.GetType().Equals(typeof(TpsFormSetTemplate)))
            {
                return false;
            }

            if (myId == null && ((TpsFormSetTemplate)obj).myId == null)
            {
                return true;
            }

            if (myId == null || !myId.Equals(((TpsFormSetTemplate)obj).myId))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // A null Id hashes to 0, which matches Equals treating all null-Id instances as equal.
            return myId == null ? 0 : myId.GetHashCode();
        }

        public static bool operator ==(TpsFormSetTemplate obj1, TpsFormSetTemplate obj2)
        {
            return obj1.Equals(obj2);
        }

        public static bool operator !=(TpsFormSetTemplate obj1, TpsFormSetTemplate obj2)
        {
            return !obj1.Equals(obj2);
        }
    }
}
