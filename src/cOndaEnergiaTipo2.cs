/*
 * Plays a one-shot explosion animation with a random look each time it fires. Activar works only
 * while the wave is off: it plays a sound picked by texture name, then randomizes scale, rotation
 * and playback speed and starts the animation. UpdateIA must run every frame: it switches the wave
 * off when the animation reaches its end state and, on any frame where it is off, calls Reset,
 * which sets Fading to 0 and stops both sounds. It always finishes with the base Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class cOndaEnergiaTipo2 : cAnimation2D {
    //Variables
    private bool activada;
    private float scaActual;
    private float rotacionActual;
    private float velocidad;
    private cSound sonidoExplosionNuclear;
    private cSound sonidoExplosionEnergetica;

    //Constructor
    public cOndaEnergiaTipo2(cBase baseVariable, SceneNode mainNode, bool dictionary)
        : base(baseVariable, mainNode, "Otras/planoNormal", "explosionNuclear", new animLimits(0, 25, 25), cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(800, 800), cGenericMovable.MAX_RQG, dictionary) {
        activada = false;
        sonidoExplosionNuclear = new cSound(dBase, "sonidoExplosionNuclear");
        sonidoExplosionEnergetica = new cSound(dBase, "sonidoExplosionEnergetica");
    }

    //Activar la onda, si estaba desactivada
    public void Activar(Vector2 basePosition, string textureName) {
        //Solo activamos la onda solo si esta desactivada, si no no la activamos
        if (!activada) {
            // Any texture name other than "explosionNuclear" plays the energy sound.
            if (textureName == "explosionNuclear") {
                sonidoExplosionNuclear.Play();
            }
            else {
                sonidoExplosionEnergetica.Play();
            }

            //Generamos la escala maxima de la animacion
            Restart();
            BaseTextureName = textureName;
            // Uniform scale between 800 and 1600, applied to both axes.
            scaActual = dBase.Randomizer.GetRandomFloat(800 * 1, 800 * 2);
            Scale2D = new Vector2(scaActual, scaActual);

            //Generacion de la rotacion de la animacion
            rotacionActual = dBase.Randomizer.GetRandomFloat(-45.0f, 45.0f) / 360.0f;
            Node.fRotation = new Vector3(0.0f, 0.0f, rotacionActual);

            //generacion velocidad animacion
            velocidad = dBase.Randomizer.GetRandomFloat(0.5f, 3.0f);
            // Replaces the third animation limit (25 in the constructor) with 25 times the random
            // speed, truncated: 0.5 gives 12, 2.0 gives 50, 3.0 gives 75.
            AnimationLimits = new animLimits(AnimationLimits.X, AnimationLimits.Y, (int)(25 * velocidad));

            //Posicionamos la animacion
            Position2D = basePosition;

            //Cambiamos el estado de activada y ponemos a la agrupacion de animaciones en fading 1
            activada = true;
            // The flag is set before Play so that the next UpdateIA treats the wave as running and
            // does not reset it.
            Fading = 1;

            //empezamos la animacion
            Play();
        }
    }

    //Reseteamos a los valores iniciales si es necesario
    public void Reset() {
        activada = false;
        Fading = 0;
        Stop();
        sonidoExplosionNuclear.Stop();
        sonidoExplosionEnergetica.Stop();
    }

    //Actualizacion del elemento en cada frame
    public void UpdateIA() {
        //si la explosion esta activada
        if (activada) {
            //si la animacion termina
            if (GetEndState()) {
                activada = false;
                Stop();
            }
        }
        else {
            // On every frame while inactive, this also stops both sounds, so a sound still playing
            // when the animation ends is cut off on the next frame.
            Reset();
        }

        //UpdateIA Base
        Update();
    }
}
