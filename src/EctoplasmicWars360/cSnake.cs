/*
 * A 2D background object built on cFondo2D with a fixed mesh and texture name; its other methods
 * have empty bodies, and GetBolaCoincideEnPos always returns false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EctoplasmicWars360
{
    public class cSnake : cFondo2D
    {
        public cSnake(cBase baseVariable, SceneNode mainNode, Vector2 pos, Vector2 sca, int RQG2D)
            : base(baseVariable, mainNode, "Otras/planoNormal", "spaceInvader", pos, sca, RQG2D, true)
        { }

        public void Activar(cMovable3D target)
        { }

        public bool GetBolaCoincideEnPos(Vector2 pos)
        { return false; }

        public void Reset()
        { }

        public void UpdateIA(cMovable3D target)
        { }
    }
}
