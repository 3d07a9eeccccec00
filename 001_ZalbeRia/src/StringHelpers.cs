/*
 * Declares an empty class whose constructor does no work.
 */
using std;

class StringHelpers
{
    public StringHelpers()
    {
        
    }
}
