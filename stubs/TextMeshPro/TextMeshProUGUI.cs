// Stand-in for TextMeshPro's TMPro.TextMeshProUGUI: a text of the UI.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
