namespace SYRONIX.Communication.Messages
{
    /// <summary>
    /// Base of the messages exchanged with the controller; each message type has its own id.
    /// </summary>
    public abstract class COM_MSG
    {
        public abstract int MSG_ID { get; }
    }
}
