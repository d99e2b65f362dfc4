/*
 * Reads every pixel of a texture's base level and logs each one to the console.
 */
using UnityEngine;

public class GetColor
{

    /// <summary>
    /// 获取图片的像素值
    /// </summary>
    /// <param name="tex"></param>
    /// <returns></returns>
    public static Color[] GetColors(Texture2D tex)
    {
        // GetPixels needs a readable texture. It returns rows from the bottom left, width times
        // height entries.
        Color[] colors = tex.GetPixels(0, 0, tex.width, tex.height);
        foreach (var c in colors)
        {
            Debug.Log(c);
        }

        return colors;
    }
}
