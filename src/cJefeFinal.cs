/*
 * The final boss of the boss levels: a ghost saucer (platillo) that carries inner ghosts
 * (fantasmas interiores) around it. On a boss level it flies about the terrain and toward the
 * player along a spline and hurts him when it touches him; only energy waves can reach it, and
 * each wave that lands near it kills one inner ghost. When the last one dies the level ends and
 * the saucer is blown up with its own nuclear explosion. On any other level it is hidden and does
 * nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

public class cJefeFinal
{
    private const int MAX_FANTASMAS_INTERIORES = 9;
    //Alcance de una onda de energia, el mismo que RADIO_EXPLOSION_FANTASMA
    private const float RADIO_ALCANCE_ONDA = 600.0f;
    private const float RADIO_FANTASMAS_INTERIORES = 200.0f;
    private static int RQG_PLATILLO = cGenericMovable.MAX_RQG / 2 + 20000;
    //Lejos del portal de los personajes
    private static Vector2 POSICION_INICIAL = new Vector2(2500, 2500);

    private cBase dBase;
    private cAnimation2D platillo;
    private List<cAnimation2D> fantasmasInterioresList = new List<cAnimation2D>();
    private int numFantasmasInterioresVivos;
    private cOndaEnergiaTipo2 explosion;
    private cSpline splineMovimiento;
    private cTimer temporizadorActualizacion;
    private float velocidadMovimiento;
    private float anguloFantasmasInteriores;
    private bool nivelConJefe;
    private bool explotando;

    public cJefeFinal(cBase baseVariable, SceneNode mainNode)
    {
        dBase = baseVariable;

        platillo = new cAnimation2D(dBase, mainNode, cObject.defaultMalla, "FantasmaGordo_HaciaAbajo", new animLimits(0, 32, 20),
            cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(700, 700), RQG_PLATILLO, true);
        platillo.SetLoop(true);

        for (int i = 0; i < MAX_FANTASMAS_INTERIORES; i++)
        {
            fantasmasInterioresList.Add(new cAnimation2D(dBase, mainNode, cObject.defaultMalla, "FantasmaRojo_HaciaAbajo", new animLimits(0, 32, 20),
                cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(120, 120), RQG_PLATILLO + 1, true));
            fantasmasInterioresList[i].SetLoop(true);
        }

        explosion = new cOndaEnergiaTipo2(dBase, mainNode, true);
        splineMovimiento = new cSpline(dBase);
        temporizadorActualizacion = new cTimer(dBase);

        nivelConJefe = false;
        Ocultar();
    }

    public bool QuedanFantasmasInterioresVivos
    {
        get { return numFantasmasInterioresVivos > 0; }
    }

    public void Reset(cDefinicionNivel definicionNivel)
    {
        nivelConJefe = definicionNivel.defNivel.tipoNivel == cDefNivel.NIVEL_ELIMINAR_BOSS;
        explotando = false;
        explosion.Reset();
        temporizadorActualizacion.ActualTime = 0;

        if (nivelConJefe)
        {
            numFantasmasInterioresVivos = Math.Min(definicionNivel.defNivel.numFantasmasInterioresEnJefeFinal, MAX_FANTASMAS_INTERIORES);
            platillo.Position2D = POSICION_INICIAL;
            platillo.Fading = 1;
            platillo.Play();
            ColocarFantasmasInteriores();
        }
        else
        {
            Ocultar();
        }
    }

    public void UpdateIA(cPlayer player)
    {
        if (!nivelConJefe)
            return;

        explosion.UpdateIA();

        if (explotando)
        {
            platillo.DecrementarFading(1);
            for (int i = 0; i < fantasmasInterioresList.Count; i++)
                fantasmasInterioresList[i].DecrementarFading(1);
            return;
        }

        //Movimiento por el terreno y hacia el jugador
        if (temporizadorActualizacion.GetZero())
        {
            temporizadorActualizacion.ActualTime = dBase.Randomizer.GetRandomFloat(2.0f, 5.0f);

            Vector2 destino;
            if (player != null && !player.Muerto() && dBase.Randomizer.GetRandomInt(0, 100) < 60)
                destino = player.Position2D;
            else
                destino = new Vector2(-4096 + dBase.Randomizer.GetRandomFloat(0, 8192), 4096 - dBase.Randomizer.GetRandomFloat(0, 8192));

            splineMovimiento.Restart();
            splineMovimiento.Clear();
            splineMovimiento.AddPoint2D(platillo.Position2D, false);
            splineMovimiento.AddPoint2D(destino, true);
            velocidadMovimiento = dBase.Randomizer.GetRandomFloat(0.05f, 0.15f);
        }
        temporizadorActualizacion.Update();

        splineMovimiento.UpdateUntilEnd(velocidadMovimiento);
        platillo.Position2D = splineMovimiento.GetActualPoint2D();
        platillo.Update();

        ColocarFantasmasInteriores();

        //Colision con el jugador
        if (player != null && !player.Muerto() && dBase.Basics.InRadius2D(player.Position2D, platillo.Position2D, platillo.Scale.X / 2.0f))
        {
            if (player.TemporizadorEntreCambios.GetZero())
            {
                player.TemporizadorEntreCambios.ActualTime = 1.0f;
                player.ActivarRebote(Vector2.Normalize(player.Position2D - platillo.Position2D));
                player.PorcentajeVida -= 20.0f;
            }
        }
    }

    public void MatarFantasmasInteriores(Vector2 pos)
    {
        if (nivelConJefe && !explotando && numFantasmasInterioresVivos > 0 &&
            Math.Abs(Vector2.Distance(pos, platillo.Position2D)) < RADIO_ALCANCE_ONDA)
        {
            numFantasmasInterioresVivos--;
            ColocarFantasmasInteriores();
        }
    }

    public void ActivarExplosionDestruccionPlatillo()
    {
        explotando = true;
        numFantasmasInterioresVivos = 0;
        explosion.Activar(platillo.Position2D, "explosionNuclear");
    }

    //Los fantasmas vivos giran alrededor del platillo; los muertos no se ven
    private void ColocarFantasmasInteriores()
    {
        anguloFantasmasInteriores += dBase.FSpeed / 1000;
        for (int i = 0; i < fantasmasInterioresList.Count; i++)
        {
            if (i < numFantasmasInterioresVivos)
            {
                float angulo = anguloFantasmasInteriores + MathHelper.TwoPi * i / MAX_FANTASMAS_INTERIORES;
                fantasmasInterioresList[i].Position2D = platillo.Position2D + RADIO_FANTASMAS_INTERIORES * new Vector2((float)Math.Cos(angulo), (float)Math.Sin(angulo));
                fantasmasInterioresList[i].Fading = 1;
                fantasmasInterioresList[i].Play();
                fantasmasInterioresList[i].Update();
            }
            else
            {
                fantasmasInterioresList[i].Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
                fantasmasInterioresList[i].Fading = 0;
            }
        }
    }

    private void Ocultar()
    {
        numFantasmasInterioresVivos = 0;
        platillo.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
        platillo.Fading = 0;
        ColocarFantasmasInteriores();
    }
}
