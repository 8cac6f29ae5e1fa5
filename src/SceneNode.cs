/*
 * A node of the scene tree that SceneManager3D roots. Every sprite hangs from a node: the node
 * holds its position, rotation and scale, and once a frame TakeHeritage combines them with the
 * parent's matrix and hands the result on to the child nodes and the attached objects. A node is
 * not drawable, so it does not register itself with a scene manager.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

public class SceneNode : cGenericMovable
{
    private List<SceneNode> childList = new List<SceneNode>();
    private List<cMovable3D> objectList = new List<cMovable3D>();

    public SceneNode(cBase baseVariable)
        : base(baseVariable, 0, "sceneNode")
    {
    }

    public SceneNode CreateChildSceneNode()
    {
        SceneNode child = new SceneNode(dBase);
        childList.Add(child);
        return child;
    }

    public void AttachObject(cMovable3D obj)
    {
        objectList.Add(obj);
        obj.AddParent(this);
    }

    /// <summary>
    /// Hiding a node hides every node and object that hangs from it.
    /// </summary>
    public override bool Visible
    {
        get { return visible; }
        set
        {
            visible = value;
            for (int i = 0; i < childList.Count; i++)
                childList[i].Visible = value;
            for (int i = 0; i < objectList.Count; i++)
                objectList[i].Visible = value;
        }
    }

    public override Vector2 Position2D
    {
        get { return new Vector2(position.X, position.Y); }
        set { Position = new Vector3(value.X, value.Y, position.Z); }
    }

    public override Vector3 WorldPosition
    {
        get { return localWorld.Translation; }
    }

    public override Vector2 WorldPosition2D
    {
        get { return new Vector2(localWorld.Translation.X, localWorld.Translation.Y); }
    }

    /// <summary>
    /// Scale, then rotation, then translation of this node, times the parent's matrix.
    /// </summary>
    public override void TakeHeritage(Matrix parentalMatrix)
    {
        localWorld = Matrix.CreateScale(scale)
            * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z)
            * Matrix.CreateTranslation(position)
            * parentalMatrix;
        updateNeeded = false;

        for (int i = 0; i < childList.Count; i++)
            childList[i].TakeHeritage(localWorld);
        for (int i = 0; i < objectList.Count; i++)
            objectList[i].TakeHeritage(localWorld);
    }
}
