/*
 * Tags the object as 3D, adds it to dBase.SceneManager3D only when drawable is true, and holds an
 * optional SceneNode parent. CastShadows and Model default to false and null and ignore writes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// cMovable3D es la clase destinada a construir los movables 3D. Si es dibujable,
/// se registra en el gestor de escena 3D. Puede tener un SceneNode como padre.
/// </summary>
public class cMovable3D : cGenericMovable
{
    protected SceneNode parent;
    public cMovable3D(cBase baseVariable, int RQG, string movName, bool drawable) : base(baseVariable, RQG, movName)
    {
        MovableType = cMovableType.movable3D;
        if (drawable) dBase.SceneManager3D.AddMovable(this);
        parent = null;
    }

    public virtual void AddParent(SceneNode node)
    {
        // Only the first parent is kept; later calls are ignored once a parent is set.
        if (parent == null)
            parent = node;
    }
    public virtual SceneNode GetParent()
    {
        return parent;
    }
    public virtual bool CastShadows
    {
        get { return false; }
        set { }
    }
    public virtual Model Model
    {
        get { return null; }
        set { }
    }
}
