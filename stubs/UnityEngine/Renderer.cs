// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer (Unity can't run here):
// draws nothing; it holds the materials that the game reads and swaps.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// The renderer's material slots. A renderer in a scene always has a material, so a blank
        /// one fills the single slot unless a prefab description gives the list (as objects with a
        /// "name").
        /// </summary>
        [SerializeField] private Material[] m_Materials = { new Material { name = "Default-Material" } };

        /// <summary>Copies this renderer made of shared materials through material/materials.</summary>
        private readonly List<Material> ownCopies = new List<Material>();

        /// <summary>The first slot's material asset itself: changing it changes every renderer that shares it.</summary>
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] materials = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                materials[0] = value;
                m_Materials = materials;
            }
        }

        /// <summary>A copy of the slot list; setting it replaces the slots (count included).</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        /// <summary>The first slot as this renderer's own copy (made on first use, named "... (Instance)"), as in Unity.</summary>
        public Material material
        {
            get { return m_Materials.Length > 0 ? OwnCopy(0) : null; }
            set { sharedMaterial = value; }
        }

        private Material OwnCopy(int index)
        {
            Material shared = m_Materials[index];
            if (shared == null || ownCopies.Contains(shared))
            {
                return shared;
            }
            Material copy = new Material(shared);
            copy.name = shared.name + " (Instance)";
            ownCopies.Add(copy);
            Material[] materials = (Material[])m_Materials.Clone();
            materials[index] = copy;
            m_Materials = materials;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
