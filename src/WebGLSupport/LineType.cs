/*
 * Three line modes: single line, or multi-line with submit or newline.
 */
namespace WebGLSupport
{
    public enum LineType
    {
        SingleLine,
        MultiLineSubmit,
        MultiLineNewline
    }
}
