// Stand-in for Unity's UI Graphic, Text, Image and RawImage (stubs/, not Unity's code): nothing is drawn;
// each keeps the colour, text or texture the scripts set so the host and tests can read them.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
