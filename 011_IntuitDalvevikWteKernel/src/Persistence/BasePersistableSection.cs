/*
 * A serializable wrapper that pairs an object of type T with a formatter, which writes the object
 * in Serialize and reads it back in Deserialize. The default formatter is GenericBinaryFormatter.
 * The public constructors reject a T that is not serializable by throwing PersistenceException.
 * The protected constructor skips that check and leaves the object at its default value. The
 * section argument is ignored here, but both methods are virtual for subclasses. Dirty has a
 * protected setter and is never changed by this class.
 */
using System;
using System.IO;
using Intuit.Dalvevik.Map.SerializationEx;
using Intuit.Dalvevik.Wte.Kernel.Persistence.Data;

namespace Intuit.Dalvevik.Wte.Kernel.Persistence
{
    [Serializable()]
    public class BasePersistableSection<T> : IPersistableSection
    {
        private IGenericFormatter myFormatter;
        public IGenericFormatter Formatter
        {
            get { return myFormatter; }
            set { myFormatter = value; }
        }


        private T mySerializableObject;
        public T SerializableObject
        {
            get { return mySerializableObject; }
            set { mySerializableObject = value; }
        }

        private bool myDirty;
        public bool Dirty
        {
            get { return myDirty; }
            protected set { myDirty = value; }
        }

        protected BasePersistableSection()
        {
            myFormatter = new GenericBinaryFormatter();
        }

        public BasePersistableSection(T serializableObject)
            : this(serializableObject, new GenericBinaryFormatter())
        {
        }

        /// <summary>
        /// The formatter is stored as passed. A null formatter is accepted here and fails only
        /// later, when Serialize or Deserialize dereferences it.
        /// </summary>
        public BasePersistableSection(T serializableObject, IGenericFormatter formatter)
        {
            // IsSerializable reflects the type's Serializable marking. The check runs before
            // anything is stored, so a rejected type leaves no partly built state.
            if (!typeof(T).IsSerializable)
            {
                throw new PersistenceException(typeof(T).FullName + " is not serializable");
            }

            SerializableObject = serializableObject;
            myFormatter = formatter;
        }

        #region IPersistable

        /// <summary>
        /// Part of IPersistable interface.
        /// </summary>
        public virtual void Deserialize(Stream iStream, SectionContext section)
        {
            // Replaces the held object with whatever the formatter reads from the stream's current
            // position.
            SerializableObject = Formatter.Deserialize<T>(iStream);
        }

        /// <summary>
        /// Part of IPersistable interface.
        /// </summary>
        public virtual void Serialize(Stream oStream, SectionContext section)
        {
            Formatter.Serialize(oStream, SerializableObject);
        }

        #endregion
    }
}
