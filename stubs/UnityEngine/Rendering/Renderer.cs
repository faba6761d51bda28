// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, SpriteRenderer, MeshFilter):
// values held (materials with per-renderer copies like Unity, property blocks copied on set); nothing
// is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool isEnabled = true;
        Material[] materialList = new Material[0];
        ShaderProperties block;

        public bool enabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        public int sortingOrder { get; }

        public Material sharedMaterial
        {
            get => materialList.Length > 0 ? materialList[0] : null;
            set
            {
                var list = materialList.Length > 0 ? (Material[])materialList.Clone() : new Material[1];
                list[0] = value;
                materialList = list;
            }
        }

        /// <summary>This renderer's own copy of the first material, made on first use as Unity does.</summary>
        public Material material
        {
            get
            {
                if (materialList.Length == 0)
                {
                    materialList = new Material[1];
                }
                var list = (Material[])materialList.Clone();
                list[0] = OwnCopy(list[0]);
                materialList = list;
                return list[0];
            }
        }

        Material OwnCopy(Material m)
        {
            if (m == null)
            {
                // Missing art: a blank material that belongs to this renderer.
                return new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)", instanceOwner = this };
            }
            if (m.instanceOwner == this)
            {
                return m;
            }
            var copy = new Material(m) { instanceOwner = this };
            copy.name = m.name + " (Instance)";
            return copy;
        }

        /// <summary>Copies the block's values into the renderer (null clears them), as Unity does.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                block = null;
                return;
            }
            block = new ShaderProperties();
            block.CopyFrom(properties.properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (block == null)
            {
                dest.Clear();
                return;
            }
            dest.properties.CopyFrom(block);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
