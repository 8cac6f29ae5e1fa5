/*
 * Keeps a fixed pool of 22 pop-ups. On request it plays the matching sound, starts a controller
 * vibration and shows the next pooled pop-up near a given screen point. NuevaOnomatopeya picks the
 * pop-up through a round-robin index, so once all 22 have been used the oldest slot is reused and
 * no new one is allocated. UpdateIA must be called every frame to advance each pooled pop-up, and
 * Reset hides them all and stops every sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

public class cManejadorOnomatopeyas
{
    //Constantes:
    public enum cSonido
    {
        /// <summary>
        /// Each value maps to one cSound field through the switch in NuevaOnomatopeya. A value
        /// without a case there still shows the pop-up but plays nothing.
        /// </summary>
        s_onomatopeyaGenerico,
        s_1Puntos,
        s_5Puntos,
        s_10Puntos,
        s_15Puntos,
        s_20Puntos,
        s_25Puntos,
        s_combo,
        s_superCombo,
        s_megaCombo,
        s_ultraCombo
    }

    private cBase dBase;

    //Lista de la onomatopeyas
    private List<cOnomatopeya> OnomatopeyaList = new List<cOnomatopeya>();

    //Una variable que contiene la ultima onomatopeya que ha sido activada.
    //Esto nos podria servir para saber cual es la siguiente onomatopeya
    //a activar si se tienen que reemplazar onomatopeyas activadas.
    private int ultimaOnomatopeyaActivada;

    private cSound sonido_1Puntos;
    private cSound sonido_5Puntos;
    private cSound sonido_10Puntos;
    private cSound sonido_15Puntos;
    private cSound sonido_20Puntos;
    private cSound sonido_25Puntos;
    private cSound sonido_combo;
    private cSound sonido_superCombo;
    private cSound sonido_megaCombo;
    private cSound sonido_ultraCombo;
    private cSound sonido_onomatopeyaGenerico;

    public cManejadorOnomatopeyas(cBase baseVariable, SceneNode mainNode)
    {
        // dBase supplies the randomizer and the input used for vibration, so it must be set before
        // NuevaOnomatopeya is called.
        dBase = baseVariable;

        //Creamos las onomatopeyas necesarias
        for (int a = 0; a < 22 ; a++)
        {
            // The pool size fixed here is where the round-robin index wraps, because the wrap test
            // compares the index against the list count.
            OnomatopeyaList.Add(new cOnomatopeya(baseVariable, mainNode));
        }

        //Inicializamos todos los sonidos que pueden ser
        //pronunciados desde una onomatopeya
        sonido_1Puntos = new cSound(baseVariable, "sonido_1Puntos");
        sonido_5Puntos = new cSound(baseVariable, "sonido_5Puntos");
        sonido_10Puntos = new cSound(baseVariable, "sonido_10Puntos");
        sonido_15Puntos = new cSound(baseVariable, "sonido_15Puntos");
        sonido_20Puntos = new cSound(baseVariable, "sonido_20Puntos");
        sonido_25Puntos = new cSound(baseVariable, "sonido_25Puntos");
        sonido_combo = new cSound(baseVariable, "sonido_combo");
        sonido_superCombo = new cSound(baseVariable, "sonido_superCombo");
        sonido_megaCombo = new cSound(baseVariable, "sonido_megaCombo");
        sonido_ultraCombo = new cSound(baseVariable, "sonido_ultraCombo");
        sonido_onomatopeyaGenerico = new cSound(baseVariable, "sonido_onomatopeyaGenerico");
    }

    public void Reset()
    {
        //Ponemos todas las onomatopeyas en estado inactivo
        for (int a = 0; a < OnomatopeyaList.Count; a++)
        {
            // Reset leaves the round-robin index as it is, so the first pop-up after a reset goes
            // into the slot after the last one used.
            OnomatopeyaList[a].Reset();
        }
        //Paramos todos los sonidos pronunciables:
        sonido_1Puntos.Stop();
        sonido_5Puntos.Stop();
        sonido_10Puntos.Stop();
        sonido_15Puntos.Stop();
        sonido_20Puntos.Stop();
        sonido_25Puntos.Stop();
        sonido_combo.Stop();
        sonido_superCombo.Stop();
        sonido_megaCombo.Stop();
        sonido_ultraCombo.Stop();
        sonido_onomatopeyaGenerico.Stop();
    }

    //Metodo que se encarga de calcular una posicion aleatoria para cada onomatopeya que
    //se crea.
	private Vector2 GetPositionAleatoriaParaOnomatopeya()
	{
		// One roll in the 0–100 range picks one of four directions in equal quarters, and a second
		// roll picks a distance of 150–300. For example, a roll of 60 with distance 200 falls in
		// the third quarter and gives (0, 200), an offset straight along positive y.
		float randomFloatForPosition = dBase.Randomizer.GetRandomFloat(0f, 100f);
		float offsetPos = dBase.Randomizer.GetRandomFloat(150f, 300f);
		if (randomFloatForPosition < 25f)
		{
			return new Vector2(offsetPos, 0f);
		}
		if (randomFloatForPosition < 50f)
		{
			return new Vector2(- offsetPos, 0f);
		}
		if (randomFloatForPosition < 75f)
		{
			return new Vector2(0f, offsetPos);
		}
		return new Vector2(0f, - offsetPos);
	}

    //metodo que crea una nueva onomatopeya. El vector2 pos hace referencia a la posición en la pantalla donde aparece la onomatopeya.
    //El string textureName hace referencia a la textura que queremos que tenga la onomatopeya.
    //El enumerado sonido determina el sonido que se va a pronunciar. Aunque no hayan mas variables en el juego se pueden incluir
    //mas integrando en el enumerado nuevos tipos de sonido en el orden correspondiente.
    public void NuevaOnomatopeya(Vector2 pos, string textureName, cSonido sonidoType, int probabilidad, float tiempoMantenimiento = 2)
    {
        // A position equal to cGenericMovable.POSICIONATOMARPORCULO2D is ignored entirely: there
        // is no vibration, no sound and no pop-up, and the round-robin index does not advance.
        if (pos != cGenericMovable.POSICIONATOMARPORCULO2D)
        {
            // Vibration starts with the same fixed arguments for every pop-up, whatever the sound
            // type.
            dBase.Input.NuevaVibracion(0.3f, false, 1.0f);

            switch (sonidoType)
            {
                case cSonido.s_1Puntos:
                    // RestartAndPlay is called on the shared cSound field, so all pop-ups of the
                    // same type use one sound instance.
                    sonido_1Puntos.RestartAndPlay();
                    break;

                case cSonido.s_5Puntos:
                    sonido_5Puntos.RestartAndPlay();
                    break;

                case cSonido.s_10Puntos:
                    sonido_10Puntos.RestartAndPlay();
                    break;

                case cSonido.s_15Puntos:
                    sonido_15Puntos.RestartAndPlay();
                    break;

                case cSonido.s_20Puntos:
                    sonido_20Puntos.RestartAndPlay();
                    break;

                case cSonido.s_25Puntos:
                    sonido_25Puntos.RestartAndPlay();
                    break;

                case cSonido.s_combo:
                    sonido_combo.RestartAndPlay();
                    break;

                case cSonido.s_superCombo:
                    sonido_superCombo.RestartAndPlay();
                    break;

                case cSonido.s_megaCombo:
                    sonido_megaCombo.RestartAndPlay();
                    break;

                case cSonido.s_ultraCombo:
                    sonido_ultraCombo.RestartAndPlay();
                    break;

                case cSonido.s_onomatopeyaGenerico:
                    sonido_onomatopeyaGenerico.RestartAndPlay();
                    break;
            }

            //Activamos la onomatopeya
            OnomatopeyaList[ultimaOnomatopeyaActivada].Activar(pos
            + GetPositionAleatoriaParaOnomatopeya(), textureName, probabilidad,
            tiempoMantenimiento);

            //Ahora actualizamos la variable que guarda la ultima onomatopeya
            //activada.
            //(Esto se hace para que la proxima onomatopeya si estan todas activadas
            //se reemplaze la ultima onomatopeya en el proceso de activación)
            ultimaOnomatopeyaActivada++;

            //si por algun casual la ultima onomatopeya activada es igual a la ultima onomatopeya
            //de la lista, volvemos al principio con la variable.
            if (ultimaOnomatopeyaActivada >= OnomatopeyaList.Count)
            {
                // With 22 slots the index runs from 0 to 21, and the 23rd pop-up is activated in
                // slot 0 again.
                ultimaOnomatopeyaActivada = 0;
            }
        }
    }

    //metodo que actualiza todas las onomatopeyas creadas
    public void UpdateIA()
    {
        //actualizamos todas las onomatopeyas
        for (int a = 0; a < OnomatopeyaList.Count; a++)
        {
            // Every pooled pop-up is updated on each call, whether or not it was ever activated.
            OnomatopeyaList[a].UpdateIA();
        }
    }



}
