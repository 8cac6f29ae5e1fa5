/*
 * Skinning modes by bones per vertex: none, four, eight or twelve.
 */
namespace Xclna.Xna.Animation
{
    public enum SkinningType : int
    {
        None = 0,
        FourBonesPerVertex = 1,
        EightBonesPerVertex = 2,
        TwelveBonesPerVertex = 3,
    }
}
