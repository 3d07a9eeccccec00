/*
 * Marks a message kind whose MSG_ID is 13, adding nothing else.
 */
using SYRONIX.ABB_Helper;
using SYRONIX.ABB_Instructions;

namespace SYRONIX.Communication.Messages
{
    public class MESSAGE_FRM_PASS : COM_MSG
    {
        public override int MSG_ID => 13;
    }
}
