// Cardboard SDK stand-in (a device, not the SDK): the members the scripts call. The host raises the
// headset's back button through Cardboard.SDK.PressBackButton.
using System;
using UnityEngine;

public class Cardboard
{
    public static Cardboard SDK { get; } = new Cardboard();

    public event Action OnBackButton;

    public void PressBackButton()
    {
        if (OnBackButton != null) OnBackButton();
    }
}

public class CardboardHead : MonoBehaviour
{
    public bool trackRotation = true;
    public bool trackPosition = true;
}

public class StereoController : MonoBehaviour
{
    public void UpdateStereoValues() { }
}

public class GazeInputModule : MonoBehaviour
{
    /// <summary>The pointer that gaze input drives; the host calls its OnGaze... methods.</summary>
    public static ICardboardPointer cardboardPointer;
}
