// Stand-in for Unity's renderers (plain: enabled, material and bounds; nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        Material current;
        bool instanced;
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        public Material sharedMaterial
        {
            get { return current; }
            set
            {
                current = value;
                instanced = false;
            }
        }

        public Material material
        {
            get
            {
                if (!instanced && current != null)
                {
                    current = new Material(current) { name = current.name + " (Instance)" };
                    instanced = true;
                }
                return current;
            }
            set
            {
                current = value;
                instanced = true;
            }
        }

        /// <summary>
        /// Here world bounds move the centre and scale the size but ignore rotation, whereas
        /// Unity's bounds grow to enclose the rotated box.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(localBounds.center), Vector3.Scale(localBounds.size, transform.lossyScale)); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }
}
