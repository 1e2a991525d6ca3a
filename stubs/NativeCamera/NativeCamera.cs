// Stand-in for the NativeCamera plugin (no device camera here): loads an image file that is already on disk.
using System.IO;
using UnityEngine;

public static class NativeCamera
{
    // The image at `imagePath` as a texture, or null when there is no such file or it is not an image.
    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false)
    {
        if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath)) return null;
        var texture = new Texture2D(2, 2);
        return texture.LoadImage(File.ReadAllBytes(imagePath)) ? texture : null;
    }
}
