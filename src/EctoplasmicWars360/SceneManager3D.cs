/*
 * Holds the 3D scene: a root SceneNode, the movables to draw, the cameras and two kinds of
 * shadow-casting lights, and renders it once per active camera. Each frame calls Update, then
 * PrepareForDraw, then Draw. PrepareForDraw pushes transforms down the node tree, re-sorts the
 * movables on a timer and clears the screen. Draw loops over the cameras; each light renders its
 * depth map, and then every movable is drawn with that light's shadow effect. Lights read
 * ActualCamera while they run, so Draw sets it before any light is used.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace EctoplasmicWars360
{
    public class SceneManager3D
    {
        private cBase dBase;

        //This node is called the "Main Node" because is the first node (father)  for all the inheritance hierarchy system...
        private SceneNode dMainNode;

        /// <summary>
        /// When true, PrepareForDraw skips clearing the screen and Draw ignores all lights, drawing
        /// each movable in simple mode with no effect.
        /// </summary>
        private bool force2DDrawingMode;

        /// <summary>
        /// Draw order of the 3D movables. MergeSortMovable re-sorts it in place at most once per
        /// RQGOrderTime, so its order can change between frames and an index from GetMovable is not
        /// stable.
        /// </summary>
        private List<cGenericMovable> movableList = new List<cGenericMovable>();
        //This variables is to order the "movableList" with the best method to draw faster...
        private List<cGenericMovable> tempMovList = new List<cGenericMovable>();
        //The time gap to order it...
        private cTimer RQGOrderTimer;
        //The time to doe it
        private float _RQGOrderTime;
        //And the bool that indicates it
        private bool orderRQG;


        //Because is possibly to draw the scene more than one time because we have more than one camera in this game
        //(for post shader effects)
        private List<cBasicLight> basicLightList = new List<cBasicLight>();
        /// <summary>
        /// Soft lights are used only when no basic light has been added; see Draw.
        /// </summary>
        private List<cSoftLight> softLightList = new List<cSoftLight>();
        private List<cCamera> cameraList = new List<cCamera>();
        /// <summary>
        /// The camera being drawn. Draw resets it to null and then sets it to each camera with an
        /// active viewport, so after Draw it holds the last such camera, or null if none was
        /// active; cBasicLight.GetDepthMap reads its View and Projection.
        /// </summary>
        private cCamera actualCamera;

        public SceneManager3D(cBase baseVariable)
        {
            dBase = baseVariable;
            dMainNode = new SceneNode(dBase);
            force2DDrawingMode = false;

            RQGOrderTimer = new cTimer(dBase);
            // At 0.25 seconds the movables are re-sorted about four times per second rather than
            // every frame.
            _RQGOrderTime = 0.25f; //Perfecto...
            orderRQG = false;
            
            actualCamera = null;
        }

        private void OrderMovableListByRQG()
        {
            // A list of zero or one element needs no sort. The flag is cleared only when a sort
            // really runs, so a pending request stays set until there are at least two movables.
            if (orderRQG && movableList.Count > 1)
            {
                orderRQG = false;
                
                // A second list with the same length and contents is passed with movableList to
                // MergeSortMovable over the full index range 0 to Count - 1.
                tempMovList.Clear();
                for (int i = 0; i < movableList.Count; i++)
                    tempMovList.Add(movableList[i]);
                dBase.Basics.MergeSortMovable(movableList, tempMovList, 0, movableList.Count - 1);
            }
        }

        public void ComprobeRQGOrderingTime()
        {
            // Once the timer reports zero, a sort is requested for the next OrderMovableListByRQG
            // and the timer is set back to RQGOrderTime, so a new RQGOrderTime takes effect only
            // at the next reload.
            if (RQGOrderTimer.GetZero())
            {
                orderRQG = true;
                RQGOrderTimer.ActualTime = RQGOrderTime;
            }
            RQGOrderTimer.Update();
        }

        public float RQGOrderTime
        {
            get { return _RQGOrderTime; }
            set { _RQGOrderTime = value; }
        }

        public void Initialize()
        {
        }

        public bool Force2DDrawingMode
        {
            get
            {
                return force2DDrawingMode;
            }

            set
            {
                force2DDrawingMode = value;
            }
        }

        public void AddMovable(cMovable3D mov)
        {
            movableList.Add(mov);
        }

        public int NumActualMovables
        {
            get { return movableList.Count; }
        }

        public cGenericMovable GetMovable(int index)
        {
            return movableList[index];
        }

        public void AddCamera(cCamera cam)
        {
            cameraList.Add(cam);
        }

        public int NumActualCameras
        {
            get { return cameraList.Count; }
        }

        public cCamera GetCamera(int index)
        {
            return cameraList[index];
        }

        public void AddBasicLight(cBasicLight l)
        {
            basicLightList.Add(l);
        }

        public int NumActualBasicLights
        {
            get { return basicLightList.Count; }
        }

        public cBasicLight GetBasicLight(int index)
        {
            return basicLightList[index];
        }

        public void AddLight(cLight l)
        {
            // Dispatches on the Type string, which cBasicLight sets to "basicLight"; a light with
            // any other Type goes into neither list.
            if (l.Type == "basicLight")
                this.AddBasicLight((cBasicLight)l);
            else if (l.Type == "softLight")
                this.AddSoftLight((cSoftLight)l);

        }

        public void AddSoftLight(cSoftLight l)
        {
            softLightList.Add(l);
        }

        public int NumActualSoftLights
        {
            get { return softLightList.Count; }
        }

        public cSoftLight GetSoftLight(int index)
        {
            return softLightList[index];
        }
        
        public SceneNode RootNode
        {
            get { return dMainNode; }
        }

        public cCamera ActualCamera
        {
            get { return actualCamera; }
            set { actualCamera = value; }
        }

        public cSkyBoxManager SkyBoxManager
        {
            get { return null; }
        }

        public cSkySphereManager SkySphereManager
        {
            get { return null; }
        }

        public TextureCube SkyTexture
        {
            get { return null; }
        }

        public bool SkyActive
        {
            get { return false; }        
        }

        public cDepthOfFieldManager DoFManager
        {
            get { return null; }
        }
        /// <summary>
        /// Updates the state of all the cameras
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < cameraList.Count; i++)
                cameraList[i].Update();
        }

        /// <summary>
        /// Updates the hierachy system of all scene nodes
        /// </summary>
        private void CalculateInheritance()
        {
            dMainNode.TakeHeritage(Matrix.Identity);
        }

        private void CleanBufferAndPrepare()
        {
            // Clears to black and restores opaque blending and the default depth test, so 3D
            // geometry gets depth testing even if an earlier SpriteBatch pass changed these
            // states.
            dBase.GraphicsDevice.Clear(Color.Black);                
            dBase.GraphicsDevice.BlendState = BlendState.Opaque;
            dBase.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

        public void PrepareForDraw()
        {
            // Node transforms are recomputed first, so everything drawn afterwards uses this
            // frame's transforms.
            this.CalculateInheritance();
            this.ComprobeRQGOrderingTime();
            this.OrderMovableListByRQG();
            if (!force2DDrawingMode)
                CleanBufferAndPrepare();
        }

        public void Draw()
        {
            actualCamera = null;

            // The device viewport changes for each camera, so the one in use on entry is saved
            // here and restored at the end of Draw.
            Viewport original = dBase.GraphicsDevice.Viewport;

            for (int i = 0; i < cameraList.Count; i++)
            {
                if (cameraList[i].ViewportActive)
                {
                    actualCamera = cameraList[i];
                    dBase.GraphicsDevice.Viewport = actualCamera.Viewport;

                    if (force2DDrawingMode)
                    {
                        for (int j = 0; j < movableList.Count; j++)
                            movableList[j].Draw(cGenericMovable.cDrawMode.simple, null);
                    }
                    else
                    {
                        #region basic shadows

                        // Basic lights take precedence: if at least one exists, soft lights are
                        // skipped even when present, and with no lights of either kind the
                        // movables are drawn in simple mode.
                        if (basicLightList.Count >= 1)
                        {
                            // Each light runs its own pass over the whole list, so with two basic
                            // lights and ten movables each active camera issues twenty movable
                            // draws plus the lights' depth-map passes.
                            for (int k = 0; k < basicLightList.Count; k++)
                            {
                                basicLightList[k].DrawHelper();
                                //We must first compute the depth map with the specific light camera
                                basicLightList[k].GetDepthMap();

                                // Each movable gets the light's ShadowMap, whose parameters
                                // GetDepthMap has just set for this camera and light.
                                for (int j = 0; j < movableList.Count; j++)
                                    movableList[j].Draw(cGenericMovable.cDrawMode.normal, basicLightList[k].ShadowMap);
                            }
                        }
                        #endregion
                        #region fast shadows

                        else if (softLightList.Count >= 1)
                        {
                            for (int k = 0; k < softLightList.Count; k++)
                            {
                                softLightList[k].DrawHelper();
                                //We must first compute the depth map with the specific light camera
                                softLightList[k].GetDepthMap();

                                for (int j = 0; j < movableList.Count; j++)
                                    movableList[j].Draw(cGenericMovable.cDrawMode.normal, softLightList[k].ShadowMap);
                            }
                        }
                        #endregion
                        else
                        {
                            for (int j = 0; j < movableList.Count; j++)
                                movableList[j].Draw(cGenericMovable.cDrawMode.simple, null);
                        }
                    }
                }
            }
            
            dBase.GraphicsDevice.Viewport = original;
        }

    }
}
