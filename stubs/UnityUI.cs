// Stand-in for UnityEngine.UI (Text, Image, Canvas), UnityEngine.EventSystems and UnityEngine.SceneManagement.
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
		public Sprite sprite;
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}
}

// A C# namespace exists only with a type in it; the game names these two namespaces but calls nothing in them.
namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
