// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, SpriteRenderer, MeshFilter):
// values held (materials with per-renderer copies like Unity, property blocks copied on set, world
// bounds from the mesh or sprite and the transform); nothing is drawn.
using System;
using UnityEngine.Rendering;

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

        /// <summary>Nothing is culled here: visible while enabled on an active object.</summary>
        public bool isVisible => isEnabled && gameObject != null && gameObject.activeInHierarchy;

        public int sortingOrder { get; set; }

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public bool receiveShadows { get; set; } = true;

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

        public Material[] sharedMaterials
        {
            get => (Material[])materialList.Clone();
            set => materialList = value == null ? new Material[0] : (Material[])value.Clone();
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
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                var list = (Material[])materialList.Clone();
                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = OwnCopy(list[i]);
                }
                materialList = list;
                return (Material[])list.Clone();
            }
            set => sharedMaterials = value;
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

        public bool HasPropertyBlock() => block != null && !block.IsEmpty;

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

        /// <summary>The world-space box around the local bounds of what this renderer shows.</summary>
        public Bounds bounds
        {
            get
            {
                var t = transform;
                if (!TryGetLocalBounds(out var local))
                {
                    return new Bounds(t.position, Vector3.zero);
                }
                var c = local.center;
                var e = local.extents;
                Bounds result = default;
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3(
                        c.x + ((i & 1) == 0 ? -e.x : e.x),
                        c.y + ((i & 2) == 0 ? -e.y : e.y),
                        c.z + ((i & 4) == 0 ? -e.z : e.z));
                    var world = t.TransformPoint(corner);
                    if (i == 0)
                    {
                        result = new Bounds(world, Vector3.zero);
                    }
                    else
                    {
                        result.Encapsulate(world);
                    }
                }
                return result;
            }
        }

        internal virtual bool TryGetLocalBounds(out Bounds local)
        {
            local = default;
            return false;
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override bool TryGetLocalBounds(out Bounds local)
        {
            var mesh = GetComponent<MeshFilter>()?.sharedMesh;
            local = mesh != null ? mesh.bounds : default;
            return mesh != null;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        internal override bool TryGetLocalBounds(out Bounds local)
        {
            local = sprite != null ? sprite.bounds : default;
            return sprite != null;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>This filter's own copy of the shared mesh, made on first use as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh { instanceOwner = this };
                }
                else if (sharedMesh.instanceOwner != this)
                {
                    var copy = sharedMesh.CopyAsInstance();
                    copy.instanceOwner = this;
                    sharedMesh = copy;
                }
                return sharedMesh;
            }
            set => sharedMesh = value;
        }
    }
}
