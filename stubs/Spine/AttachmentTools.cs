// Stand-in for spine-unity's attachment tools (Spine.Unity.Modules.AttachmentTools): skin cloning and "repacking" without textures.
using UnityEngine;

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AttachmentCloneExtensions
    {
        /// <summary>A copy of the attachment that draws the given sprite with the given material.</summary>
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial, bool premultiplyAlpha = true, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false)
        {
            Attachment clone = o.Copy();
            clone.Sprite = sprite;
            clone.Material = sourceMaterial;
            return clone;
        }
    }

    public static class SkinUtilities
    {
        public static Skin GetClone(this Skin original)
        {
            return original == null ? null : original.Clone(original.Name);
        }

        public static void RemoveAttachment(this Skin skin, int slotIndex, string keyName)
        {
            skin.RemoveAttachment(slotIndex, keyName);
        }
    }

    public static class AtlasUtilities
    {
        /// <summary>A clone of the skin under the new name, with a blank atlas texture and a copy of the material.</summary>
        public static Skin GetRepackedSkin(this Skin o, string newName, Material materialPropertySource, out Material outputMaterial, out Texture2D outputTexture, int maxAtlasSize = 1024, int padding = 2, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipmaps = false, bool useOriginalNonrenderables = true)
        {
            outputTexture = new Texture2D(maxAtlasSize, maxAtlasSize, textureFormat, mipmaps) { name = newName };
            outputMaterial = materialPropertySource != null ? new Material(materialPropertySource) : new Material((Shader)null);
            outputMaterial.name = newName;
            return o.Clone(newName);
        }

        /// <summary>Nothing is cached between repacks here, so there is nothing to clear.</summary>
        public static void ClearCache() { }
    }
}
