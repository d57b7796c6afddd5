// Stand-in for Unity's UnityEngine.UI.Graphic (plain; holds a colour, draws nothing).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
