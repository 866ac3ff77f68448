// Stand-in for TMPro.TextMeshProUGUI and TextMeshPro: the canvas and the world-space text components.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
