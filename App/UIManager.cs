/*
 * Lazily creates one shared instance holding screen metrics and a stack of modal layers. Dialogs
 * push and pop their transforms. Each change enables only the ControlBase components under the top
 * layer, or all of them when the stack is empty. CanReceiveEvents applies the same top-layer test
 * for callers such as the Escape handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager
{
    public bool ignoreTouches = false;

    /// <summary>
    /// CM_TO_INCH is the reciprocal of INCH_TO_CM: 1 / 2.54 ≈ 0.3937.
    /// </summary>
    public const float CM_TO_INCH = 0.393700787f;
    public const float INCH_TO_CM = 2.54f;
    public const float PIXELS_TO_METERS = 100f / 384f;

    public float dpi;
    public float deviceSize;
    public float touchRadius;
    public float touchRadiusInPixels;
    
    private static UIManager _inst = null;
    private float _aspectRatio;

    private List<Transform> layers = new List<Transform>();

    public static UIManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new UIManager();
                _inst.dpi = Screen.dpi;
                // Screen.dpi reports 0 when the platform can't tell, so 72 is used to keep the
                // divisions below finite.
                if (_inst.dpi == 0)
                    _inst.dpi = 72.0f;
                // This is the screen diagonal in inches. At 1024x768 and 132 dpi it is 1280 / 132
                // ≈ 9.7.
                _inst.deviceSize = Mathf.Sqrt(Screen.height * Screen.height + Screen.width * Screen.width) / _inst.dpi;
                _inst.touchRadius = 0.75f;
                // A touch radius of 0.75 cm becomes 0.75 × 0.3937 × dpi pixels, about 21.3 pixels
                // at 72 dpi.
                _inst.touchRadiusInPixels = _inst.touchRadius * CM_TO_INCH * _inst.dpi;
                _inst._aspectRatio = Screen.width / (float)Screen.height;
            }
            return _inst;
        }
    }

    public float aspectRatio
    {
        get
        {
            return _aspectRatio;
        }
    }

    public static float PIXELS_TO_METERS_REAL() {
        Camera cam = Camera.main;
        return (cam.orthographicSize / 683);
    }

    public static void PushLayer(Transform layer)
    {
        inst.layers.Add(layer);
        inst.UpdateLayer();
    }

    public static void PopLayer(Transform layer)
    {
        // Removes the first occurrence of this transform, so popping a layer that isn't on top
        // just removes it from the stack.
        inst.layers.Remove(layer);
        inst.UpdateLayer();
    }

    public static bool IsLayerExists()
    {
        return inst.layers.Count > 0;
    }

    private void UpdateLayer()
    {
        Transform currentLayer = CurrentLayer();
        ControlBase[] _allcontrols = (ControlBase[])MonoBehaviour.FindObjectsOfType(typeof(ControlBase));
        foreach (ControlBase c in _allcontrols)
        {
            if (currentLayer == null)
            {
                c.enabled = true;
            }
            else
            {
                // IsChildOf is also true for the layer's own transform, so controls on the layer
                // root stay enabled.
                c.enabled = c.transform.IsChildOf(currentLayer);
            }
        }
    }

    private Transform CurrentLayer()
    {
        if (layers.Count > 0)
        {
            return layers[layers.Count - 1];
        }
        return null;
    }

    private bool DoCanReceiveEvents(Transform layer)
    {
        Transform currentLayer = CurrentLayer();
        if (currentLayer == null)
        {
            return true;
        }
        if (layer == currentLayer || layer.IsChildOf(currentLayer))
        {
            return true;
        }
        return false;
    }

    public static bool CanReceiveEvents(Transform layer)
    {
        return inst.DoCanReceiveEvents(layer);
    }

    public static Vector2 SpriteSize(tk2dBaseSprite sp)
    {
        Vector2 size;
        // Sliced sprites size themselves from dimensions × texel size × scale. For example,
        // dimensions (20, 10) with texel size 0.01 and scale 1 give 0.2 by 0.1. Other sprites use
        // their untrimmed bounds.
        if (sp is UISlicedSprite)
        {
            UISlicedSprite ssp = (UISlicedSprite)sp;
            size = ssp.GetCurrentSpriteDef().texelSize;
            size.x = ssp.dimensions.x * size.x * ssp.scale.x;
            size.y = ssp.dimensions.y * size.y * ssp.scale.y;
        }
        else if (sp is tk2dSlicedSprite)
        {
            tk2dSlicedSprite ssp = (tk2dSlicedSprite)sp;
            size = ssp.GetCurrentSpriteDef().texelSize;
            size.x = ssp.dimensions.x * size.x * ssp.scale.x;
            size.y = ssp.dimensions.y * size.y * ssp.scale.y;
        }
        else
            size = sp.GetUntrimmedBounds ().size;

        return size;
    }
}
