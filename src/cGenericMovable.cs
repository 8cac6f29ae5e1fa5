/*
 * Holds the state shared by every on-screen object. This includes a 3D transform (position,
 * rotation, scale and a local world matrix), a separate 2D position, rotation and scale, three
 * lighting colours, a render queue group, and fading, visibility, activity and holding flags. The
 * constructor gives every field a neutral default: unit scale, white colours, full opacity,
 * identity matrix and view index -1. Subclasses add registration with a scene manager. The 3D
 * position, rotation and scale setters raise updateNeeded, and only the UpdateNeeded setter lowers
 * it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Three integer values, one per axis, set together by the constructor.
/// </summary>
public class animLimits
{
    public int X;
    public int Y;
    public int Z;

    public animLimits(int x, int y, int z)
    {
        X = x;
        Y = y;
        Z = z;
    }
}

/// <summary>
/// Two integer values, the first and last frame of an animation, set together by the constructor.
/// </summary>
public class animLimits2D
{
    public int X;
    public int Y;

    public animLimits2D(int x, int y)
    {
        X = x;
        Y = y;
    }
}

public class cGenericMovable
{
    /// <summary>
    /// Starts as other; the 2D and 3D subclasses overwrite it in their constructors.
    /// </summary>
    public enum cMovableType { movable2D, movable3D, other };
    public cMovableType movableType = cMovableType.other;
    public enum cDrawMode { normal, simple, plane, basic, depthmap, shadows };
    protected cBase dBase;

    //INIcio de variables de cGenericMovable

    protected int dictIndex;
    protected int renderQueueGroup;
    /// <summary>
    /// Starts at 1 and is kept within 0 to 1 by the Fading setter.
    /// </summary>
    protected float fading;
    protected bool alpha;
    protected bool visible;
    protected static int movableNumber;

    protected string name;

    // Posición a la que hay que llamar para mandar al limbo a los movables que se usen (en 2D o en 3D).
    public static Vector3 POSICIONATOMARPORCULO = new Vector3(999999, 999999, 999999);
    /// <summary>
    /// The base WorldPosition and WorldPosition2D return these values, so a subclass that does not
    /// override them reports this far-away position.
    /// </summary>
    public static Vector2 POSICIONATOMARPORCULO2D = new Vector2(999999, 999999);
    public static Vector2 DIRECCIONNULA = new Vector2(999999, 999999);

    // Localización y transformaciones 3D de este movable

    protected Vector3 position;
    protected Vector3 rotation;
    protected Vector3 scale;

    protected Matrix localWorld;

    protected bool updateNeeded;

    // Variables to manage holding
    protected bool holded;
    protected bool holdeable;


    /// <summary>
    /// Starts at -1; the class itself never reads it.
    /// </summary>
    private int viewIndex;

    protected Vector3 diffuseColor, ambientColor, specularColor;

    // 2D

    protected Vector2 scale2D, position2D, rotation2D;

    /// <summary>
    /// ParticleSystem passes this value as its render queue group.
    /// </summary>
    public static int MAX_RQG = 1000000;
    
    protected bool active;

    // FIN de variables de cGenericMovable

    public cGenericMovable(cBase baseVariable, int RQG, string movName)
    {

        // dBase is read by IncrementarFading, DecrementarFading and the subclass constructors,
        // which reach its scene managers.
        dBase = baseVariable;

        name = movName + "_" + movableNumber;
        movableNumber++;
        renderQueueGroup = RQG;
        alpha = true;
        fading = 1f;
        visible = true;
        // Stays the identity until TakeHeritage or the LocalWorld setter replaces it.
        localWorld = Matrix.Identity;
        position = Vector3.Zero;
        rotation = Vector3.Zero;
        scale = new Vector3(1, 1, 1);

        // Starts true, so the transform counts as changed from construction.
        updateNeeded = true;
        holdeable = true;
        holded = false;
        viewIndex = -1;
        diffuseColor = new Vector3(1, 1, 1);
        ambientColor = new Vector3(1, 1, 1);
        specularColor = new Vector3(1, 1, 1);
        // 2D
        scale2D = new Vector2(1, 1);
        position2D = Vector2.Zero;
        rotation2D = Vector2.Zero;

        active = true;

    }

    // Getters y setters

    public virtual int DictIndex
    {
        get { return dictIndex; }
        set { dictIndex = value; }
    }

    public cMovableType MovableType
    {
        get { return movableType; }
        set { movableType = value; }
    }


    public virtual int ViewIndex
    {
        get { return viewIndex; }
        set { viewIndex = value; }
    }

    public virtual String Name
    {
        get { return name; }
    }

    public virtual int RQG
    {
        get { return renderQueueGroup; }
        set { renderQueueGroup = value; }
    }

    public virtual bool Alpha
    {
        get { return alpha; }
        set { alpha = value; }
    }

    public virtual bool Visible
    {
        get { return visible; }
        set { visible = value; }
    }

    public virtual float Fading
    {
        get { return fading; }
        set
        {
            fading = value;
            // Out-of-range values are clamped rather than rejected: 1.2 is stored as 1 and -0.3 as
            // 0.
            if (fading <= 0f) fading = 0f;
            if (fading >= 1f) fading = 1f;
        }
    }

    public virtual void IncrementarFading(float f)
    {
        // The step is scaled by dBase.FSpeed / 1000 and then clamped by Fading: f = 0.5 with
        // FSpeed = 16 adds 0.008.
        Fading += f * dBase.FSpeed / 1000;
    }

    public virtual void DecrementarFading(float f)
    {
        Fading -= f * dBase.FSpeed / 1000;
    }

    public virtual Vector2 Rotation2D
    {
        get { return rotation2D; }
        set { rotation2D = value; }
    }
    public virtual Vector2 Position2D
    {
        get { return position2D; }
        set { position2D = value; }
    }

    public virtual Vector2 Scale2D
    {
        get { return scale2D; }
        set { scale2D = value; }
    }

    public virtual Vector3 DiffuseColor
    {
        get { return diffuseColor; }
        set { diffuseColor = value; }
    }

    public virtual Vector3 AmbientColor
    {
        get { return ambientColor; }
        set { ambientColor = value; }
    }

    public virtual Vector3 SpecularColor
    {
        get { return specularColor; }
        set { specularColor = value; }
    }

    public virtual bool Active
    {
        get { return active; }
        set { active = value; }
    }


    /// <summary>
    /// Stores the value exactly as given, with none of the range adjustment that Rotation applies,
    /// but still raises updateNeeded.
    /// </summary>
    public virtual Vector3 fRotation
    {
        get { return rotation; }
        set
        {
            rotation = value;
            updateNeeded = true;
        }
    }
    public virtual Vector3 Rotation
    {
        get { return rotation; }
        set
        {
            float PI2 = (float)Math.PI * 2.0f;

            rotation = value;

            // Each component is wrapped on its own by one full turn: -0.1 becomes 2π - 0.1 (about
            // 6.183), and 6.4 becomes about 0.117.
            if (rotation.X < 0) rotation.X += PI2;
            if (rotation.Y < 0) rotation.Y += PI2;
            if (rotation.Z < 0) rotation.Z += PI2;
            if (rotation.X > PI2) rotation.X -= PI2;
            if (rotation.Y > PI2) rotation.Y -= PI2;
            if (rotation.Z > PI2) rotation.Z -= PI2;

            updateNeeded = true;
        }
    }

    public virtual void Rotate(Vector3 rotationFactor)
    {
        // Goes through the Rotation setter, so its wrapping applies: X = 6.2 plus 0.2 gives 6.4,
        // which is stored as about 0.117.
        Rotation += rotationFactor;
    }

    public virtual bool UpdateNeeded
    {
        get { return updateNeeded; }
        set { updateNeeded = value; }
    }

    public virtual bool Holdeable
    {
        get { return holdeable; }
        set { holdeable = value; }
    }

    public virtual bool Holded
    {
        get { return holded; }
        set { holded = value; }
    }

    public virtual Matrix LocalWorld
    {
        get { return localWorld; }
        set { localWorld = value; }
    }

    public virtual Vector3 Scale
    {
        get { return scale; }
        set
        {
            scale = value;
            updateNeeded = true;
        }
    }

    public virtual Vector3 Position
    {
        get { return position; }
        set
        {
            position = value;
            updateNeeded = true;
        }
    }

    public virtual Vector3 WorldPosition
    {
        get { return POSICIONATOMARPORCULO; }
    }

    public virtual Vector2 WorldPosition2D
    {
        get { return POSICIONATOMARPORCULO2D; }
    }

    public virtual void TakeHeritage(Matrix parentalMatrix)
    {
        // Overwrites localWorld with the parent matrix as a whole; position, rotation and scale
        // are not combined into it here.
        localWorld = parentalMatrix;
    }

    /// <summary>
    /// The base draws nothing; ParticleSystem overrides this.
    /// </summary>
    public virtual void Draw(cDrawMode mode, Effect effect)
    {
    }
}
