// Stand-in for TextMeshPro's TMPro.FontStyles: the styles of a text.
namespace TMPro
{
    [System.Flags]
    public enum FontStyles
    {
        Normal = 0,
        Underline = 4,
        SmallCaps = 32
    }
}
