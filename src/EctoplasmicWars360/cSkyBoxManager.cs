/*
 * Draws a sky as a cube of 36 fixed vertices textured with a cube map. The constructor loads the
 * default cube texture and the effect and then builds the vertex buffer, so the object can draw at
 * once, but Draw does nothing until Active is set to true. setSkyTexture swaps the cube map by
 * name while the geometry and effect stay the same. Draw centres the cube on the given position
 * and combines it with the supplied view-projection matrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace EctoplasmicWars360
{
    public class cSkyBoxManager
    {
        private cBase dBase;
        private VertexPositionNormalTexture[] cubeVertices;
        private VertexBuffer vertexBuffer;
        private TextureCube texture;
        private Effect effect;
        /// <summary>
        /// False by default, so a new sky box stays hidden until Active is set.
        /// </summary>
        private bool active;

        public cSkyBoxManager(cBase baseVariable)
        {
            dBase = baseVariable;
            //Nos cargamos la textura de tipo cubemap
            texture = dBase.ContentManager.Load<TextureCube>("Content/recursos/texturas/skybox/Sunny");
            //cargamos el efecto para que se dibuje la skybox
            effect = dBase.ContentManager.Load<Effect>("Content/recursos/efectos/SkyBox/staticSkybox");
            //Eso se tiene que cargar en initialize
            Initialize(dBase.GraphicsDevice);
        }
        
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public TextureCube SkyTexture
        {
            get
            {
                return texture;
            }
        }

        /// <summary>
        /// The current texture is unloaded by its asset name before the new one is loaded.
        /// textureName is relative to the skybox folder, so "Sunny" gives the same path as the
        /// default.
        /// </summary>
        public void setSkyTexture(string textureName)
        {
            dBase.ContentManager.UnloadAsset(texture.Name);
            texture = dBase.ContentManager.Load<TextureCube>("Content/recursos/texturas/skybox/" + textureName);
            
        }

        private void Initialize(GraphicsDevice device)
        {
            // Six faces times two triangles times three vertices gives 36; with no index buffer,
            // shared corners are repeated.
            cubeVertices = new VertexPositionNormalTexture[36];
            //Los dos últimos son las texturas uv, los tres primeros las posiciones, los tres del medio las normales
            // Calculate the position of the corners of the cube.
            Vector3 topLeftFront = new Vector3(-1.0f, 1.0f, 1.0f);
            // The cube spans -1 to 1 on each axis, so each edge is 2 units long before the
            // translation in Draw.
            Vector3 bottomLeftFront = new Vector3(-1.0f, -1.0f, 1.0f);
            Vector3 topRightFront = new Vector3(1.0f, 1.0f, 1.0f);
            Vector3 bottomRightFront = new Vector3(1.0f, -1.0f, 1.0f);
            Vector3 topLeftBack = new Vector3(-1.0f, 1.0f, -1.0f);
            Vector3 topRightBack = new Vector3(1.0f, 1.0f, -1.0f);
            Vector3 bottomLeftBack = new Vector3(-1.0f, -1.0f, -1.0f);
            Vector3 bottomRightBack = new Vector3(1.0f, -1.0f, -1.0f);
            
            // Texture coordinates of the corners.
            Vector2 topLeftCorner = new Vector2(0.0f, 0.0f);
            // UV (0,0) is the top-left of a face image and (1,1) the bottom-right.
            Vector2 topRightCorner = new Vector2(1.0f, 0.0f);
            Vector2 bottomLeftCorner = new Vector2(0.0f, 1.0f);
            Vector2 bottomRightCorner = new Vector2(1.0f, 1.0f);

            // Normals of each face.
            Vector3 zVector = new Vector3(0, 0, 1);
            // xVector points along -X and is used for the left face at x = -1, and negXVector
            // points along +X for the right face, so every normal points out of its face.
            Vector3 negZVector = new Vector3(0, 0, -1);
            Vector3 yVector = new Vector3(0, 1, 0);
            Vector3 negYVector = new Vector3(0, -1, 0);
            Vector3 xVector = new Vector3(-1, 0, 0);
            Vector3 negXVector = new Vector3(1, 0, 0);

            // Add the vertices for the FRONT face.                       
            cubeVertices[0] = new VertexPositionNormalTexture(topLeftFront, zVector, topLeftCorner);
            cubeVertices[1] = new VertexPositionNormalTexture(bottomLeftFront, zVector, bottomLeftCorner);
            cubeVertices[2] = new VertexPositionNormalTexture(topRightFront, zVector, topRightCorner);
            cubeVertices[3] = new VertexPositionNormalTexture(bottomLeftFront, zVector, bottomLeftCorner);
            cubeVertices[4] = new VertexPositionNormalTexture(bottomRightFront, zVector, bottomRightCorner);
            cubeVertices[5] = new VertexPositionNormalTexture(topRightFront, zVector, topRightCorner);
            // Vertices 6 to 11 form the back face at z = -1, with U mirrored against the front
            // face: the corner at x = -1 gets U = 1 here and U = 0 there.
            cubeVertices[6] = new VertexPositionNormalTexture(topLeftBack, negZVector, topRightCorner);
            cubeVertices[7] = new VertexPositionNormalTexture(topRightBack, negZVector, topLeftCorner);
            cubeVertices[8] = new VertexPositionNormalTexture(bottomLeftBack, negZVector, bottomRightCorner);
            cubeVertices[9] = new VertexPositionNormalTexture(bottomLeftBack, negZVector, bottomRightCorner);
            cubeVertices[10] = new VertexPositionNormalTexture(topRightBack, negZVector, topLeftCorner);
            cubeVertices[11] = new VertexPositionNormalTexture(bottomRightBack, negZVector, bottomLeftCorner);

            // Add the vertices for the TOP face.
            cubeVertices[12] = new VertexPositionNormalTexture(topLeftFront, yVector, bottomLeftCorner);
            cubeVertices[13] = new VertexPositionNormalTexture(topRightBack, yVector, topRightCorner);
            cubeVertices[14] = new VertexPositionNormalTexture(topLeftBack, yVector, topLeftCorner);
            cubeVertices[15] = new VertexPositionNormalTexture(topLeftFront, yVector, bottomLeftCorner);
            cubeVertices[16] = new VertexPositionNormalTexture(topRightFront, yVector, bottomRightCorner);
            cubeVertices[17] = new VertexPositionNormalTexture(topRightBack, yVector, topRightCorner);

            // Add the vertices for the BOTTOM face. 
            cubeVertices[18] = new VertexPositionNormalTexture(bottomLeftFront, negYVector, topLeftCorner);
            cubeVertices[19] = new VertexPositionNormalTexture(bottomLeftBack, negYVector, bottomLeftCorner);
            cubeVertices[20] = new VertexPositionNormalTexture(bottomRightBack, negYVector, bottomRightCorner);
            cubeVertices[21] = new VertexPositionNormalTexture(bottomLeftFront, negYVector, topLeftCorner);
            cubeVertices[22] = new VertexPositionNormalTexture(bottomRightBack, negYVector, bottomRightCorner);
            cubeVertices[23] = new VertexPositionNormalTexture(bottomRightFront, negYVector, topRightCorner);

            // Add the vertices for the LEFT face.
            cubeVertices[24] = new VertexPositionNormalTexture(topLeftFront, xVector, topRightCorner);
            cubeVertices[25] = new VertexPositionNormalTexture(bottomLeftBack, xVector, bottomLeftCorner);
            cubeVertices[26] = new VertexPositionNormalTexture(bottomLeftFront, xVector, bottomRightCorner);
            cubeVertices[27] = new VertexPositionNormalTexture(topLeftBack, xVector, topLeftCorner);
            cubeVertices[28] = new VertexPositionNormalTexture(bottomLeftBack, xVector, bottomLeftCorner);
            cubeVertices[29] = new VertexPositionNormalTexture(topLeftFront, xVector, topRightCorner);

            // Add the vertices for the RIGHT face. 
            cubeVertices[30] = new VertexPositionNormalTexture(topRightFront, negXVector, topLeftCorner);
            cubeVertices[31] = new VertexPositionNormalTexture(bottomRightFront, negXVector, bottomLeftCorner);
            cubeVertices[32] = new VertexPositionNormalTexture(bottomRightBack, negXVector, bottomRightCorner);
            cubeVertices[33] = new VertexPositionNormalTexture(topRightBack, negXVector, topRightCorner);
            cubeVertices[34] = new VertexPositionNormalTexture(topRightFront, negXVector, topLeftCorner);
            cubeVertices[35] = new VertexPositionNormalTexture(bottomRightBack, negXVector, bottomRightCorner);

            // The data is written once here and never changed afterwards.
            vertexBuffer = new VertexBuffer(device, VertexPositionNormalTexture.VertexDeclaration, cubeVertices.Length, BufferUsage.None);
            vertexBuffer.SetData(cubeVertices);
        }

        public void Draw(GraphicsDevice device, Vector3 pos, Matrix viewProj)
        {
            if (active)
            {
                // The technique is picked by name on every call, so the effect must contain one
                // called RenderScene.
                effect.CurrentTechnique = effect.Techniques["RenderScene"];
                // The cube is only translated, not scaled: with pos at (10,0,5) the corners land
                // at x 9 to 11, y -1 to 1 and z 4 to 6 before viewProj is applied.
                effect.Parameters["WorldViewProjection"].SetValue(
                    Matrix.CreateTranslation(pos) * viewProj);
                effect.Parameters["textureDiffuse"].SetValue(texture);
                // The vertex buffer is bound inside each pass, and each pass draws 12 triangles,
                // which is the 36 vertices divided by 3.
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    device.SetVertexBuffer(vertexBuffer);
                    device.DrawPrimitives(PrimitiveType.TriangleList, 0, 12);
                }
            }
        }
        
    }
}
