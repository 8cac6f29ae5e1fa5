/*
 * Renders a soft shadow for one light. It draws the scene's movables into a light-space depth map,
 * then blurs that map with a horizontal and then a vertical Gaussian pass. It loads the blurred
 * map, with camera and light matrices, into the shadow effect. GetDepthMap must run before the
 * scene is drawn with shadowMap, since it leaves those parameters set and the back buffer cleared.
 * Initialize creates the 1024-square render target, with the depth buffer the depth pass needs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cSoftLight : cLight
{
    public Texture2D mask;
    public Texture2D depthBlurred;
    private int shadowMapSize;
    private cShadowGaussianBlur gaussianBlur;

    public cSoftLight(cBase baseVariable, string lName)
        : base(baseVariable, lName)
    {
        this.type = "softLight";
        this.Initialize();
    }

    public void Initialize()
    {
        helperModel = dBase.ContentManager.Load<Model>(@"Content/recursos/mallas/Light");

        shadowMapSize = 1024;

        // The target carries its own depth buffer of the shadow map's size, since the back
        // buffer's own buffer may be smaller than 1024 square.
        depthRenderTarget = new RenderTarget2D(dBase.GraphicsDevice, shadowMapSize, shadowMapSize, false,
            SurfaceFormat.Rg32, DepthFormat.Depth24);

        depth = dBase.ContentManager.Load<Effect>(@"Content/recursos/efectos/SoftShadow/Depth");
        
        shadowMap = dBase.ContentManager.Load<Effect>(@"Content/recursos/efectos/SoftShadow/VarianceShadowMap");
        
        gaussianBlur = new cShadowGaussianBlur();
        gaussianBlur.Initialize(dBase.GraphicsDevice, dBase.ContentManager, shadowMapSize);
    }

    public override void GetDepthMap()
    {
        //  00 Set Depth Map
        dBase.GraphicsDevice.SetRenderTarget(depthRenderTarget);
        // White puts every texel at the maximum value before the movables write their depth.
        dBase.GraphicsDevice.Clear(Color.White);
        depth.Parameters["View"].SetValue(LightView);
        depth.Parameters["Projection"].SetValue(LightProject);
        depth.Parameters["FarClip"].SetValue(dBase.SceneManager3D.ActualCamera.FarPlane);

        for (int i = 0; i < dBase.SceneManager3D.NumActualMovables; i++)
        {
            depth.Parameters["World"].SetValue(this.dBase.SceneManager3D.GetMovable(i).LocalWorld);
            dBase.SceneManager3D.GetMovable(i).Draw(cGenericMovable.cDrawMode.depthmap, depth);
        }

        //  01 Gaussian Blur Filter
        dBase.GraphicsDevice.SetRenderTarget(gaussianBlur.GaussianHRT);
        
        // Horizontal pass: the offset is one texel across the viewport width; the vertical pass
        // below uses the height.
        gaussianBlur.SetBlurEffectParameters(1.0f / dBase.GraphicsDevice.Viewport.Width, 0);
        
        gaussianBlur.DrawQuad(dBase.GraphicsDevice, depthRenderTarget, gaussianBlur.gaussianBlur);
        
        dBase.GraphicsDevice.SetRenderTarget(gaussianBlur.GaussianVRT);
        gaussianBlur.SetBlurEffectParameters(0, 1.0f / dBase.GraphicsDevice.Viewport.Height);
        gaussianBlur.DrawQuad(dBase.GraphicsDevice, gaussianBlur.GaussianHRT, gaussianBlur.gaussianBlur);

        // 02 Set Scene Shadow

        dBase.GraphicsDevice.SetRenderTarget((RenderTarget2D)null);
        // Clears colour and depth so the shadowed scene is drawn on a fresh frame.
        dBase.GraphicsDevice.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.CornflowerBlue, 1.0f, 0);

        this.depthBlurred = gaussianBlur.GaussianVRT;

        shadowMap.Parameters["View"].SetValue(dBase.SceneManager3D.ActualCamera.View);
        shadowMap.Parameters["Projection"].SetValue(dBase.SceneManager3D.ActualCamera.Projection);
        shadowMap.Parameters["LightView"].SetValue(LightView);
        shadowMap.Parameters["LightProjection"].SetValue(LightProject);
        shadowMap.Parameters["ShadowMap"].SetValue(depthBlurred);
        shadowMap.Parameters["farClip"].SetValue(dBase.SceneManager3D.ActualCamera.FarPlane);

        shadowMap.Parameters["xLightPos"].SetValue(new Vector4(Position.X, Position.Y, Position.Z, 0));
        shadowMap.Parameters["xLightPower"].SetValue(LightPower);
    }
}
