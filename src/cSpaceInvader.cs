/*
 * Runs a flying enemy that, once activated, follows a spline to a point offset from its target and
 * fires shots straight down from a pool of forty sprites. The path is rebuilt at random 0.5 to 2
 * unit intervals. UpdateIA drives it each frame: it ticks the chase timer, fades the enemy and its
 * shots in or out, then calls GestionarDisparos to launch and move shots. When the chase timer
 * ends, the path points far past the target and the enemy fades out.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cSpaceInvader : cFondo2D
{
    private List<cFondo2D> fondoDisparoList = new List<cFondo2D>();
    private List<cSpline> splineDisparoList = new List<cSpline>();

    private int disparoActual;

    private cTimer temporizadorEntreDisparos;

    bool activado;
    /// <summary>
    /// Counts down the chase; while it is nonzero and activado is set, UpdateIA keeps re-aiming at
    /// the target.
    /// </summary>
    cTimer temporizadorDandoPorCulo;
    cTimer temporizadorEntreRecalculado;
    cSpline splineParaDarPorCulo;

    Vector2 targetOffset;

    public cSpaceInvader(cBase baseVariable, SceneNode mainNode, Vector2 offset, Vector2 pos, Vector2 sca, int RQG2D)
        : base(baseVariable, mainNode, "Otras/planoNormal", "spaceInvader", pos, sca, RQG2D, true)
    {
        this.Position2D = POSICIONATOMARPORCULO2D;
        this.Fading = 0;

        activado = false;
        targetOffset = offset;

        temporizadorDandoPorCulo = new cTimer(dBase);
        temporizadorEntreRecalculado = new cTimer(dBase);
        splineParaDarPorCulo = new cSpline(dBase);

        // Each shot gets its own sprite, one render group below the enemy, and its own two-point
        // spline, both starting at POSICIONATOMARPORCULO2D.
        for(int i = 0; i < 40; i++)
        {
            fondoDisparoList.Add(new cFondo2D(dBase, mainNode, defaultMalla, "disparoSpaceInvader", POSICIONATOMARPORCULO2D, new Vector2(20, 20), RQG2D - 1, true));
            fondoDisparoList[i].Fading = 0;

            splineDisparoList.Add(new cSpline(dBase));
            splineDisparoList[i].AddPoint2D(POSICIONATOMARPORCULO2D, false);
            splineDisparoList[i].AddPoint2D(POSICIONATOMARPORCULO2D, true);
        }

        this.temporizadorEntreDisparos = new cTimer(dBase);
        this.disparoActual = 0;
    }

    public void Activar(cMovable3D target)
    {
        activado = true;
        temporizadorDandoPorCulo.ActualTime = 10;

        // Appears 800 units along +Y from its chase point, so the first path leg comes in from
        // that side.
        this.Position2D = target.Position2D + targetOffset + new Vector2(0, 800);
    }

    public void GestionarDisparos()
    {
        // A slot is reused only after its previous shot's spline has ended, so if the next slot is
        // still in flight, firing waits.
        if (activado && temporizadorEntreDisparos.GetZero() && splineDisparoList[disparoActual].EndState == true)
        {
            temporizadorEntreDisparos.ActualTime = 1;

            splineDisparoList[disparoActual].Clear();
            splineDisparoList[disparoActual].Restart();
            
            splineDisparoList[disparoActual].AddPoint2D(Position2D, false);
            // Each shot flies 2000 units along -Y from the enemy's position at launch and does not
            // follow the enemy afterwards.
            splineDisparoList[disparoActual].AddPoint2D(Position2D - new Vector2(0, 2000), true);            

            disparoActual++;
        }

        if(disparoActual >= fondoDisparoList.Count) disparoActual = 0;

        temporizadorEntreDisparos.Update();

        for (int i = 0; i < fondoDisparoList.Count; i++)
        {
            if (!splineDisparoList[i].EndState)
            {
                // Shots advance by a 0.1 step per call and only until their spline ends.
                splineDisparoList[i].UpdateUntilEnd(0.1f);
                fondoDisparoList[i].Position2D = splineDisparoList[i].GetActualPoint2D();
            }
        }
    }

    public bool GetDisparoCoincideEnPos(Vector2 pos)
    {
        for (int i = 0; i < fondoDisparoList.Count; i++)
        {
            // Only visible shots, with Fading above 0, count, and the hit radius is 30 units.
            if (fondoDisparoList[i].Fading > 0 && Math.Abs(Vector2.Distance(fondoDisparoList[i].Position2D, pos)) < 30)
                return true;
        }
        return false;
    }

    public void Reset()
    {
        this.temporizadorDandoPorCulo.ActualTime = 0;
        activado = false;
    }

    public void RecalcularSplinePorculera(cMovable3D target, bool pirarse)
    {
        // pirarse forces a rebuild at once, whatever the interval timer holds.
        if (temporizadorEntreRecalculado.GetZero() || pirarse)
        {
            temporizadorEntreRecalculado.ActualTime = dBase.Randomizer.GetRandomFloat(.5f, 2);

            splineParaDarPorCulo.Clear();
            splineParaDarPorCulo.Restart();

            splineParaDarPorCulo.AddPoint2D(Position2D, false);

            if (!pirarse)
            {
                splineParaDarPorCulo.AddPoint2D(target.Position2D + targetOffset, true);
            }
            else
            {
                // Leaving aims 10000 units along +Y from the target rather than at the chase
                // offset.
                splineParaDarPorCulo.AddPoint2D(target.Position2D + new Vector2(0, 10000), true);
            }
        }

        temporizadorEntreRecalculado.Update();
    }

    public void UpdateIA(cMovable3D target)
    {
        if(activado && !temporizadorDandoPorCulo.GetZero())
        {
            RecalcularSplinePorculera(target, false);

            temporizadorDandoPorCulo.Update();

            // The timer expired on this call, so the leaving path is built once and the enemy is
            // deactivated; this block won't run again until Activar.
            if (temporizadorDandoPorCulo.GetZero())
            {
                RecalcularSplinePorculera(target, true);

                activado = false;                
            }
        }

        if (activado)
        {
            this.IncrementarFading(1);

            for (int i = 0; i < fondoDisparoList.Count; i++)
            {
                fondoDisparoList[i].IncrementarFading(1);
            }

            // The active chase advances the path by a step of 1, while the inactive branch uses a
            // ten times smaller step.
            splineParaDarPorCulo.UpdateUntilEnd(1);
        }
        else
        {
            this.DecrementarFading(1);

            for (int i = 0; i < fondoDisparoList.Count; i++)
            {
                fondoDisparoList[i].Position2D = POSICIONATOMARPORCULO2D;
                fondoDisparoList[i].DecrementarFading(1);
            }

            splineParaDarPorCulo.UpdateUntilEnd(0.1f);
        }

        if (this.Fading > 0)
        {
            // Once fully faded, the enemy stops following the spline and stays where it was.
            this.Position2D = splineParaDarPorCulo.GetActualPoint2D();
        }

        GestionarDisparos();
    }
}
