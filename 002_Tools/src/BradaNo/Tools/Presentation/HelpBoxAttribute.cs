/*
 * Field attribute carrying a message and its severity, Info or Warning. It holds only data, and
 * any help box is drawn by a property drawer that reads these two fields.
 */
using UnityEngine;

namespace BradaNo.Tools.Presentation
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HelpBoxAttribute : PropertyAttribute
    {
        public string message;
        public MessageType messageType;
        public HelpBoxAttribute (string message, MessageType messageType)
        {
            this.message = message;
            this.messageType = messageType;
        }

        public enum MessageType
        {
            Info, //!< Something users should know. They can probably ignore it.
            Warning //!< Something users should read.  Their game will behave incorrectly if the read the message and ignore it.
        }
    }
}
