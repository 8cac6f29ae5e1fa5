/*
 * Draws an ocean mesh with its own shader, animated by an accumulated time value. The constructor
 * loads the mesh, effect and 3D noise texture through dBase.ContentManager and sets position,
 * scale and render group. Update adds elapsed time and pushes it into the effect, and Draw then
 * binds matrices, noise, optional sky texture and a fixed water color before drawing every mesh
 * part with the first pass of the current technique, whatever mode or effect it is given.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//Mar que reacciona a las ondas de bomba del user
public class cWaterTipeA : cMovable3D {
    //Variables
    private Model oceano;
    private Effect fxOceano;
    private Texture3D noise;
    private float velocidad;

    //Constructor
    public cWaterTipeA(cBase baseVariable, Vector3 position, Vector3 scale)
        : base(baseVariable, 0, "oceanoReflejosPrecalculados_", true) {
        //cargamos las variables necesarias
        oceano = dBase.ContentManager.Load<Model>("mallas/Water/A/oceano");
        fxOceano = dBase.ContentManager.Load<Effect>("efectos/Water/fxoceano");
        noise = dBase.ContentManager.Load<Texture3D>("texturas/Water/A/NoiseVolume");

        this.Position = position;
        this.Scale = scale;
        this.RQG = cGenericMovable.MAX_RQG;
    }

    //Update
    public void Update(float framespeeed) {
        // Starts at 0 and grows without limit: a framespeeed of 16.67 adds about 0.0917 per call.
        velocidad += (framespeeed / 1000.0f) * 5.5f;
        fxOceano.Parameters["time_0_X"].SetValue(velocidad);
    }

    //Draw custom
    public override void Draw(cGenericMovable.cDrawMode mode, Effect effect) {   
        //Desactivamos el culling
        dBase.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
        
        //Parametros de draw
        foreach (ModelMesh mesh in oceano.Meshes) {
            // Only Scale.X is used, as a uniform scale, and the mesh is turned −90° about X before
            // it is moved to position.
            Matrix mWorld = Matrix.CreateScale(scale.X) * Matrix.CreateRotationX(-MathHelper.PiOver2) * Matrix.CreateTranslation(position);
            fxOceano.Parameters["World"].SetValue(mWorld);
            fxOceano.Parameters["View"].SetValue(dBase.SceneManager3D.ActualCamera.View);
            fxOceano.Parameters["Projection"].SetValue(dBase.SceneManager3D.ActualCamera.Projection);
            fxOceano.Parameters["Noise_tex"].SetValue(noise);

            //sky
            if (dBase.SceneManager3D.SkyActive) fxOceano.Parameters["skyBox_Tex"].SetValue(dBase.SceneManager3D.SkyTexture);

            //Color
            fxOceano.Parameters["waterColor"].SetValue(new Vector4(0.25f, 0.35f, 0.65f, 1));
            
            foreach (ModelMeshPart mp in mesh.MeshParts) {
                //Pintado de la malla
                fxOceano.CurrentTechnique.Passes[0].Apply();

                dBase.GraphicsDevice.Indices = mp.IndexBuffer;
                dBase.GraphicsDevice.SetVertexBuffer(mp.VertexBuffer);
                dBase.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, mp.VertexOffset, 0, mp.NumVertices, mp.StartIndex, mp.PrimitiveCount);
            }
        }
    }
}
