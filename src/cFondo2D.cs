/*
 * A 2D background object: builds a cObject2D from the given mesh, position and scale, then assigns
 * the named texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cFondo2D : cObject2D
{
    // Konstruktor
    public cFondo2D(cBase baseVariable, SceneNode mainNode, string malla, string name, Vector2 pos, Vector2 sca, int RQG, bool dictionary)
        : base(baseVariable, mainNode, malla, pos, sca, true, RQG, dictionary)
    {
        TextureName = name;

    } // constructor
} // KLASS
