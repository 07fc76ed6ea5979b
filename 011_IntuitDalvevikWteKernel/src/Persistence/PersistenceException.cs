namespace Intuit.Dalvevik.Wte.Kernel.Persistence {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Indicates that a section cannot be persisted as given.
    /// Deriving from <see cref="CwtePersistenceException"/>.
    /// </summary>
    [Serializable]
    public class PersistenceException : CwtePersistenceException {
        public PersistenceException(string message)
            : base(message) {
        }

        protected PersistenceException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
