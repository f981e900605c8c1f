// Stand-in for Unity's UI (UnityEngine.UI), which no registry serves: the state of an Image and a
// Text that src/ sets, for the host to read back. Nothing is drawn.
namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color (1, 1, 1, 1);
		public float fillAmount = 1;
	}

	public class Text : Behaviour {
		public string text = "";
	}
}
