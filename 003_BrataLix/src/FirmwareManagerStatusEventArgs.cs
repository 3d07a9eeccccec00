/*
 * Carries a firmware-manager message type plus an optional text message and an arbitrary object to
 * event handlers; the one-argument constructor fills in an empty string and a null object.
 */
using System;


namespace BrataLix
{
    public class FirmwareManagerStatusEventArgs : EventArgs
    {
           private FirmwareManagerMessageType messageType;
           private string message;
           private object obj;

           public FirmwareManagerStatusEventArgs(FirmwareManagerMessageType s) : this(s, "", null) { }
           public FirmwareManagerStatusEventArgs(FirmwareManagerMessageType s, string msg, object o)
           {
                messageType = s;
                message = msg;
                obj = o;
           }

           public FirmwareManagerMessageType MessageType { get { return messageType; } }
           public string Message { get { return message; } }
           /// <summary>
           /// Untyped payload; handlers must cast it according to MessageType.
           /// </summary>
           public object Object { get { return obj; } }
    }
}
