// Stand-in for Unity's uGUI Button and UnityEvent (UnityEngine.UI, UnityEngine.Events) and the
// Standard Assets' ImageEffectBase: the listeners are kept and called; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEventBase
    {
        protected List<UnityAction> listeners = new List<UnityAction>();
        public void RemoveAllListeners() { listeners.Clear(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
    }
}

public class ImageEffectBase : UnityEngine.MonoBehaviour
{
    public UnityEngine.Shader shader;
    UnityEngine.Material m_Material;
    protected UnityEngine.Material material
    {
        get
        {
            // Made without the shader, unlike the Standard Assets class, which builds the material
            // from it.
            if (m_Material == null) m_Material = new UnityEngine.Material { name = "ImageEffect" };
            return m_Material;
        }
    }
    protected virtual void Start() { }
    protected virtual void OnDisable() { m_Material = null; }
}

namespace UnityEngine
{
    public class Shader : Object { }
}
