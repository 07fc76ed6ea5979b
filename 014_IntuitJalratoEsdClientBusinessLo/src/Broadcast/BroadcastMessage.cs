using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
    /// <summary>
    /// Base message that is sent over UDP for broadcast communication. Serializes itself, and so is protected from serialization data version conflicts
    /// 
    /// Note: This class is meant to support simple "DTO" objects.  It does not support any object other than strings or objects that inherit from this class.
    /// </summary>
    public abstract class BroadcastMessage
    {
        private static ClientLogger mLog = ClientLogger.GetInstance(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// A new value for each instance, replaced by the sender's value when deserialized.
        /// </summary>
        private string mMessageId = Guid.NewGuid().ToString();
        private string mTransactionId;
        private string mMachineName;
        private Version mMinimumSupportedClientVersion = new Version(1, 0, 0, 0);
        /// <summary>
        /// -1 means not yet assigned. BroadcastClient.Send sets it to the listening port before
        /// serializing.
        /// </summary>
        private int mResponsePort = -1;
        /// <summary>
        /// Version of the assembly that contains BroadcastMessage, not of the derived message's
        /// assembly.
        /// </summary>
        private string mAssemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

        // This is a placeholder if in future we make changes to the message format
        private string mBroadcastMessageVersion = "1.0";
        /// <summary>
        /// Marks the end of the base fields. Readers skip everything up to it, so base fields added
        /// before it by a newer sender are ignored by older readers. No field value may equal this
        /// string.
        /// </summary>
        private string mDerivedDelimiter = @"\&/";

        /// <summary>
        /// Default Constructor
        /// </summary>
        protected BroadcastMessage()
        {
            mTransactionId = Guid.NewGuid().ToString();
            mMachineName = NetworkUtilities.GetMachineName();
        }

        /// <summary>
        /// Constructor for when the request has already been assigned a transaction id
        /// </summary>
        /// <param name="transactionId"></param>
        protected BroadcastMessage(string transactionId)
        {
            mTransactionId = transactionId;
            mMachineName = NetworkUtilities.GetMachineName();
        }

        /// <summary>
        /// A unique identifier for this specific request transaction
        /// </summary>
        public string TransactionId
        {
            get { return mTransactionId; }
        }

        /// <summary>
        /// A unique identifier for this specific message
        /// </summary>
        public string MessageId
        {
            get { return mMessageId; }
        }

        /// <summary>
        /// The machine name from which this request is being sent
        /// </summary>
        public string MachineName
        {
            get { return mMachineName; }
            set { mMachineName = value; }
        }

        /// <summary>
        /// The minimum supported client version for this request
        /// </summary>
        public Version MinimumSupportedClientVersion
        {
            get { return mMinimumSupportedClientVersion; }
        }

        /// <summary>
        /// The port on which the requesting client is listening for responses
        /// </summary>
        internal int ResponsePort
        {
            get { return mResponsePort; }
            set { mResponsePort = value; }
        }

        /// <summary>
        /// The assembly version of the client
        /// </summary>
        public string AssemblyVersion
        {
            get { return mAssemblyVersion; }
            set { mAssemblyVersion = value; }
        }

        /// <summary>
        /// Serializes this class into a byte array so that it can be sent over the wire
        /// </summary>
        /// <returns></returns>
        public byte[] ToByteArray()
        {
            Log();

            // Wire format: assembly name, type name, base fields, delimiter, derived fields, each
            // followed by '|'. For example, items A, T and 1.0 become "A|T|1.0|".
            Queue<string> stream = new Queue<string>();

            var type = this.GetType();
            stream.Enqueue(type.Assembly.GetName().Name);
            stream.Enqueue(type.ToString());

            Serialize(stream);

            string message = "";
            while (stream.Count > 0)
            {
                string item = stream.Dequeue();
                message = message + item + "|";
            }

            // ASCII turns any non-ASCII character into '?'. A value containing '|' would split
            // into two items on receipt, so fields must be plain ASCII without '|'.
            var bytes = Encoding.ASCII.GetBytes(message);
            mLog.Debug("Message Length = " + bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Deserializes the given byte array into a broadcast message
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        internal static BroadcastMessage GetFromByteArray(byte[] bytes)
        {
            string message = Encoding.ASCII.GetString(bytes);
            // The trailing '|' yields one final empty item, which stays in the queue after
            // DeserializeObjectData reads its fields. Too few items make Dequeue throw
            // InvalidOperationException.
            string[] items = message.Split('|');
            Queue<string> stream = new Queue<string>(items);

            var assemblyName = stream.Dequeue();
            var typeName = stream.Dequeue();
            mLog.Info("Deserializing " + assemblyName + "," + typeName);

            var result = BroadcastFactory.GetMessage(typeName, assemblyName);
            result.Deserialize(stream);
            result.Log();

            return result;
        }

        /// <summary>
        /// Serializes all the fields from this class plus all its children
        /// </summary>
        /// <param name="stream"></param>
        private void Serialize(Queue<string> stream)
        {
            // These next 8 are Level 1 children of the BroadcastMessage
            stream.Enqueue(mBroadcastMessageVersion);
            stream.Enqueue(mMachineName);
            stream.Enqueue(mMessageId);
            stream.Enqueue(mMinimumSupportedClientVersion.ToString());
            stream.Enqueue(mResponsePort.ToString());
            stream.Enqueue(mTransactionId);
            stream.Enqueue(mAssemblyVersion);
            // Anything added to the base format must go before this delimiter, at the same
            // position in Deserialize.
            stream.Enqueue(mDerivedDelimiter);

            // Call the child class to serialize its data
            SerializeObjectData(stream);
        }

        /// <summary>
        /// Deserializes the given stream into class fields
        /// </summary>
        /// <param name="stream"></param>
        private void Deserialize(Queue<string> stream)
        {
            // Deserialize Base Class Properties in the same order that they were seialized
            Version broadcastMessageVersion = new Version(stream.Dequeue());
            mMachineName = stream.Dequeue();
            mMessageId = stream.Dequeue();
            mMinimumSupportedClientVersion = new Version(stream.Dequeue());
            // Int32.Parse and the Version constructors throw on malformed text, so a corrupt
            // datagram fails here instead of leaving partial values.
            mResponsePort = Int32.Parse(stream.Dequeue());
            mTransactionId = stream.Dequeue();
            mAssemblyVersion = stream.Dequeue();

            // Dequeue the delimiter
            string next;

            // Discards any extra base fields a newer sender added. If the delimiter never appears,
            // Dequeue throws once the queue is empty.
            do
            {
                next = stream.Dequeue();
            } while (next != mDerivedDelimiter);


            DeserializeObjectData(stream);
        }

        /// <summary>
        /// Logs this class out to the log file
        /// </summary>
        private void Log()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Message Contents:");

            // Reads every public property through reflection, derived ones included. A getter that
            // throws is written into the log text instead of failing serialization.
            var properties = GetType().GetProperties();
            foreach (var property in properties)
            {
                try
                {
                    object value = property.GetValue(this, null);
                    if (value != null)
                    {
                        sb.AppendLine(property.Name + " = " + value.ToString());
                    }
                    else
                    {
                        sb.AppendLine(property.Name + " = " + "");
                    }
                }
                catch (Exception ex)
                {
                    sb.AppendLine(property.Name + " = " + "{ERROR: " + ex.Message + "}");
                }
            }
            mLog.Info(sb.ToString());
        }

        /// <summary>
        /// Serialize all properties specific to the derived class and its children
        /// </summary>
        /// <param name="stream"></param>
        protected abstract void SerializeObjectData(Queue<string> stream);

        /// <summary>
        /// Deserialize all properties specific to the derived class and its children
        /// </summary>
        /// <param name="stream"></param>
        protected abstract void DeserializeObjectData(Queue<string> stream);
    }
}
