// Stand-in for UnityEngine.UI Mask and GraphicRaycaster: plain renderer parts with nothing to do here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour { }

    public class BaseRaycaster : UIBehaviour { }

    public class GraphicRaycaster : BaseRaycaster { }
}
