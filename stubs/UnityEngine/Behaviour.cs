// Stand-in for Unity's Behaviour: a component that can be enabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && owner != null) Engine.Refresh(mb);
            }
        }
    }
}
