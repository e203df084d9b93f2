using UnityEngine;

namespace TordeRel
{
    public static class RendererHelper
    {
        // Replaces the material in one slot of the renderer's materials.
        public static void SetMaterial(Renderer renderer, int index, Material material)
        {
            Material[] materials = renderer.materials;
            materials[index] = material;
            renderer.materials = materials;
        }
    }
}
