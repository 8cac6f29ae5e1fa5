/*
 * The player's ghost-vacuum ray. NewDisparo fires it at a target, or to its full length along the
 * player's direction, while it is active and charged; any shot but the one at the ray machine
 * spends charge. The ray has three colours, and each one catches only the ghosts of its colour;
 * the mouse wheel, or the pad's D-pad, triggers and shoulders, moves between them. UpdateIA must
 * run once a frame after NewDisparo: it changes the colour, plays the ray and hides it on frames
 * when it did not fire.
 */
using System;
using Microsoft.Xna.Framework;

public class cAspirador : cDisparo2D
{
    public enum cTipoRayo { rayoAzul, rayoVerde, rayoRojo }

    //Distancia maxima a la que se puede atrapar un fantasma o la ray machine
    public const int DISTANCIA_MAXIMA_RAYO = 600;

    //Carga que se gasta por segundo de disparo
    private const float CONSUMO_POR_SEGUNDO = 20.0f;
    private const float GROSOR_RAYO = 60.0f;

    private cTipoRayo tipoRayo;
    private float cargaRayos;
    private cAnimation2D rayo;
    private bool disparado;

    public cAspirador(cBase baseVariable, SceneNode mainNode)
        : base(baseVariable, mainNode)
    {
        escalaMaximaDisparo = 400.0f;

        rayo = new cAnimation2D(dBase, dMainNode, cObject.defaultMalla, "rayo_rojo", new animLimits(0, 9, 20),
            cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(escalaMaximaDisparo, GROSOR_RAYO), 1, true);
        rayo.SetLoop(true);

        Reset(true);
    }

    public cTipoRayo TipoRayo
    {
        get { return tipoRayo; }
    }

    public bool RayoAzul
    {
        get { return tipoRayo == cTipoRayo.rayoAzul; }
    }

    public bool RayoVerde
    {
        get { return tipoRayo == cTipoRayo.rayoVerde; }
    }

    public bool RayoRojo
    {
        get { return tipoRayo == cTipoRayo.rayoRojo; }
    }

    public float CargaRayos
    {
        get { return cargaRayos; }
        set
        {
            cargaRayos = value;
            if (cargaRayos < 0) cargaRayos = 0;
            if (cargaRayos > 100) cargaRayos = 100;
        }
    }

    public float GetEscalaMaximaRayo()
    {
        return escalaMaximaDisparo;
    }

    //Dispara el rayo desde la boquilla hasta el target, o hasta su longitud maxima si no hay target
    public bool NewDisparo(cPlayer jugador, cMovable3D target, Vector2 direccion, Vector2 offset, bool force)
    {
        if (!Active || (!force && cargaRayos <= 0))
            return false;

        //La ray machine se usa sin carga y no la gasta
        if (!force)
            CargaRayos -= CONSUMO_POR_SEGUNDO * dBase.FSpeed / 1000;

        Vector2 origen = jugador.Position2D + offset * direccion;
        Vector2 destino;
        if (target != null)
            destino = target.Position2D;
        else if (direccion != Vector2.Zero)
            destino = origen + Vector2.Normalize(direccion) * escalaMaximaDisparo;
        else
            destino = origen;

        Vector2 recorrido = destino - origen;
        rayo.Position2D = origen + recorrido / 2;
        rayo.Scale2D = new Vector2(recorrido.Length(), GROSOR_RAYO);
        rayo.Node.fRotation = new Vector3(0, 0, (float)Math.Atan2(recorrido.Y, recorrido.X));
        rayo.RQG = jugador.RQG + 1;
        rayo.Fading = 1;

        disparado = true;
        return true;
    }

    public override void UpdateIA(cTerrain2D terreno, cBasics.cControlSkemaType skema)
    {
        //Cambio de color: rueda del raton o cruceta, gatillos y botones superiores del pad
        float cambio = 0;
        dBase.Basics.GetControlPushedBySkemaIndexWithValue(10, skema, ref cambio);
        if (cambio != 0 && temporizadorEntreDisparos.GetZero())
        {
            tipoRayo = (cTipoRayo)(((int)tipoRayo + (cambio > 0 ? 1 : 2)) % 3);
            temporizadorEntreDisparos.ActualTime = tiempoEntreDisparos;
        }
        temporizadorEntreDisparos.Update();

        if (disparado)
        {
            rayo.BaseTextureName = "rayo_" + tipoRayo.ToString().Substring(4).ToLower();
            rayo.Play();
            rayo.Update();
        }
        else
        {
            Ocultar();
        }
        disparado = false;
    }

    public void Reset(bool reiniciar)
    {
        Ocultar();
        rayo.Stop();
        disparado = false;

        if (reiniciar)
        {
            CargaRayos = 100;
            tipoRayo = cTipoRayo.rayoRojo;
        }
    }

    private void Ocultar()
    {
        rayo.Fading = 0;
        rayo.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
    }
}
