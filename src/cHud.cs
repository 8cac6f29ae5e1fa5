/*
 * Builds and drives a game HUD out of cBasic2DObject and cCypher2D pieces: counters, four fill
 * bars with symbol and frame, an item slot, a minimap head and a night overlay. The constructor
 * creates every piece at cGenericMovable.POSICIONATOMARPORCULO2D with fading 0. Activate and
 * Desactivate move the pieces between their layout positions and that point, and a pair of flags
 * makes each one run only once per switch. UpdateIA is called per update with the player state. It
 * refreshes the counters, resizes the bars, recolours the ray bar, moves the minimap head and sets
 * the overlay's fading from valorCapaNocturna and the forced-light timer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

public class cHud {

	cBase dBase;
	/// <summary>
	/// Score currently shown. It climbs toward the real score over several UpdateIA calls instead
	/// of jumping to it.
	/// </summary>
	float puntosObtenidosAMostrar;
	/// <summary>
	/// Fading the night overlay settles to in UpdateIA, 0.7 or 0. It is kept apart from
	/// capaNocturna.Fading, which UpdateIA can force to 0.
	/// </summary>
	float valorCapaNocturna;

	cBasic2DObject capaNocturna;

	/// <summary>
	/// ForzarLuz loads this timer, and UpdateIA checks GetZero on it to decide whether the overlay
	/// shows.
	/// </summary>
	cTimer temporizadorLuzForzada;

	cCypher2D marcadorNumeroVidasPlayers;
	cCypher2D marcadorPorcentajeVidaPlayers;
	cCypher2D marcadorRayoRestantePlayers;
	cCypher2D marcadorPuntosObtenidosPlayers;
	
	cBasic2DObject contenedorItem;
	cBasic2DObject itemCapturado;
	cBasic2DObject contenedorVidas;
	cBasic2DObject contenedorPuntos;

	cBasic2DObject barraPoder_simbolo;
	cBasic2DObject barraPoder_pila;
	cBasic2DObject barraPoder_relleno;

	cBasic2DObject barraRayo_simbolo;
	cBasic2DObject barraRayo_pila;
	cBasic2DObject barraRayo_relleno;

	cBasic2DObject barraVida_simbolo;
	cBasic2DObject barraVida_pila;
	cBasic2DObject barraVida_relleno;

	cBasic2DObject barraResistencia_simbolo;
	cBasic2DObject barraResistencia_pila;
	cBasic2DObject barraResistencia_relleno;

	cBasic2DObject miniPlayer;

	/// <summary>
	/// The two flags work as a pair: each of Activate and Desactivate clears its own flag and
	/// re-arms the other. Repeated calls of the same one skip its body until the other has run.
	/// </summary>
	bool notActivatedYet = true;
	bool notDesactivatedYet = true;

	/// <summary>
	/// Added to every layout Y, so a base of -740 ends up at -660.
	/// </summary>
	Vector2 offsetHud = new Vector2(0f, 80f);

    public cHud(cBase baseVariable) {
		
		//Init variables

		dBase = baseVariable;

		// The overlay starts fully faded and is left out of SetGlobalFading, so only the night
		// methods and UpdateIA change its fading.
		capaNocturna = new cBasic2DObject(dBase, "fondoNoche", new Vector2(512f, -384f), new Vector2(1024f, 768f), 28, true);
		capaNocturna.Fading = 0f;

		temporizadorLuzForzada = new cTimer(dBase);

		marcadorNumeroVidasPlayers = new cCypher2D(dBase, cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(40f, 40f), 4, 31);
		marcadorPorcentajeVidaPlayers = new cCypher2D(dBase, cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(20f, 20f), 4, 31);
		marcadorRayoRestantePlayers = new cCypher2D(dBase, cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(20f, 20f), 6, 12);
		marcadorPuntosObtenidosPlayers = new cCypher2D(dBase, cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(27f, 27f), 4, 31);
		
		contenedorItem = new cBasic2DObject(dBase, "contenedorItem", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(150f, 150f), 30, true);
		itemCapturado = new cBasic2DObject(dBase, "invisible", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(130f, 130f), 31, true);
		contenedorVidas = new cBasic2DObject(dBase, "contenedorVidas", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(90f, 85f), 30, true);
		contenedorPuntos = new cBasic2DObject(dBase, "indicadorPuntos", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(540f, 60f), 29, true);

		barraPoder_simbolo = new cBasic2DObject(dBase, "simboloBarraPoder", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(60f, 60f), 30, true);
		barraPoder_pila = new cBasic2DObject(dBase, "hud_pila", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(80f, 40f), 31, true);
		barraPoder_relleno = new cBasic2DObject(dBase, "hud_barraPoder_estandar", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(100f, 40f), 30, true);
		
		barraRayo_simbolo = new cBasic2DObject(dBase, "guiRayo_rojo", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(60f, 60f), 30, true);
		barraRayo_pila = new cBasic2DObject(dBase, "hud_pila", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(80f, 40f), 31, true);
		barraRayo_relleno = new cBasic2DObject(dBase, "hud_barraPoder_rojo", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(100f, 40f), 30, true);
		
		barraVida_simbolo = new cBasic2DObject(dBase, "simboloBarraEnergia", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(60f, 60f), 30, true);
		barraVida_pila = new cBasic2DObject(dBase, "hud_pila", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(80f, 40f), 31, true);
		barraVida_relleno = new cBasic2DObject(dBase, "hud_barraPoder_estandar", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(100f, 40f), 30, true);
		
		barraResistencia_simbolo = new cBasic2DObject(dBase, "indicadorCorredor", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(60f, 60f), 30, true);
		barraResistencia_pila = new cBasic2DObject(dBase, "hud_pila", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(80f, 40f), 31, true);
		barraResistencia_relleno = new cBasic2DObject(dBase, "hud_barraPoder_estandar", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(100f, 40f), 30, true);
		
		// miniPlayer and capaNocturna get no ViewIndex below, unlike every other piece.
		miniPlayer = new cBasic2DObject(dBase, "cabezaPersonajeRadar", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(20f, 20f), 8901, true);
		
		notActivatedYet = true;
		notDesactivatedYet = true;

		//Views
		marcadorNumeroVidasPlayers.ViewIndex = 0;
		marcadorPorcentajeVidaPlayers.ViewIndex = 0;
		marcadorRayoRestantePlayers.ViewIndex = 0;
		marcadorPuntosObtenidosPlayers.ViewIndex = 0;

		contenedorItem.ViewIndex = 0;
		itemCapturado.ViewIndex = 0;
		contenedorVidas.ViewIndex = 0;
		contenedorPuntos.ViewIndex = 0;
		 
		barraPoder_simbolo.ViewIndex = 0;
		barraPoder_pila.ViewIndex = 0;
		barraPoder_relleno.ViewIndex = 0;
		
		barraRayo_simbolo.ViewIndex = 0;
		barraRayo_pila.ViewIndex = 0;
		barraRayo_relleno.ViewIndex = 0;
		
		barraVida_simbolo.ViewIndex = 0;
		barraVida_pila.ViewIndex = 0;
		barraVida_relleno.ViewIndex = 0;
		 
		barraResistencia_simbolo.ViewIndex = 0;
		barraResistencia_pila.ViewIndex = 0;
		barraResistencia_relleno.ViewIndex = 0;
		
		//Fadings a base
		SetGlobalFading(0f);
	}
	
	public bool ItemCapturado {
		get {
			// The "invisible" texture name works as the empty-slot marker. Passing "invisible" to
			// SetTextureForItemCapturado therefore also makes this false.
			return (itemCapturado.TextureName != "invisible");
		}
	}
	
	
	public void SetTextureForItemCapturado(string itemText) {
		itemCapturado.TextureName = itemText;
	}

	/// <summary>
	/// Covers every piece except capaNocturna.
	/// </summary>
	public void SetGlobalFading(float f) {
		marcadorNumeroVidasPlayers.Fading = f;
		marcadorPorcentajeVidaPlayers.Fading = f;
		marcadorRayoRestantePlayers.Fading = f;
		marcadorPuntosObtenidosPlayers.Fading = f;

		contenedorItem.Fading = f;
		itemCapturado.Fading = f;
		contenedorVidas.Fading = f;
		contenedorPuntos.Fading = f;

		barraPoder_simbolo.Fading = f;
		barraPoder_pila.Fading = f;
		barraPoder_relleno.Fading = f;
		
		barraRayo_simbolo.Fading = f;
		barraRayo_pila.Fading = f;
		barraRayo_relleno.Fading = f;

		barraVida_simbolo.Fading = f;
		barraVida_pila.Fading = f;
		barraVida_relleno.Fading = f;
		
		barraResistencia_simbolo.Fading = f;
		barraResistencia_pila.Fading = f;
		barraResistencia_relleno.Fading = f;

		miniPlayer.Fading = f;
	}

    public void Activate() {
		notDesactivatedYet = true;
		// Only the static pieces get layout positions here. The bar fills and miniPlayer are
		// placed by UpdateIA, which measures each fill from its frame's position, so Activate
		// should run before UpdateIA depends on them.
		if (notActivatedYet) {
			notActivatedYet = false;
			
			//Calculo las posiciones
			marcadorNumeroVidasPlayers.Position2D = new Vector2(342f, -655f) + offsetHud;
			marcadorPorcentajeVidaPlayers.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D + offsetHud;
			marcadorRayoRestantePlayers.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D + offsetHud;
			marcadorPuntosObtenidosPlayers.Position2D = new Vector2(512f, -665f) + offsetHud;

			contenedorItem.Position2D = new Vector2(190f, -630f) + offsetHud;
			itemCapturado.Position2D = new Vector2(190f, -630f) + offsetHud;
			contenedorVidas.Position2D = new Vector2(300f, -660f) + offsetHud;
			contenedorPuntos.Position2D = new Vector2(512f, -670f) + offsetHud;

			barraVida_simbolo.Position2D = new Vector2(220f, -740f) + offsetHud;
			barraVida_pila.Position2D = new Vector2(290f, -740f) + offsetHud;

			barraRayo_simbolo.Position2D = new Vector2(360f, -740f) + offsetHud;
			barraRayo_pila.Position2D = new Vector2(430f, -740f) + offsetHud;
			
			barraPoder_simbolo.Position2D = new Vector2(500f, -740f) + offsetHud;
			barraPoder_pila.Position2D = new Vector2(570f, -740f) + offsetHud;

			barraResistencia_simbolo.Position2D = new Vector2(650f, -740f) + offsetHud;
			barraResistencia_pila.Position2D = new Vector2(720f, -740f) + offsetHud;
		}
    }
	
	public void ActivarCapaNocturna() {
		// Sets both the current fading and the target, so the overlay shows at once rather than
		// fading in. UpdateIA may still zero it.
		capaNocturna.Fading = 0.7f;
		valorCapaNocturna = 0.7f;
	}
	
	public void DesactivarCapaNocturna() {
		capaNocturna.Fading = 0f;
		valorCapaNocturna = 0f;
	}
	
	public void DesactivateItem() {
		itemCapturado.TextureName = "invisible";
	}

	/// <summary>
	/// Parks every piece, miniPlayer and the fills included, at the shared point and zeroes their
	/// fading. It also empties the item slot, but only on the first call after an Activate.
	/// </summary>
	public void Desactivate() {
		notActivatedYet = true;
		if (notDesactivatedYet) {
			notDesactivatedYet = false;
			itemCapturado.TextureName = "invisible";

			//Calculo las posiciones
			marcadorNumeroVidasPlayers.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			marcadorPorcentajeVidaPlayers.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			marcadorRayoRestantePlayers.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			marcadorPuntosObtenidosPlayers.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;

			contenedorItem.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			itemCapturado.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			contenedorVidas.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			contenedorPuntos.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;

			barraPoder_simbolo.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			barraPoder_pila.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			barraPoder_relleno.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;

			barraRayo_simbolo.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			barraRayo_pila.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			barraRayo_relleno.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;

			barraVida_simbolo.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			barraVida_pila.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			barraVida_relleno.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;

			barraResistencia_simbolo.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			barraResistencia_pila.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			barraResistencia_relleno.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
			
			miniPlayer.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;

			// Fadings a cero
			SetGlobalFading(0f);
		}
	}
	
	public void ForzarLuz() {
		// While this timer is not at zero, the overlay branch in UpdateIA holds the overlay at 0.
		// The value 0.25 is what gets loaded.
		temporizadorLuzForzada.ActualTime = 0.25f;
	}

	public void UpdateIA(cPlayer player, bool active, int puntosObtenidosEnJuego, cGenericMovable fondoRadar, cTerrain2D terreno, int numeroFantasmasVivos) {
		
		marcadorNumeroVidasPlayers.SetValue(player.NumeroVidasPlayers);
		marcadorPorcentajeVidaPlayers.SetValue((int)player.PorcentajeVida);
		
		// A lower real score snaps the display down at once. Otherwise it grows by dBase.FSpeed
		// per call and is clamped. Example: shown 100, score 103, FSpeed 2 gives 102, and the next
		// call gives 104, clamped to 103.
		if (puntosObtenidosAMostrar > puntosObtenidosEnJuego) {
			puntosObtenidosAMostrar = puntosObtenidosEnJuego;
		} else {
			puntosObtenidosAMostrar += dBase.FSpeed;
			if (puntosObtenidosAMostrar > puntosObtenidosEnJuego) {
				puntosObtenidosAMostrar = puntosObtenidosEnJuego;
			}
		}
		marcadorPuntosObtenidosPlayers.SetValue((int)puntosObtenidosAMostrar);
		
		// Fill width is 80 times the percentage over 100, so 50 gives 40. Centring the fill at the
		// frame's left edge plus half the fill width keeps it growing from the left. If the frame
		// is at X 570 with Scale2D.X 80, the left edge is 530 and the fill centre is 550. Y
		// becomes -740+80 = -660.
		barraPoder_relleno.Scale2D = new Vector2(80f * player.PorcentajePoder / 100f, 40f);
		barraPoder_relleno.Position2D = new Vector2(barraPoder_pila.Position2D.X - barraPoder_pila.Scale2D.X / 2f + barraPoder_relleno.Scale2D.X / 2f, -740f) + offsetHud;

		// Uses CargaRayos as a percentage in the same way as the power bar.
		barraRayo_relleno.Scale2D = new Vector2(80f * player.Aspirador.CargaRayos / 100f, 40f);
		barraRayo_relleno.Position2D = new Vector2(barraRayo_pila.Position2D.X - barraRayo_pila.Scale2D.X / 2f + barraRayo_relleno.Scale2D.X / 2f, -740f) + offsetHud;

		// Unlike the other bars, this one uses integer arithmetic: a life of 57.9 is cast to 57,
		// and 80*57/100 = 4560/100 = 45, truncated from 45.6.
		barraVida_relleno.Scale2D = new Vector2(80 * (int)player.PorcentajeVida / 100, 40f);
		barraVida_relleno.Position2D = new Vector2(barraVida_pila.Position2D.X - barraVida_pila.Scale2D.X / 2f + barraVida_relleno.Scale2D.X/2f, -740f) + offsetHud;

		barraResistencia_relleno.Scale2D = new Vector2(80f * player.PorcentajeResistencia / 100f, 40f);
		barraResistencia_relleno.Position2D = new Vector2(barraResistencia_pila.Position2D.X - barraResistencia_pila.Scale2D.X / 2f + barraResistencia_relleno.Scale2D.X/2f, -740f) + offsetHud;

		// Any ray type other than these three leaves the textures as they were. The constructor
		// starts with the red ones.
		switch (player.Aspirador.TipoRayo) {
			case cAspirador.cTipoRayo.rayoAzul:
				barraRayo_simbolo.TextureName = "guiRayo_azul";
				barraRayo_relleno.TextureName = "hud_barraPoder_azul";
				break;
			case cAspirador.cTipoRayo.rayoVerde:
				barraRayo_simbolo.TextureName = "guiRayo_verde";
				barraRayo_relleno.TextureName = "hud_barraPoder_verde";
				break;
			case cAspirador.cTipoRayo.rayoRojo:
				barraRayo_simbolo.TextureName = "guiRayo_rojo";
				barraRayo_relleno.TextureName = "hud_barraPoder_rojo";
				break;
		}
		
		marcadorRayoRestantePlayers.SetValue((int)player.Aspirador.CargaRayos);
		
		//Minimapa
		if (active) {
			miniPlayer.IncrementarFading(dBase.FSpeed);
			// Vector2 division is per component, so the player position is scaled against the
			// terrain size and mapped to 200 units around the radar background. Example: player
			// (500, -250) on terrain (1000, 1000) gives an offset of (100, -50).
			miniPlayer.Position2D = fondoRadar.Position2D + 200f*player.Position2D / terreno.Scale2D;
			miniPlayer.DiffuseColor = player.DiffuseColor;
		} else {
			miniPlayer.DecrementarFading(dBase.FSpeed);
		}
		
		// Luz forzada
		if (active && temporizadorLuzForzada.GetZero()) {
			if (capaNocturna.Fading > valorCapaNocturna) {
				capaNocturna.DecrementarFading(1f);
				if (capaNocturna.Fading < valorCapaNocturna) {
					capaNocturna.Fading = valorCapaNocturna;
				}
			} else if (capaNocturna.Fading < valorCapaNocturna) {
				capaNocturna.IncrementarFading(1f);
				if (capaNocturna.Fading > valorCapaNocturna) {
					capaNocturna.Fading = valorCapaNocturna;
				}
			}
		} else {
			capaNocturna.Fading = 0f;
		}

		//Actualizamos los temporizadores
		temporizadorLuzForzada.Update();
    }

}
