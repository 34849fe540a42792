// Stand-in for UnityEngine.EventSystems: the EventSystem, the latest one enabled being the current one
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable()
        {
            current = this;
        }
    }
}
