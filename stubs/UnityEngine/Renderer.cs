// Stand-in for UnityEngine.Renderer, a plain holder: its materials and property blocks (the whole
// renderer's and each material's) keep what the scripts set; nothing is drawn. It is visible while
// its bounds overlap an enabled camera's view, and gets OnBecameVisible and OnBecameInvisible when
// that changes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        private readonly Dictionary<int, MaterialPropertyBlock> materialBlocks = new Dictionary<int, MaterialPropertyBlock>();
        private Material instance;

        [field: SerializeField] public bool enabled { get; set; } = true;

        /// <summary>One material slot, as a new renderer has.</summary>
        [SerializeField] private Material[] m_Materials = new Material[1];

        public Material sharedMaterial
        {
            get => m_Materials.Length == 0 ? null : m_Materials[0];
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        /// <summary>A copy of the material slots.</summary>
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = (Material[])value.Clone();
        }

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial != null && instance != sharedMaterial)
                {
                    instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    sharedMaterial = instance;
                }
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }

        public bool isVisible { get; private set; }

        /// <summary>World bounds; a renderer without a shape is a point at its position.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyFrom(block);

        public void SetPropertyBlock(MaterialPropertyBlock properties) => block.CopyFrom(properties);

        /// <summary>The block of the material at that index (empty until one is set).</summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) =>
            properties.CopyFrom(materialBlocks.TryGetValue(materialIndex, out MaterialPropertyBlock kept) ? kept : new MaterialPropertyBlock());

        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            var kept = new MaterialPropertyBlock();
            kept.CopyFrom(properties);
            materialBlocks[materialIndex] = kept;
        }

        internal static void UpdateVisibility()
        {
            var components = Engine.LiveComponents(true).ToList();
            var views = components.OfType<Camera>().Where(c => c.isActiveAndEnabled).Select(c => c.ViewRect).ToList();
            foreach (Renderer renderer in components.OfType<Renderer>())
            {
                Bounds b = renderer.bounds;
                var area = new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
                bool visible = renderer.enabled && renderer.gameObject.activeInHierarchy && views.Any(v => v.Overlaps(area));
                if (visible == renderer.isVisible) continue;
                renderer.isVisible = visible;
                Engine.SendToObject(renderer.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }
}
