/*
 * The base of the scene's lights (cBasicLight, cSoftLight): its position, the view and projection
 * of its shadow camera and its power, the depth render target and the effects a subclass loads,
 * and the helper model that shows where it is. A subclass sets type after this constructor runs,
 * so the light is added to SceneManager3D by whoever creates it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public abstract class cLight
{
    protected cBase dBase;
    protected string name;
    protected string type;

    protected RenderTarget2D depthRenderTarget;
    protected Model helperModel;
    protected Effect depth;
    protected Effect shadowMap;

    private Vector3 position;
    private Matrix lightView;
    private Matrix lightProject;
    private float lightPower;

    public cLight(cBase baseVariable, string lName)
    {
        dBase = baseVariable;
        name = lName;
        position = Vector3.Zero;
        lightView = Matrix.Identity;
        lightProject = Matrix.Identity;
        lightPower = 1f;
    }

    public string Type
    {
        get { return type; }
    }

    public Effect ShadowMap
    {
        get { return shadowMap; }
    }

    public Matrix LightView
    {
        get { return lightView; }
        set { lightView = value; }
    }

    public Matrix LightProject
    {
        get { return lightProject; }
        set { lightProject = value; }
    }

    public Vector3 Position
    {
        get { return position; }
        set { position = value; }
    }

    public float LightPower
    {
        get { return lightPower; }
        set { lightPower = value; }
    }

    public void DrawHelper()
    {
        helperModel.Draw(Matrix.CreateTranslation(position), dBase.SceneManager3D.ActualCamera.View, dBase.SceneManager3D.ActualCamera.Projection);
    }

    public abstract void GetDepthMap();
}
