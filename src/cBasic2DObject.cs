/*
 * Draws a textured sprite whose position and size are given in a 1024 by 768 virtual space and
 * scaled at draw time to the full resolution or to one camera's viewport. The texture comes either
 * from a shared dictionary or from the content manager with a prefix. The previous position is
 * kept so the last move can be read back. Optionally the camera's position is subtracted so the
 * sprite moves with the 3D view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cBasic2DObject : cMovable2D
{
    public cBasic2DObject(cBase baseVariable, string name, Vector2 pos, Vector2 sca, int RQG2D, bool dictionary)
        : base(baseVariable, RQG2D, name)
    {
        dBase = baseVariable;
        // useDictionary must be set before load, which branches on it.
        useDictionary = dictionary;
        load(name);
        originalPosition = pos;
        originalScale = sca;
        scale2D = sca;
        Position2D = pos;
        // The Position2D setter has just stored the old position, so lastPosition is overwritten
        // here to make the first Direction2D zero.
        lastPosition = pos;

        relativeToCamera = false;
    }

    private string textureName;
    private Texture2D texture;
    private bool relativeToCamera;

    private bool useDictionary;
    
    protected Vector2 originalPosition;
    protected Vector2 originalScale;
    private Vector2 lastPosition;

    private bool falloEnTextura = false;

    public void load(string baseName)
    {
        if(useDictionary)
        {
            textureName = baseName;
            // If the name is missing, TryGetValue leaves texture null and Draw skips the sprite.
            dBase.TextureDictionary.TryGetValue(textureName, out texture);
        }
        else
        {
            textureName = dBase.TexturePrefix + @baseName;
            texture = dBase.ContentManager.Load<Texture2D>(textureName);
        }
    }

    public Vector2 Direction2D
    {
        // Only the most recent Position2D assignment counts, so two assignments in one frame
        // report just the second move.
        get { return Position2D - lastPosition ; }
    }

    public bool UseDictionary
    {
        get { return useDictionary; }
        set { useDictionary = value; }
    }

    public bool RelativeToCamera
    {
        get { return relativeToCamera; }
        set { relativeToCamera = value; }
    }

    public Texture2D Texture
    {
        get { return texture; }

        set { texture = value; }
    }

    public string TextureName
    {
        get { return textureName; }

        set
        {  
            if(useDictionary)
            {
                textureName = value;
                if(!dBase.TextureDictionary.TryGetValue(textureName, out texture))
                {
                    falloEnTextura = true;
                }
            }
            else
            {
                textureName = dBase.TexturePrefix + @value;
                texture = dBase.ContentManager.Load<Texture2D>(textureName);
            }
        }
    }

    public override Vector2 Position2D
    {
        get { return position2D; }
        set 
        { 
            lastPosition = position2D;
            position2D = value;
        }
    }

    private Vector2 realScale, realPosition;
    private Rectangle destinationRect;
    private Color color;
    private Vector2 origin, actualResolution, positionOffset;
    private Vector2 actualPosition2D, cameraPosition;
    private float x, y;

    /// <summary>
    /// Metodo encargado de dibujar el objeto.
    /// </summary>
    public override void Draw(cGenericMovable.cDrawMode mode, Effect effect)         
    {
        // A Fading of zero or less draws nothing. Otherwise Fading becomes the alpha of the tint.
        if (Fading > 0)
        {
            actualResolution = dBase.Basics.RealResolution;
            positionOffset = Vector2.Zero;
            if (ViewIndex != -1)
            {
                actualResolution = dBase.SceneManager3D.GetCamera(ViewIndex).ViewportSize;
                positionOffset = dBase.SceneManager3D.GetCamera(ViewIndex).ViewportPosition;
            }

            actualPosition2D = Position2D;
            
            if (relativeToCamera)
            {
                x = 1.5F * dBase.Basics.ResolutionAspectRation;
                y = 1.5F;
                // The camera position is shifted by half the virtual screen (512, 384) and divided
                // by the aspect-based factors before being subtracted.
                cameraPosition = new Vector2(512 + dBase.SceneManager3D.ActualCamera.Position.X, 384 + dBase.SceneManager3D.ActualCamera.Position.Y);
                cameraPosition = new Vector2(cameraPosition.X / x, cameraPosition.Y / y);
                actualPosition2D -= cameraPosition;
            }

            // For a 1280 by 720 target, scale (100, 50) becomes (125, 46.875). The y coordinate is
            // divided by -768, so its sign is flipped on screen. Half the size is subtracted so
            // that Position2D marks the center: position (512, -384) at 1024 by 768 with size 100
            // gives a top-left corner of (462, 334).
            realScale = new Vector2(actualResolution.X * scale2D.X / 1024, actualResolution.Y * scale2D.Y / 768);
            realPosition = positionOffset + new Vector2(actualResolution.X * actualPosition2D.X / 1024, actualResolution.Y * actualPosition2D.Y / -768)
                - (realScale / 2);
            destinationRect = new Rectangle((int)realPosition.X, (int)realPosition.Y, (int)realScale.X, (int)realScale.Y); //Aqui se anadiria el resize si es que fuera necesario

            color = new Color(diffuseColor.X, diffuseColor.Y, diffuseColor.Z, Fading);
            origin = Vector2.Zero;

            if (texture != null)
            {
                // The origin is zero, so the rotation taken from Rotation2D.X turns the sprite
                // about its top-left corner.
                dBase.SpriteBatch.Draw(texture, destinationRect, null, color, Rotation2D.X, origin, SpriteEffects.None, 0);
            }
        }
    }
}
