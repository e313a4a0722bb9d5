// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the uGUI Text label, and one type in each of the other two, whose namespaces the game's using lines name.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
}
