/*
 * Interpolation modes: None, Linear and SplineBased, stored as 0, 1 and 2.
 */
namespace Xclna.Xna.Animation
{
    public enum InterpolationMethod : int
    {
        None = 0,
        Linear = 1,
        SplineBased = 2,
    }
}
