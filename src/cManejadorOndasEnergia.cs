/*
 * Keeps a fixed pool of nine energy waves, each paired with a scorch mark at the same index, and
 * hands them out in turn. A new wave rumbles the controller, starts the next pooled wave, and
 * places its mark with a random texture and rotation. It then asks the final boss to kill the
 * inner ghosts at that point. UpdateIA advances every wave, and a one-shot flag lets other code
 * notice that a wave has just fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

public class cManejadorOndasEnergia
{
	cBase dBase;
	/// <summary>
	/// Index of the next wave and mark to reuse; it wraps, so the tenth wave takes over slot 0 from
	/// the first.
	/// </summary>
	int ultimaOndaEnergiaActivada;
    bool ondaRecienActivada;
    List<cOndaEnergiaTipo2> OndaEnergiaList = new List<cOndaEnergiaTipo2>();
    cJefeFinal JefeFinal;

    List<cFondo2D> marcaList = new List<cFondo2D>();

    public cManejadorOndasEnergia(cBase baseVariable, SceneNode mainNode, cJefeFinal JefeFinal)
    {
        dBase = baseVariable;
        this.JefeFinal = JefeFinal;

        // Both lists are filled in the same loop, so they have equal length and Reset can index
        // marcaList by the wave count.
        for (int i = 0; i < 9; i++)
        {
            OndaEnergiaList.Add(new cOndaEnergiaTipo2(dBase, mainNode, true));
            marcaList.Add(new cFondo2D(dBase, mainNode, "Otras/planoNormal", "marcaExplosion_1", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(512, 512), 5 + i, true));
        }
    }

    public void Reset()
    {
        ondaRecienActivada = false;

        for (int i = 0; i < this.OndaEnergiaList.Count; i++)
        {
            this.OndaEnergiaList[i].Reset();
            this.marcaList[i].Position2D =cGenericMovable.POSICIONATOMARPORCULO2D;
            this.marcaList[i].Fading = 0;
        }
    }

    public void NuevaOndaEnergia(Vector2 pos, string textureName)
    {
        // A position equal to the sentinel is ignored entirely, with no rumble, wave, mark or
        // kill.
        if (pos != cGenericMovable.POSICIONATOMARPORCULO2D)
        {
            this.dBase.Input.NuevaVibracion(1.0f, true, 0.6f);

            this.ondaRecienActivada = true;
            this.OndaEnergiaList[this.ultimaOndaEnergiaActivada].Activar(pos, textureName);

            this.marcaList[this.ultimaOndaEnergiaActivada].Position2D= pos;
            this.marcaList[this.ultimaOndaEnergiaActivada].Fading = 1;
            this.marcaList[this.ultimaOndaEnergiaActivada].TextureName = "marcaExplosion_" + this.dBase.Randomizer.GetRandomInt(1, 3).ToString();
            this.marcaList[this.ultimaOndaEnergiaActivada].Node.Rotation =  new Vector3(0, 0, this.dBase.Randomizer.GetRandomFloat(0, 360)/360);

            this.ultimaOndaEnergiaActivada++;

            if (this.ultimaOndaEnergiaActivada >= this.OndaEnergiaList.Count)
            {
                
                this.ultimaOndaEnergiaActivada = 0;
            }

            this.JefeFinal.MatarFantasmasInteriores(pos);
        }
    }

    public bool OndaRecienActivada
    {
        get
        {
            // Reading clears the flag, so only the first reader after a wave sees true.
            if (this.ondaRecienActivada)
            {
                this.ondaRecienActivada = false;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

	public void UpdateIA()
	{		
		for (int i = 0; i < this.OndaEnergiaList.Count; i++)
        {
            this.OndaEnergiaList[i].UpdateIA();       
        }
	}
}
