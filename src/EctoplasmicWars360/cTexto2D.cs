/*
 * Draws a text string in one loaded SpriteFont as a 2D movable, tinted by its diffuse color with
 * Fading as alpha. It relies on the SpriteBatch Begin and End that SceneManager2D.Draw places
 * around movables.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace EctoplasmicWars360
{
    public class cTexto2D : cMovable2D
    {
        SpriteFont contenedorTexto;

        string texto;

        public cTexto2D(cBase baseVariable, int RQG)
            : base(baseVariable, RQG, "generic2DText_")
        {
            texto = "";
            contenedorTexto = dBase.ContentManager.Load<SpriteFont>("fuentes/fuente1");
            // This start value goes to the field directly, so it skips the scaling done by the
            // Position2D setter.
            position2D = new Vector2(0.5f, 0.5f);
        }

        public override Vector2 Position2D
        {
            get { return position2D; }
            set 
            { 
            // X is scaled from a 1024-wide reference to the real width; for example, X = 512 at a
            // real width of 1280 stores 640.
            position2D = new Vector2(
                dBase.Basics.RealResolution.X * value.X / 1024f,
                dBase.Basics.RealResolution.Y * value.Y / -768f
                ); }
        }
        
        public string Texto
        {
            get { return texto; }
            set { texto = value; }

        }

        public override void Draw(cDrawMode mode, Effect effect)
        {
            // Nothing is drawn while inactive or when Fading is zero or below.
            if (active==true && Fading>0f)
            {
                dBase.SpriteBatch.DrawString(contenedorTexto, texto, 
                        this.Position2D,
                        new Color(diffuseColor.X, diffuseColor.Y, diffuseColor.Z, Fading), 
                        0,  new Vector2(0,0),
                        scale2D.X, 
                        SpriteEffects.None, 0);
            }
        }
    }
}
