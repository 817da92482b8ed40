using UnityEngine;

public static class LayerMaskExtensions
{
    public static bool Match(this LayerMask layerMask, LayerMask otherLayerMask)
    {
        // True when the masks share at least one layer.
        return (layerMask.value & otherLayerMask.value) != 0;
    }

    public static bool Match(this LayerMask layerMask, GameObject gameObject)
    {
        return (layerMask.value & (1 << gameObject.layer)) != 0;
    }

    public static bool Match(this LayerMask layerMask, Component component)
    {
        return (layerMask.value & (1 << component.gameObject.layer)) != 0;
    }

    /// <summary>
    /// LayerMask is a struct, so it is passed by reference and the caller's mask gets the layers.
    /// </summary>
    public static void Add(this ref LayerMask layerMask, LayerMask addLayerMask)
    {
        layerMask.value |= addLayerMask.value;
    }

    /// <summary>
    /// Also by reference, so the caller's mask loses the layers.
    /// </summary>
    public static void Subtract(this ref LayerMask layerMask, LayerMask subtractLayerMask)
    {
        layerMask.value &= ~subtractLayerMask.value;
    }

    public static LayerMask Combine(this LayerMask layerMask, LayerMask combineLayerMask)
    {
        return layerMask.value | combineLayerMask.value;
    }

    /// <summary>
    /// Returns the index of the highest set bit. A mask of 0 or 1 gives 0, and 0b1000 gives 3.
    /// </summary>
    public static int GetLayerIndex(this LayerMask layerMask)
    {
        var index = 0;
        var v = layerMask.value;
        while (v > 1)
        {
            v >>= 1;
            index++;
        }

        return index;
    }
}
