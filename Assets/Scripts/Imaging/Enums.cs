/*
 * Declares serializable enumerations of mode and quality options for image effects: edge
 * detection, antialiasing, color correction, bokeh, sun shafts, bloom, lens flare and depth of
 * field.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public enum EdgeDetectMode
{
    TriangleDepthNormals = 0,
    RobertsCrossDepthNormals = 1,
    SobelDepth = 2,
    SobelDepthThin = 3,
}

[Serializable]
public enum AAMode
{
    FXAA2 = 0,
    FXAA3Console = 1,
    FXAA1PresetA = 2,
    FXAA1PresetB = 3,
    NFAA = 4,
    SSAA = 5,
    DLAA = 6,
}

[Serializable]
public enum ColorCorrectionMode
{
    Simple = 0,
    Advanced = 1,
}

/// <summary>
/// Numbering starts at 1, and BackgroundAndForeground is 3, the sum of Background (1) and
/// Foreground (2).
/// </summary>
[Serializable]
public enum BokehDestination
{
    Background = 1,
    Foreground = 2,
    BackgroundAndForeground = 3,
}

[Serializable]
public enum SunShaftsResolution
{
    Low = 0,
    Normal = 1,
    High = 2,
}

[Serializable]
public enum ShaftsScreenBlendMode
{
    Screen = 0,
    Add = 1,
}

[Serializable]
public enum BloomScreenBlendMode
{
    Screen = 0,
    Add = 1,
}

[Serializable]
public enum HDRBloomMode
{
    Auto = 0,
    On = 1,
    Off = 2,
}

[Serializable]
public enum TweakMode34
{
    Basic = 0,
    Complex = 1,
}

[Serializable]
public enum LensflareStyle34
{
    Ghosting = 0,
    Anamorphic = 1,
    Combined = 2,
}

[Serializable]
public enum Dof34QualitySetting
{
    OnlyBackground = 1,
    BackgroundAndForeground = 2,
}

/// <summary>
/// Values are 1, 2 and 4 rather than consecutive, so a cast to int gives these numbers, not
/// positions.
/// </summary>
[Serializable]
public enum DofBlurriness
{
    Low = 1,
    High = 2,
    VeryHigh = 4,
}

/// <summary>
/// High has the smallest number (2) and Low the largest (4).
/// </summary>
[Serializable]
public enum DofResolution
{
    High = 2,
    Medium = 3,
    Low = 4,
}
