/*
 * Starts the game by building four content managers and the shared cBase, then passing the XNA
 * initialize, load, update and draw calls on to cBase and the cLogicaPNG logic. A
 * GamerServicesComponent runs beside them for trial mode. It is not added to Components, so it is
 * initialized and updated by explicit calls. cLogicaPNG is created only in LoadContent, after
 * cBase has loaded its content.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Garvovik
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class EctoplasmicGame : Microsoft.Xna.Framework.Game
    {
        cBase dBase;
        cLogicaPNG logicaJuegoPNG;
		GamerServicesComponent servicioParaControlarTrialDeMierda;

        List<ContentManager> ContentManagerList = new List<ContentManager>();

        /// <summary>
        /// Constructor
        /// </summary>
        public EctoplasmicGame()
        {                	

            // The built-in manager plus three more that share the game's services give cBase four
            // managers in all.
            ContentManagerList.Add(base.Content);
            for (int i = 0; i < 3; i++)
            {
                ContentManagerList.Add(new Microsoft.Xna.Framework.Content.ContentManager(this.Services));
            }

			dBase = new cBase(this, ContentManagerList);
            servicioParaControlarTrialDeMierda = new GamerServicesComponent(this);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {			
			
             // cBase is set up first, and base.Initialize then runs LoadContent, so cBase content
             // is loaded before the gamer services component is initialized.
             this.dBase.Initialize();
             base.Initialize();

            this.servicioParaControlarTrialDeMierda.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {             
            this.dBase.LoadContent();

            this.logicaJuegoPNG = new cLogicaPNG(this.dBase);                
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {   
            this.dBase.Update(gameTime);
            this.logicaJuegoPNG.Update(gameTime);
            base.Update(gameTime);

            this.servicioParaControlarTrialDeMierda.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
           // All drawing is done by cBase; base.Draw is not called.
           this.dBase.Draw(gameTime);                           
        }
    }
}
