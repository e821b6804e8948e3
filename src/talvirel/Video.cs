/// <summary>
/// A struct holding private time and peak values, plus the four VRVideoMode values.
/// </summary>
internal struct Video
{
    private float time;
    private float peak;
}

namespace talvirel
{
    public enum VRVideoMode
    {
        LEFT,
        RIGHT,
        TOP,
        BOTTOM
    }
}
