/*
 * Writes shader parameters for greyscale, greyscale multiplier, blink and color onto UI images,
 * renderers, materials or material property blocks. The bool greyscale overloads turn the flag
 * into 1 or 0 through GetGreyscaleValue; the float overloads pass the amount through unchanged.
 * Every setter does nothing when its target is null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Чёрно-белое изображение.</summary>
public static class Greyscale
{
    /// <summary>
    /// These strings must match the property names declared in the shaders these helpers are used
    /// with.
    /// </summary>
    public const string COLOR_MATERIAL_PROPERTY = "_Color";
    public const string GREYSCALE_MATERIAL_PROPERTY = "_GrayscaleAmount";
    public const string GREYSCALE_MULT_MATERIAL_PROPERTY = "_GrayscaleMultiplier";
    public const string BLINK_MATERIAL_PROPERTY = "_BlinkAmount";

    public static void SetGreyscale(Image image, bool value)
    {
        if (image != null)
        {
            // materialForRendering is the material the image actually draws with, including any
            // masking modification, so the value reaches what is shown on screen.
            SetGreyscale(image.materialForRendering, value);
        }
    }

    public static void SetGreyscale(Renderer ren, bool value)
    {
        if (ren != null)
        {
            // Reading Renderer.material gives this renderer its own material instance, so the
            // change does not spread to other renderers that share the original.
            SetGreyscale(ren.material, value);
        }
    }

    public static void SetGreyscale(Material mat, bool value)
    {
        if (mat != null)
        {
            mat.SetFloat(GREYSCALE_MATERIAL_PROPERTY, Greyscale.GetGreyscaleValue(value));
        }
    }

    /// <summary>
    /// The property block setters only fill the block. The caller must still assign the block to a
    /// renderer, and no material instance is created on this path.
    /// </summary>
    public static void SetColorPropertyBlock(MaterialPropertyBlock propBlock, Color color)
    {
        if (propBlock != null)
        {
            propBlock.SetColor(COLOR_MATERIAL_PROPERTY, color);
        }
    }

    public static void SetGreyscalePropertyBlock(MaterialPropertyBlock propBlock, float value)
    {
        if (propBlock != null)
        {
            propBlock.SetFloat(GREYSCALE_MATERIAL_PROPERTY, value);
        }
    }

    public static void SetGreyscalePropertyBlock(MaterialPropertyBlock propBlock, bool value)
    {
        Greyscale.SetGreyscalePropertyBlock(propBlock, Greyscale.GetGreyscaleValue(value));
    }

    public static void SetGreyscaleMultiplierPropertyBlock(MaterialPropertyBlock propBlock, float value)
    {
        if (propBlock != null)
        {
            propBlock.SetFloat(GREYSCALE_MULT_MATERIAL_PROPERTY, value);
        }
    }

    public static void SetBlinkPropertyBlock(MaterialPropertyBlock propBlock, float value)
    {
        if (propBlock != null)
        {
            propBlock.SetFloat(Greyscale.BLINK_MATERIAL_PROPERTY, value);
        }
    }

    public static void SetBlink(Renderer ren, float value)
    {
        if (ren != null)
        {
            Greyscale.SetBlink(ren.material, value);
        }
    }

    public static void SetBlink(Material mat, float value)
    {
        if (mat != null)
        {
            mat.SetFloat(BLINK_MATERIAL_PROPERTY, value);
        }
    }

    public static float GetGreyscaleValue(bool value)
    {
        return (value == true ? 1 : 0);
    }
}
