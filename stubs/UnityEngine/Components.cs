// Unity engine stand-in (not Unity): rendering, UI, event and animation components as plain holders of
// the values the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    /// <summary>Holds the bytes that came; nothing is decoded.</summary>
    public class Texture2D : Texture
    {
        public byte[] bytes;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public int cullingMask = -1;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.go.tag == "MainCamera"); }
        }
    }

    public class Renderer : Component
    {
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset;
        /// <summary>
        /// Unity's material getter returns the renderer's own copy, made on first access; here it
        /// is a plain field that stays null until set.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { }
    public class CanvasRenderer : Component
    {
        public float alpha = 1;
        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
        /// <summary>
        /// Always reports success here; Unity's Play returns false when there is no clip to play.
        /// </summary>
        public bool Play() { return isPlaying = true; }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1;
    }

    public class Scrollbar : MonoBehaviour, EventSystems.IBeginDragHandler
    {
        public float value;
        public bool dragging;
        public virtual void OnBeginDrag(EventSystems.PointerEventData eventData) { dragging = true; }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}
