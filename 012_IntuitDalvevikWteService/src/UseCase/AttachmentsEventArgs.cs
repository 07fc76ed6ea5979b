using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Turns the return's attachments option on or off (SetAttachmentsOption).
    /// </summary>
    public class AttachmentsEventArgs : EventArgs
    {
        public AttachmentsEventArgs(bool hasAttachments)
        {
            HasAttachments = hasAttachments;
        }

        public bool HasAttachments { get; private set; }
    }
}
