/*
 * Tags the object as 2D and adds it to dBase.SceneManager2D in the constructor, so every 2D
 * object, particle systems included, joins the 2D scene as soon as it is built.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#region header
/// <summary>
/// La clase cMovable2D es la base para crear movables 2D. Es prácticamente igual
/// que la clase cMovable3D, salvo que se registra en el gestor de escena 2D.
/// La mayor parte de su funcionalidad la hereda de cGenericMovable.
/// </summary>
#endregion
public class cMovable2D : cGenericMovable
{
    public cMovable2D(cBase baseVariable, int RQG2D, string movName) : base(baseVariable, RQG2D, movName)
    {
        MovableType = cMovableType.movable2D;
        dBase.SceneManager2D.AddMovable2D(this);
    }
}
