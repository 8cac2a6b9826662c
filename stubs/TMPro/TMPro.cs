// Stand-in for the TextMeshPro UI types the scripts use (stubs/, not the package's code): TMP_Text and
// TextMeshProUGUI keep their text, TMP_Dropdown its selected index.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : UnityEngine.UI.Selectable
    {
        public int value;
    }
}
