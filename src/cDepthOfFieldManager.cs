/*
 * Adds a depth-of-field pass in two steps that share the render targets created by Initialize.
 * GetDepthMap draws every 3D movable through a depth effect into its own target. PostProcessing
 * then copies the back buffer, blurs it horizontally and then vertically, and redraws it through a
 * combine effect given the sharp, blurred and depth images. Both steps do nothing until Active is
 * set true, and GetDepthMap must run earlier in the frame than PostProcessing for the depth image
 * to match.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cDepthOfFieldManager
    {
        #region Campos
        //cachear la base pq usará métodos pùblicos de ella(en este caso...)
        cBase dBase;
        //Macro textura
        Texture2D resolveTarget;
        //Micro texturas....
        RenderTarget2D depthRT, GaussianHRT, GaussianVRT;
        //SpriteBatch...
        SpriteBatch spriteBatch;
        //Composición de Efectos
        Effect depth, gaussianBlur, combine;
        //Variables de Instancia...
        float maxDepth; bool active;
        #endregion

        #region Constructor
        /// <summary>
        /// Initialize runs here, so the base's graphics device and content manager must already be
        /// ready. Targets are sized to the back buffer at this moment and are not resized unless
        /// Initialize is called again.
        /// </summary>
        public cDepthOfFieldManager(cBase baseVariable, float depth)
        {
            this.dBase = baseVariable;
            this.maxDepth = depth;
            this.Initialize();
        }//Fin de Constructor
        #endregion

        #region Getters y Setters
        /// <summary>
        /// Off by default, so every method returns without drawing until this is set.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }//Fin de Active
        /// <summary>
        /// Passed to the depth effect as MaxDepth on each GetDepthMap call, so a change applies
        /// from the next depth pass.
        /// </summary>
        public float MaxDepth
        {
            get { return maxDepth; }
            set { maxDepth = value; }
        }//Fin de MaxDepth
        #endregion

        #region Métodos

        #region Initialize
        public void Initialize()
        {
            PresentationParameters pp = dBase.GraphicsDevice.PresentationParameters;

            // resolve target
            this.depthRT = new RenderTarget2D(dBase.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);

            // gaussian filter
            this.GaussianHRT = new RenderTarget2D(dBase.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
            // Both blur targets match the back buffer size, so each blur pass works at full
            // resolution.
            this.GaussianVRT = new RenderTarget2D(dBase.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);

            // Receives a copy of the finished back buffer, because the back buffer cannot be
            // sampled as a texture directly.
            this.resolveTarget = new Texture2D(dBase.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat);
            this.spriteBatch = new SpriteBatch(dBase.GraphicsDevice);

            // load effect from compiled data
            this.depth = dBase.ContentManager.Load<Effect>("Content/recursos/efectos/DoF/Depth");
            this.gaussianBlur = dBase.ContentManager.Load<Effect>("Content/recursos/efectos/DoF/GaussianBlur");
            this.combine = dBase.ContentManager.Load<Effect>("Content/recursos/efectos/DoF/DofCombine");
        }//Fin de Initialize
        #endregion

        #region GetDepthMap
        public void GetDepthMap()
        {
            if (active)
            {
                dBase.GraphicsDevice.SetRenderTarget(depthRT);
                // Pixels that no mesh covers keep this white clear color in the depth image.
                dBase.GraphicsDevice.Clear(Color.White);
                this.depth.Parameters["View"].SetValue(dBase.SceneManager3D.ActualCamera.View);
                this.depth.Parameters["Projection"].SetValue(dBase.SceneManager3D.ActualCamera.Projection);
                this.depth.Parameters["MaxDepth"].SetValue(maxDepth);
                for (int k = 0; k < dBase.SceneManager3D.NumActualMovables; k++)
                {
                    this.depth.Parameters["World"].SetValue(dBase.SceneManager3D.GetMovable(k).LocalWorld);
                    foreach (EffectPass pass in this.depth.CurrentTechnique.Passes)
                    {
                        pass.Apply();
                        // Every movable is cast to Entity; one that is not an Entity throws
                        // InvalidCastException.
                        foreach (ModelMesh modelMesh in ((Entity)(dBase.SceneManager3D.GetMovable(k))).Model.Meshes)
                        {
                            foreach (ModelMeshPart meshPart in modelMesh.MeshParts)
                            {
                                // Draws each part straight from its own buffers, using the part's
                                // own offset and index range, without the model's own effects.
                                dBase.GraphicsDevice.SetVertexBuffer(meshPart.VertexBuffer);
                                dBase.GraphicsDevice.Indices = meshPart.IndexBuffer;
                                dBase.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                                                                      meshPart.VertexOffset,
                                                                      0,
                                                                      meshPart.NumVertices,
                                                                      meshPart.StartIndex,
                                                                      meshPart.PrimitiveCount);
                            }//Fin de ForEach
                        }//Fin de ForEach
                    }//Fin de ForEach
                }//Fin de For
                // Only the depth buffer is cleared; the color argument is unused with that option.
                dBase.GraphicsDevice.Clear(ClearOptions.DepthBuffer, Color.CornflowerBlue, 1.0f, 0);
                // Restores the back buffer so the scene drawn afterwards goes there.
                dBase.GraphicsDevice.SetRenderTarget(null);//Volvemos al render target por defecto
            }//Fin de Cond
        }//Fin de GetDepthMap
        #endregion

        #region PostProcessing
        public void PostProcessing(GraphicsDevice device)
        {
            if (active)
            {
                // resolve back buffer
                Color[] backBuffer = new Color[resolveTarget.Width * resolveTarget.Height];
                device.GetBackBufferData(backBuffer);
                resolveTarget.SetData(backBuffer);

                // horizontal gaussian blur
                device.SetRenderTarget(GaussianHRT);//Vamos a trabajar sobre esta textura, macro textura
                // The step is one texel: a width of 800 gives dx 0.00125 and dy 0, so the taps
                // spread along rows only.
                SetBlurEffectParameters(1.0f / device.Viewport.Width, 0);
                DrawQuad(resolveTarget, gaussianBlur);

                // vertical gaussian blur
                device.SetRenderTarget(GaussianVRT);//Especificamos como TARGET EL GaussianRVT....gaussianVertical
                SetBlurEffectParameters(0, 1.0f / device.Viewport.Height);
                // The vertical pass reads the horizontal result, so the two passes together form a
                // two-dimensional blur.
                DrawQuad(GaussianHRT, gaussianBlur);

                // combine to the final scene
                device.SetRenderTarget(null);//Ojo...en renderTarget0 (no renderizables)

                // reset post process render target to the backbuffer
                dBase.GraphicsDevice.Textures[0] = resolveTarget;
                // Slot 0 gets the sharp copy, slot 1 the blurred image and slot 2 the depth image.
                // The combine effect reads them from these slots, while the sprite it draws is the
                // sharp copy.
                dBase.GraphicsDevice.Textures[1] = GaussianVRT;
                dBase.GraphicsDevice.Textures[2] = depthRT;//Aqui guardaremos todas las profundidades de la escena
                DrawQuad(resolveTarget, combine);//Dibujamos la textura sobre la que hemos aplicado todos los efectos

            }//Fin de Cond
        }//Fin de PostProcessing
        #endregion

        #region DrawQuad
        /// <summary>
        /// Draws the texture once per effect pass, at the origin and at its own size; every texture
        /// used here matches the back buffer, so the quad covers the whole target.
        /// </summary>
        private void DrawQuad(Texture2D texture, Effect effect)
        {
            if (active)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    spriteBatch.Draw(texture, Vector2.Zero, Color.White);
                }//Fin de ForEach
                spriteBatch.End();
            }//Fin de Cond
        }//Fin de DrawQuad
        #endregion

        #region SetBlurEffectParameters
        private void SetBlurEffectParameters(float dx, float dy)
        {
            if (active)
            {
                // Look up the sample weight and offset effect parameters.
                EffectParameter weightsParameter = gaussianBlur.Parameters["SampleWeights"];//Indecater de la posición de memoria del efecto
                EffectParameter offsetsParameter = gaussianBlur.Parameters["SampleOffsets"];

                // Look up how many samples our gaussian blur effect supports.
                int sampleCount = weightsParameter.Elements.Count;

                // Create temporary arrays for computing our filter settings.
                float[] sampleWeights = new float[sampleCount];
                Vector2[] sampleOffsets = new Vector2[sampleCount];

                // The first sample always has a zero offset.
                sampleWeights[0] = ComputeGaussian(0);
                sampleOffsets[0] = new Vector2();

                // Maintain a sum of all the weighting values.
                float totalWeights = sampleWeights[0];

                // Add pairs of additional sample taps, positioned
                // along a line in both directions from the center.
                for (int i = 0; i < sampleCount / 2; i++)
                {
                    // Store weights for the positive and negative taps.
                    float weight = ComputeGaussian(i + 1);

                    // The filling assumes an odd sample count: 15 gives the centre plus 7 pairs at
                    // indices 1 to 14, while an even count would make the last pair write one past
                    // the array.
                    sampleWeights[i * 2 + 1] = weight;
                    sampleWeights[i * 2 + 2] = weight;

                    // Each weight counts twice, once per side, so the sum matches what the
                    // normalisation divides by.
                    totalWeights += weight * 2;

                    // To get the maximum amount of blurring from a limited number of
                    // pixel shader samples, we take advantage of the bilinear filtering
                    // hardware inside the texture fetch unit. If we position our texture
                    // coordinates exactly halfway between two texels, the filtering unit
                    // will average them for us, giving two samples for the price of one.
                    float sampleOffset = i * 2 + 1.5f;

                    // In a horizontal pass at width 800, pair 0 sits at 1.5 × 0.00125 = 0.001875,
                    // pair 1 at 3.5 texels, and so on.
                    Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                    // Store texture coordinate offsets for the positive and negative taps.
                    sampleOffsets[i * 2 + 1] = delta;
                    sampleOffsets[i * 2 + 2] = -delta;
                }

                // Normalize the list of sample weightings, so they will always sum to one.
                for (int i = 0; i < sampleWeights.Length; i++)
                {
                    sampleWeights[i] /= totalWeights;
                }

                // Tell the effect about our new filter settings.
                weightsParameter.SetValue(sampleWeights);//Los guardamos en el array interno de la textura...que más tarde se renderizará
                // The direction set here holds only until the next call, which is why the
                // horizontal and vertical passes each set it just before drawing.
                offsetsParameter.SetValue(sampleOffsets);
            }//Fin de Cond
        }//Fin de SetBlurEffectParameters
        #endregion

        #region ComputeGaussian
        /// <summary>
        /// Evaluates a single point on the Gaussian
        /// falloff curve.Used for setting up the blur filter weightings.
        /// </summary>
        float ComputeGaussian(float n)
        {
            // Since theta2 equals theta, the curve is exp(-n²/32) / sqrt(8π). The leading factor
            // cancels during normalisation, so only the exponent shapes the weights: n = 0 gives
            // about 0.1995, n = 1 about 0.1933, and n = 7 about 0.043.
            float theta = 4.0f;
            float theta2 = theta;

            return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta2))
                           * Math.Exp(-(n * n) / (2.0f * theta2 * theta2)));
        }//Fin de ComputeGaussian
        #endregion

        #endregion
    }
