/*
 * Randomizes the colors of the game object's MeshComponent when the component starts or when the
 * Randomize verb is run. In ByObject mode it sets one tint on the whole component. In ByMesh mode
 * it draws one color and writes it into every vertex color. In ByVertex mode it draws a fresh
 * color for each vertex. The four mask flags choose which channels get a random value, and
 * minColor/maxColor give a per-channel range on a 0..255 scale. Every property setter and the
 * fast-access path store the new value and then call OnChanged.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.ComponentModel;
using Ixtarex.Aspects;
using Component = Ixtarex.Engine.Component;

namespace Game.Components.VFX;

class VertexColorRandomizerComponent : Component, IFastAccess
{
    /// <summary>
    /// Selects the branch of the switch in Randomize: one color for the object, one color for all
    /// vertices, or one color per vertex.
    /// </summary>
    public enum ColoringMode
    {
        ByObject = 0,
        ByMesh = 1,
        ByVertex = 2,
    }

    /// <summary>
    /// Mask flag for the first channel (X of the range vectors). When it is set, Randomize draws
    /// that channel between minColor.X and maxColor.X.
    /// </summary>
    private bool replaceRed;

    [Category("001.Mask")]
    public bool ReplaceRed
    {
        set
        {
            replaceRed = value;
            OnChanged();
        }
    }

    private bool replaceGreen;

    [Category("001.Mask")]
    public bool ReplaceGreen
    {
        set
        {
            replaceGreen = value;
            OnChanged();
        }
    }

    private bool replaceBlue;

    [Category("001.Mask")]
    public bool ReplaceBlue
    {
        set
        {
            replaceBlue = value;
            OnChanged();
        }
    }

    private bool replaceAlpha;

    [Category("001.Mask")]
    public bool ReplaceAlpha
    {
        set
        {
            replaceAlpha = value;
            OnChanged();
        }
    }

    /// <summary>
    /// Lower bound for each channel, in 0..255 units, because Randomize divides the truncated
    /// result by 255. Nothing checks that it is below maxColor, and NextFloat accepts either order.
    /// </summary>
    private Vector4 minColor;

    [Category("002.Range")]
    public Vector4 MinColor
    {
        set
        {
            minColor = value;
            OnChanged();
        }
    }

    private Vector4 maxColor;

    [Category("002.Range")]
    public Vector4 MaxColor
    {
        set
        {
            maxColor = value;
            OnChanged();
        }
    }
    
    private ColoringMode mode;

    [Category("003.Mode")]
    public ColoringMode Mode
    {
        set
        {
            mode = value;
            OnChanged();
        }
    }

    [Verb("Randomize")]
    public void Randomize()
    {
        // Without a game object Randomize does nothing.
        if (GameObject != null)
        {
            var objectRenderComponent = GameObject.GetComponent<MeshComponent>();
            switch (mode)
            {
                case ColoringMode.ByObject:
                {
                    var color = Vector4.Zero;
                    // An unmasked channel is set to 255, which becomes 1.0 after the division
                    // below. For example, with only red masked and a range of 0..255 drawn at 0.5,
                    // the result is 127.5, which becomes 127/255 ≈ 0.498 for red and 1.0 for the
                    // other channels.
                    color.X = replaceRed ? NextFloat(minColor.X, maxColor.X) : 255.0f;
                    color.Y = replaceGreen ? NextFloat(minColor.Y, maxColor.Y) : 255.0f;
                    color.Z = replaceBlue ? NextFloat(minColor.Z, maxColor.Z) : 255.0f;
                    color.W = replaceAlpha ? NextFloat(minColor.W, maxColor.W) : 255.0f;
                    // Color takes channels in 0..1, so each 0..255 value is divided by 255. The
                    // (int) casts truncate, e.g. 127.9 becomes 127.
                    var colorConverted = new Color((int)color.X / 255f, (int)color.Y / 255f, (int)color.Z / 255f, (int)color.W / 255f);
                    objectRenderComponent.Color = colorConverted;
                    break;
                }
                case ColoringMode.ByMesh:
                {
                    objectRenderComponent.UnsharedVertexAttribute(VertexAttributes.Color0);
                    // One color is drawn before the loop, so every vertex that gets a masked
                    // channel receives the same value.
                    var color = Vector4.Zero;
                    color.X = replaceRed ? NextFloat(minColor.X, maxColor.X) : 0.0f;
                    color.Y = replaceGreen ? NextFloat(minColor.Y, maxColor.Y) : 0.0f;
                    color.Z = replaceBlue ? NextFloat(minColor.Z, maxColor.Z) : 0.0f;
                    color.W = replaceAlpha ? NextFloat(minColor.W, maxColor.W) : 1.0f;

                    var mesh = objectRenderComponent;
                    // If the mesh has no vertex color array yet, one of VertexCount entries is
                    // created, so the loop has a slot for each vertex.
                    mesh.VertexColors = mesh.VertexColors ?? new Color[mesh.VertexCount];
                    for (var i = 0; i < mesh.VertexColors.Length; ++i)
                    {
                        var vertex = mesh.VertexColors[i];
                        var originalColorVector = new Vector4(vertex.R, vertex.G, vertex.B, vertex.A);

                        var n = Vector4.Zero;

                        // For each channel, n takes the drawn value when that channel is masked
                        // and the vertex's current component when it is not.
                        if (replaceRed ) n.X = color.X; else n.X = originalColorVector.X;
                        if (replaceGreen) n.Y = color.Y; else n.Y = originalColorVector.Y;
                        if (replaceBlue) n.Z = color.Z; else n.Z = originalColorVector.Z;
                        if (replaceAlpha) n.W = color.W; else n.W = originalColorVector.W;

                        var convertedColor = new Color((int)n.X / 255f, (int)n.Y / 255f, (int)n.Z / 255f, (int)n.W / 255f);

                        vertex = convertedColor;
                        mesh.VertexColors[i] = vertex;
                    }
                    // Set once, after every vertex color has been written, to mark the mesh's GPU
                    // data as changed.
                    mesh.GPUResourceDirty = true;
                    break;
                }
                case ColoringMode.ByVertex:
                {
                    objectRenderComponent.UnsharedVertexAttribute(VertexAttributes.Color0);
                    var color = Vector4.Zero;
                    var mesh = objectRenderComponent;
                    mesh.VertexColors = mesh.VertexColors ?? new Color[mesh.VertexCount];
                    for (var i = 0; i < mesh.VertexColors.Length; ++i)
                    {
                        // The draw happens inside the loop, so each vertex gets its own random
                        // values. This is the difference from ByMesh.
                        color.X = replaceRed ? NextFloat(minColor.X, maxColor.X) : 0.0f;
                        color.Y = replaceGreen ? NextFloat(minColor.Y, maxColor.Y) : 0.0f;
                        color.Z = replaceBlue ? NextFloat(minColor.Z, maxColor.Z) : 0.0f;
                        color.W = replaceAlpha ? NextFloat(minColor.W, maxColor.W) : 1.0f;

                        var vertex = mesh.VertexColors[i];

                        var originalColorVector = new Vector4(vertex.R, vertex.G, vertex.B, vertex.A);

                        var n = Vector4.Zero;

                        if (replaceRed) n.X = color.X; else n.X = originalColorVector.X;
                        if (replaceGreen) n.Y = color.Y; else n.Y = originalColorVector.Y;
                        if (replaceBlue) n.Z = color.Z; else n.Z = originalColorVector.Z;
                        if (replaceAlpha) n.W = color.W; else n.W = originalColorVector.W;

                        if (n.Equals(n))
                        {
                            var convertedColor = new Color((int)n.X / 255f, (int)n.Y / 255f, (int)n.Z / 255f, (int)n.W / 255f);

                            vertex = convertedColor;
                            mesh.VertexColors[i] = vertex;
                        }
                    }
                    mesh.GPUResourceDirty = true;
                    break;
                }    
            }
        }
    }
    
    /// <summary>
    /// A value drawn evenly between min and max from the game's shared random source.
    /// </summary>
    private static float NextFloat(float min, float max)
    {
        // For example, with min 50, max 100 and a random factor of 0.2, the result is 50 + 0.2 ×
        // 50 = 60.
        return min + GameRandom.NonDeterministic.NextFloat * (max - min);
    }

    /// <summary>
    /// Randomizes once when the component starts. Later calls come only through the Randomize verb.
    /// </summary>
    public override void OnStart()
    {
        Randomize();
    }

    #region FastAccessors
    private static Dictionary<FastTokenKey, int> __FastAccessMap;

    /// <summary>
    /// Token numbers follow the field order: 0–3 are the red, green, blue and alpha masks, 4 and 5
    /// are minColor and maxColor, and 6 is the mode. Any other token is ignored, and level is not
    /// read. The value must box the field's exact type, or the cast throws.
    /// </summary>
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
        switch (token)
        {
            case 0:
                replaceRed = ((bool)value);
                OnChanged();
            break;
            case 1:
                replaceGreen = ((bool)value);
                OnChanged();
            break;
            case 2:
                replaceBlue = ((bool)value);
                OnChanged();
            break;
            case 3:
                replaceAlpha = ((bool)value);
                OnChanged();
            break;
            case 4:
                minColor = ((Vector4)value);
                OnChanged();
            break;
            case 5:
                maxColor = ((Vector4)value);
                OnChanged();
            break;
            case 6:
                mode = ((ColoringMode)value);
                OnChanged();
            break;
        }
    }
    #endregion
}
