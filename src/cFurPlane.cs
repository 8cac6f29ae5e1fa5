/*
 * Draws a flat patch of fur as a stack of layers. Each layer is the same quad drawn again with a
 * rising CurrentLayer value and a swaying displacement. The constructor builds the quad, loads the
 * effect and colour texture, and fills a random mask texture whose red channel grades hair pixels
 * by layer band. Draw then sets the shared effect parameters once per frame and loops over the
 * layers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
public class cFurPlane {
    private int nrOfLayers = 20;
    private float maxHairLength = 2f;
    private float density = 0.2f;
    private Vector3 displacement;
    private Vector3 gravity = new Vector3(0f, -9.8f, 0f);
    private Vector3 forceDirection = new Vector3(0f, 10f, 0f);
    private Vector3 position = Vector3.Zero;
    private Vector2 scale = new Vector2(10f, 10f);
    private Vector2 quality = new Vector2(256f, 256f);
    private VertexPositionNormalTexture[] vertices;
    private bool automaticGeometry = true;
    private Texture2D furTexture;
    private Effect furEffect;
    private Texture2D furColorTexture;
    private cBase dBase;

    public cFurPlane(cBase baseVariable,Vector3 pos, Vector2 sca, Vector2 furQuality) {
        dBase = baseVariable;
        position = pos;
        scale = sca;
        quality = furQuality;
        // Vertices are built here from position and scale, so the quad's placement is fixed at
        // construction.
        if (automaticGeometry) {
            GenerateAutomaticGeometry();
        }
        furEffect = dBase.ContentManager.Load<Effect>("Content/recursos/efectos/Fur/FurEffect");
        // The mask is sized by quality with a single mip level, and it must exist before
        // FillFurTexture writes into it.
        furTexture = new Texture2D(dBase.GraphicsDevice, (int)quality.X, (int)quality.Y, false, SurfaceFormat.Color);
        FillFurTexture(this.furTexture, this.density);
        furColorTexture = dBase.ContentManager.Load<Texture2D>("Content/recursos/texturas/fur/bigtiger");
    }

    public void Draw(GameTime gameTime) {
        dBase.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
        // X sways between -0.5 and 0.5 with the sine of total seconds. Y stays at 10, so
        // displacement is (sway, -9.8 + 10 = 0.2, 0).
        forceDirection.X = ((float)Math.Sin(gameTime.TotalGameTime.TotalSeconds) * 0.5f);
        displacement = gravity + forceDirection;
        furEffect.Parameters["Displacement"].SetValue(displacement);
        // World is a fixed drop of 10 on Y; the quad's own position is already baked into its
        // vertices.
        furEffect.Parameters["World"].SetValue(Matrix.CreateTranslation(0, -10, 0));
        furEffect.Parameters["View"].SetValue(dBase.SceneManager3D.ActualCamera.View);
        furEffect.Parameters["Projection"].SetValue(dBase.SceneManager3D.ActualCamera.Projection);
        furEffect.Parameters["MaxHairLength"].SetValue(this.maxHairLength);
        furEffect.Parameters["FurTexture"].SetValue(this.furTexture);
        furEffect.Parameters["Texture"].SetValue(furColorTexture);
        for (int a = 0; a < nrOfLayers; a++) {
            // CurrentLayer steps 0, 0.05 … 0.95 over 20 layers. Apply pushes each new value.
            furEffect.Parameters["CurrentLayer"].SetValue((float)a / nrOfLayers);
            furEffect.CurrentTechnique.Passes[0].Apply();
            if (automaticGeometry) {
                DrawAutomaticGeometry();
            }
        }
   }

    private void FillFurTexture(Texture2D furTexture, float density) {
        int widthFurTexture = furTexture.Width;
        int heightFurTexture = furTexture.Height;
        int pixelsTotales = widthFurTexture * heightFurTexture;
        Color[] colors = new Color[pixelsTotales];
        Random rnd = new Random();
        for (int index = 0; index < pixelsTotales; index++) {
            colors[index] = Color.Transparent;
        }
        // With density 0.2 on 256 × 256 = 65536 pixels, there are 13107 red pixels and 655 per
        // layer. i / 655 gives bands 0 to 20, so red rises from 0 to 255. Random spots can repeat,
        // and later writes win, so higher bands overwrite lower ones; untouched pixels stay
        // transparent black.
        int numeroPixelesAmarillos = (int)(density * pixelsTotales);
        int pixelesAmarillosLayer = Math.Max(1, numeroPixelesAmarillos / nrOfLayers);
        for (int i = 0; i < numeroPixelesAmarillos; i++) {
            int indexY = rnd.Next(heightFurTexture);
            int indexX = rnd.Next(widthFurTexture);
            int number = Math.Min(i / pixelesAmarillosLayer, nrOfLayers);
            float intensidad = (float)number / this.nrOfLayers;
            colors[indexY * widthFurTexture + indexX] = new Color((byte)(intensidad * 255), (byte)0, (byte)0, (byte)255);
        }
        furTexture.SetData<Color>(colors);
    }

    private void GenerateAutomaticGeometry() {
        vertices= new VertexPositionNormalTexture[6]; 
        // Builds a square on the XZ plane at height position.Y, spanning ±scale.X and ±scale.Y
        // with an upward normal. Triangles (0,1,2) and (0,4,1) share the 0–1 diagonal, and UVs
        // cover 0 to 1.
        vertices[0] = new VertexPositionNormalTexture(new Vector3(position.X-scale.X, position.Y, position.Z-scale.Y), Vector3.UnitY, new Vector2(0,0));
        vertices[1] = new VertexPositionNormalTexture(new Vector3(position.X+scale.X, position.Y, position.Z+scale.Y), Vector3.UnitY, new Vector2(1,1));
        vertices[2] = new VertexPositionNormalTexture(new Vector3(position.X-scale.X, position.Y, position.Z+scale.Y), Vector3.UnitY, new Vector2(0,1));
        vertices[3] = vertices[0];
        vertices[4] = new VertexPositionNormalTexture(new Vector3(position.X+scale.X, position.Y, position.Z-scale.Y), Vector3.UnitY, new Vector2(1,0));
        vertices[5] = vertices[1];
    }

    private void DrawAutomaticGeometry() {
        // The two triangles use all six vertices.
        dBase.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, 2);
    }
}
