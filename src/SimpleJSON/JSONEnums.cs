/*
 * Names the two JSON container kinds and two text layouts.
 */
namespace SimpleJSON
{
    public enum JSONContainerType
    {
        Array = 0,
        Object = 1
    }

    public enum JSONTextMode
    {
        Compact = 0,
        Indent = 1
    }
}
