// Stand-in for the Unity engine's UI and event-system namespaces: the game's files name them on using lines but call nothing in them, so each holds only its base type.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
}
