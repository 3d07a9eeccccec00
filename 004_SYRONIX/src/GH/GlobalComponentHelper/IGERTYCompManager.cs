/*
 * Lets components expose a uniqueness flag plus registered and pending-registration names.
 */
using System.Collections.Generic;

namespace SYRONIX.GH.GlobalComponentHelper
{
    public interface IGERTYCompManager
    {
        bool IsUnique { get; set; }

        List<string> Registered { get; set; }

        List<string> ToRegister { get; }
    }
}
