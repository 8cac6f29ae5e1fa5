/*
 * A light that produces shadows in two steps. GetDepthMap first renders each shadow-casting
 * movable from the light's view into an off-screen target. It then loads the shadow effect with
 * that target and with the current camera's and the light's matrices. SceneManager3D.Draw calls it
 * once per light and camera, then draws each movable with the light's ShadowMap.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace EctoplasmicWars360
{
    public class cBasicLight : cLight
    {
        private float maxDepth;
        private PresentationParameters pp;

        public cBasicLight(cBase baseVariable, string lName)
            : base(baseVariable,  lName)
        {
            type = "basicLight";
            // The default far limit is 300, sent to both effects as MaxDepth; MaxDeph reads and
            // writes the same value.
            maxDepth = 300f;
            this.Initialize();
        }

        public float MaxDeph
        {
            get { return maxDepth; }
            set { maxDepth = value; }
        }

        public void Initialize()
        {
            pp = dBase.GraphicsDevice.PresentationParameters;

            // The depth target copies the back buffer's width, height, formats and multisample
            // count as they are when Initialize runs.
            depthRenderTarget = new RenderTarget2D(dBase.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight,
              false, pp.BackBufferFormat, pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);

            helperModel = dBase.ContentManager.Load<Model>(
                "Content/recursos/mallas/" + "" + "Light");

            depth = dBase.ContentManager.Load<Effect>
                ("Content/recursos/efectos/BasicShadow/"+"basicDepth");

            shadowMap = dBase.ContentManager.Load<Effect>
                ("Content/recursos/efectos/BasicShadow/"+"basicShadowMap");
        }

        public override void GetDepthMap()
        {
            dBase.GraphicsDevice.SetRenderTarget(depthRenderTarget);
            dBase.GraphicsDevice.Clear(Color.White);// renderTarget backgroundcolor (Blanco por el maxdepth) (Los blancos no reciben luz)

            depth.Parameters["View"].SetValue(LightView);
            depth.Parameters["Projection"].SetValue(LightProject);
            depth.Parameters["MaxDepth"].SetValue(maxDepth);

            // The World parameter is set for every movable, but only those whose CastShadows is
            // true are drawn. Every movable in the scene manager must be an Entity, since the cast
            // is unchecked.
            for (int i = 0; i < dBase.SceneManager3D.NumActualMovables; i++)
            {
                depth.Parameters["World"].SetValue(dBase.SceneManager3D.GetMovable(i).LocalWorld);
                if (((Entity)dBase.SceneManager3D.GetMovable(i)).CastShadows)
                    dBase.SceneManager3D.GetMovable(i).Draw(cGenericMovable.cDrawMode.depthmap, depth);
            }

            dBase.GraphicsDevice.SetRenderTarget(null);
            dBase.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.Target | ClearOptions.DepthBuffer, Color.CornflowerBlue, 1.0f, 0);

            // ActualCamera must be set before this call; SceneManager3D.Draw sets it before
            // calling GetDepthMap.
            shadowMap.Parameters["View"].SetValue(dBase.SceneManager3D.ActualCamera.View);
            shadowMap.Parameters["Projection"].SetValue(dBase.SceneManager3D.ActualCamera.Projection);
            shadowMap.Parameters["LightView"].SetValue(LightView);
            shadowMap.Parameters["LightProjection"].SetValue(LightProject);
            shadowMap.Parameters["ShadowMap"].SetValue(depthRenderTarget);
            shadowMap.Parameters["xLightPos"].SetValue(new Vector4(Position.X, Position.Y, Position.Z, 0));
            shadowMap.Parameters["xLightPower"].SetValue(LightPower);
            shadowMap.Parameters["MaxDepth"].SetValue(MaxDeph);
            shadowMap.Parameters["TextureEnabled"].SetValue(true);

        }
    }

}
