/*
 * Drives a one-shot energy pulse on an animated sprite. Once switched on, UpdateEnergia grows the
 * sprite's 2D scale on both axes on each call and raises its fading while it grows. When both axes
 * reach the maximum it lowers the fading instead, and then switches itself off and resets the
 * scale. On every call, whether on or off, the sprite is kept at a fixed offset from a position
 * the caller supplies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

#region Clase descendiente de cAnimation2D. Cinematica normal.
/***********************************************************
******Descendiente de la Clase cAnimation2D. Cinemática******
******de tipo Onda Energia 1.************************
************************************************************/
public class cOndaEnergiaTipo1 : cAnimation2D
{
    #region Variables de Instancia
    private bool activada;
    protected Vector2 offsetEnergia;
    protected Vector2 minScaleEnergia;
    protected Vector2 maxScaleEnergia;
    protected float velocidadEscaladoEnergia;
    private bool maximoAlcanzado;
    private Vector2 escalaEnergia;
    #endregion

    public cOndaEnergiaTipo1
        (cBase baseVariable,
        SceneNode mainNode)
        : base(baseVariable,
        mainNode,
        "Otras/planoNormal",
        "explosionNuclear",
        new animLimits(0, 25, 25),
        cGenericMovable.POSICIONATOMARPORCULO2D,
        new Vector2(1, 1),
        2,
         true)
    {
        Fading = 0.0f;
        this.offsetEnergia = new Vector2(0, -55);
        this.minScaleEnergia = new Vector2(1.0f, 1.0f);
        this.maxScaleEnergia = new Vector2(600.0f, 600.0f);
        // Both axes grow at the same rate from (1,1). At FSpeed 1 each gains 2 per call, so both
        // reach the 600 cap together after about 300 calls.
        this.velocidadEscaladoEnergia = 2.0f;//El producto vectorial nos dará las mismas unidades por ciclo en los dos ejes
        this.activada = false;

    }//Fin de Constructor

    /*********************
    *****METODOS PUBLICOS*
    **********************/
    #region Metodos publicos
    public bool Activada
    {
        // Write-only. Setting it true starts a pulse from whatever scale and fading are current;
        // these are reset only when a pulse ends.
        set { this.activada = value; }
    }

    /*******************************************************************
    * El método Update de cOndaEnergiaTipo1                       *
    ******************************************************************/
    public void UpdateEnergia(Vector2 basePosition)
    {
        if (activada)
        {
            //Crecimiento desde y hasta posiciones determinas
            maximoAlcanzado = true;
            // The flag set just above stays true only if neither axis grows below, so fading
            // starts on the first call where both axes are capped.
            escalaEnergia = Scale2D;
            if (escalaEnergia.X >= maxScaleEnergia.X)
            {
                escalaEnergia.X = maxScaleEnergia.X;
            }//Fin de Cond
            else
            {
                // A step can overshoot, for example from 599 to 601, and the cap is then applied
                // on the following call.
                escalaEnergia.X += velocidadEscaladoEnergia * dBase.FSpeed;//mientras no se alcanze la escalaMax de X, se escalará unidireccionalmente deacuerdo a la velocidadEscalado
                maximoAlcanzado = false;
            }//Fin de Else
            if (escalaEnergia.Y >= maxScaleEnergia.Y)
            {
                escalaEnergia.Y = maxScaleEnergia.Y;
            }//Fin de Cond
            else
            {
                escalaEnergia.Y += velocidadEscaladoEnergia * dBase.FSpeed;//mientras no se alcanze la escalaMax de Y, se escalará unidireccionalmente deacuerdo a la velocidadEscalado
                maximoAlcanzado = false;
            }//Fin de Else
            Scale2D = escalaEnergia;

            //Fading
            if (maximoAlcanzado)
            {
                // Once fading reaches 0 or below, the pulse stops and the scale returns to (1,1),
                // ready for the next activation.
                DecrementarFading(2.0f);
                if (Fading <= 0.0f)
                {
                    activada = false;
                    Scale2D = minScaleEnergia;
                }//Fin de Cond
            }//Fin de Cond
            else
            {
                IncrementarFading(2.0f);
            }//Fin de Cond
        }//Fin de Cond
        Position2D = basePosition + offsetEnergia;
    }//Fin de UpdateEnergia
    #endregion

}//Fin de Clase cOndaEnergiaTipo1
#endregion
