/*
 * Holds a pointer to a native lookup map, which only an internal constructor supplies.
 */
using WeldSDK;
using WeldSDK.Emulation;
using WeldSDK.Formatters;

namespace BrataLix
{
    public class LookUpTable
    {
        unsafe NativeLookupMap *pMap;

        internal unsafe LookUpTable(NativeLookupMap *map)
        {
            pMap = map;
        }
    }
}
