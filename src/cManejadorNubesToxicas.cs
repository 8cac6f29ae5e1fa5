/*
 * Manages a pool of nine animated toxic clouds, reused in round-robin order. NuevaNubeToxica
 * places the next cloud, picks a random final width between 500 and 1300 and gives it five units
 * of active time. UpdateIA then fades the cloud in and grows it to that width, and after the time
 * ends it fades the cloud out. EstaEnAreaDeNubeToxicaActiva reports whether a point lies inside
 * any cloud that is fully faded in and fully grown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

public class cManejadorNubesToxicas
{
    private cBase dBase;

    private List<cAnimation2D> listaNubesToxicas = new List<cAnimation2D>();
    private List<cTimer> listaTemporizadoresNubesToxicas = new List<cTimer>();

    private int ultimaNubeToxicaActivada;

    /// <summary>
    /// Final size per cloud; only X is read, and both axes are set from it.
    /// </summary>
    private List<Vector2> escalaNubeToxicaActual = new List<Vector2>();

    float velocidadAumentoEscala = 0.75f;

    public cManejadorNubesToxicas(cBase baseVariable, SceneNode mainNode)
    {
        this.dBase = baseVariable;

        for (int i = 0; i < 9; i++)
        {
            this.listaNubesToxicas.Add(new cAnimation2D(baseVariable, mainNode, "Otras/planoNormal", "nubeToxica", new animLimits(0, 6, 31), cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(1,1), cGenericMovable.MAX_RQG - 100, true));            
            this.listaTemporizadoresNubesToxicas.Add(new cTimer(dBase));

            this.escalaNubeToxicaActual.Add(Vector2.UnitY);
        }
    }

    public void Reset()
    {
        for (int i = 0; i < listaNubesToxicas.Count; i++)
        {
            listaNubesToxicas[i].Restart();
            listaTemporizadoresNubesToxicas[i].ActualTime = 0;
            listaNubesToxicas[i].Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
            this.escalaNubeToxicaActual[i] = Vector2.UnitY;
            listaNubesToxicas[i].Scale2D = Vector2.UnitY;
        }
    }

    public bool EstaEnAreaDeNubeToxicaActiva(Vector2 pos)
    {
        for (int i = 0; i < listaNubesToxicas.Count; i++)
        {
            // The radius is half the width, so a cloud grown to 800 harms within 400 units; the
            // exact equality holds only once UpdateIA has snapped the scale, so clouds that are
            // still growing never harm.
            if (Math.Abs(Vector2.Distance(pos, listaNubesToxicas[i].Position2D)) < listaNubesToxicas[i].Scale2D.X / 2 && listaNubesToxicas[i].Fading >= 1 && listaNubesToxicas[i].Scale2D.X == this.escalaNubeToxicaActual[i].X)
            {
                return true;
            }
        }

        return false;
    }

    public void NuevaNubeToxica(Vector2 pos)
    {
        listaNubesToxicas[ultimaNubeToxicaActivada].Position2D = pos;
        this.escalaNubeToxicaActual[ultimaNubeToxicaActivada] = new Vector2(dBase.Randomizer.GetRandomFloat(500, 1300));

        // Width 0 makes the cloud grow from nothing each time a slot is reused.
        listaNubesToxicas[ultimaNubeToxicaActivada].Scale2D = Vector2.UnitY;
        listaNubesToxicas[ultimaNubeToxicaActivada].Restart();

        listaTemporizadoresNubesToxicas[ultimaNubeToxicaActivada].ActualTime = 5;

        ultimaNubeToxicaActivada++;

        if (ultimaNubeToxicaActivada >= listaNubesToxicas.Count) ultimaNubeToxicaActivada = 0;
    }

    public void UpdateIA()
    {
        for (int i = 0; i < listaNubesToxicas.Count; i++)
        {
            listaNubesToxicas[i].Play();
            listaNubesToxicas[i].Update();

            if (!listaTemporizadoresNubesToxicas[i].GetZero())
            {
                listaNubesToxicas[i].IncrementarFading(2);

                if (listaNubesToxicas[i].Scale2D.X < this.escalaNubeToxicaActual[i].X)
                {
                    // Both axes are set from X plus 0.75 times FSpeed, so the cloud stays square;
                    // at FSpeed 2 it widens by 1.5 per update.
                    listaNubesToxicas[i].Scale2D = new Vector2(listaNubesToxicas[i].Scale2D.X + (velocidadAumentoEscala * dBase.FSpeed), listaNubesToxicas[i].Scale2D.X + (velocidadAumentoEscala * dBase.FSpeed));
                }
                else
                {
                    // Snapping to the exact final width undoes any overshoot from the last step
                    // and makes the harm test's equality hold.
                    listaNubesToxicas[i].Scale2D = new Vector2(this.escalaNubeToxicaActual[i].X, this.escalaNubeToxicaActual[i].X);
                }
            }
            else
            {
                // After the active time the cloud keeps its full size while fading, at a tenth of
                // the fade-in step.
                listaNubesToxicas[i].DecrementarFading(0.2f);
            }

            this.listaTemporizadoresNubesToxicas[i].Update();
        }
    }
}
