using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace EctoplasmicWars360
{
    //This class manages the stuffs to the 2d engine.
    public class SceneManager2D
    {
        private cBase dBase;

        //This variable stores if we want the 2d scene manager to draw using alpha blending
        //In multiPlayer or in powerHour modes we don't need to draw with the "Alpha" bool enabled to false,
        //becase in player resolution mode we have objects that comes from the outside to the inside, and also for
        //score reasons, so, we want to see the 2d objects with translucide golden color.

        //but in multiplayer, and in powerhour microgames, we disable the "variable2DBlendMode" for drawing the 2d
        //platform objects faster.

        private bool variable2DBlendMode;

        private List<cGenericMovable> movable2DList = new List<cGenericMovable>();

        //This variables is to order the "movable2DList" with the best method to draw faster...
        private List<cGenericMovable> tempMovable2DList = new List<cGenericMovable>();
        //The time gap to order it...
        private cTimer RQGOrderTimer;
        //The time to doe it
        private float _RQGOrderTime;
        //And the bool that indicates it
        private bool orderRQG;
        
        public SceneManager2D(cBase baseVariable)
        {
            dBase = baseVariable;
            //
            RQGOrderTimer = new cTimer(dBase);
            _RQGOrderTime = 1f;
            orderRQG = false;
            variable2DBlendMode = false;
        }

        public void Initialize()
        { }

        private void OrderMovable2DListByRQG()
        {
            if (orderRQG && movable2DList.Count>1)
            {
                orderRQG = false;

                tempMovable2DList.Clear();
                for (int i = 0; i < movable2DList.Count; i++)
                    tempMovable2DList.Add(movable2DList[i]);
                dBase.Basics.MergeSortMovable(movable2DList, tempMovable2DList, 0, movable2DList.Count - 1);
            }
        }

        public void ComprobeRQGOrderingTime()
        {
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

        public void AddMovable2D(cMovable2D movable2D)
        {
            movable2DList.Add(movable2D);
        }

        public bool Variable2DBlendMode
        {
            get { return variable2DBlendMode; }
            set { variable2DBlendMode = value; }
        }

        public int NumActualMovables2D
        {
            get { return movable2DList.Count; }
        }

        public cGenericMovable GetMovable2D(int index)
        {
            return movable2DList[index];
        }

        public void Update()
        {
            
        }

        public void PrepareForDraw()
        {
            ComprobeRQGOrderingTime();
            OrderMovable2DListByRQG();
        }

        public void Draw()
        {
            if (variable2DBlendMode)
            {
                for (int i = 0; i < movable2DList.Count; i++)
                {
                    if (movable2DList[i].Alpha)
                        dBase.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    else
                        dBase.SpriteBatch.Begin();
                    
                    movable2DList[i].Draw(cGenericMovable.cDrawMode.normal, null);
                    
                    dBase.SpriteBatch.End();
                    
                }
            }
            else
            {
                dBase.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                for (int i = 0; i < movable2DList.Count; i++)
                    movable2DList[i].Draw(cGenericMovable.cDrawMode.normal, null);
                dBase.SpriteBatch.End();
                
            }
        }

    }
}
