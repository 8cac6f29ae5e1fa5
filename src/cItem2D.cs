/*
 * A collectible item on the 2D map. It waits hidden as type nulo, then is given a type, a random
 * position and a random delay. Once the delay runs out it becomes available, and a player can take
 * it by coming within half its X scale while their HUD slot is empty. UpdateIA runs this each
 * frame in a fixed order: animate and fade, update the flash, check for pickup, show the item on
 * the HUD and apply it, hide unset items, then take the render group from the terrain. After its
 * effect is applied the item is usado until Reset.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


class cItem2D:cAnimation2D
{

	/// <summary>
	/// nulo marks an item with no assigned type, and usado marks one whose effect has been applied.
	/// Neither has a case in Activar.
	/// </summary>
	public enum cTipoItem
	{
		nulo=0, usado = 1,
		manzanaVidaParcial=2, manzanaVidaTotal=3, reloj = 4, poderDestruccion = 5, mataFantasmas = 6, llamaPoder = 7,
		vidaExtra = 8, oscurecedorParcial = 9, oscurecedorTotal = 10,
		campoFuerza = 11
	}
	
	private cTipoItem tipoItem;
	
	/// <summary>
	/// The player who touched the item. Non-null means the item is held and waiting to be applied.
	/// </summary>
	private cPlayer apuntadorAPlayerActivador;

	private bool cajaSorpresa;
	
	private Vector2 randomPosicion;

	/// <summary>
	/// A second animation, played once at the item's position when a player picks it up.
	/// </summary>
	private cAnimation2D animacionDestello;

	/// <summary>
	/// Countdown, set in seconds through ActualTime, that must reach zero before the item can
	/// appear or be taken.
	/// </summary>
	private cTimer temporizadorAntesDeSerUtil;
	
	public cItem2D(cBase baseVariable, SceneNode mainNode, string malla, Vector2 pos, Vector2 sca, bool dictionary):base(baseVariable, mainNode, malla, "ManzanaVida", new animLimits(0, 15, 15), pos, sca, 1, dictionary)
	{
		DictIndex = 3;
		// The flash starts at the off-map position and is moved onto the item when a pickup
		// happens.
		animacionDestello = new cAnimation2D(dBase, mainNode, defaultMalla, "Destello", new animLimits(0, 15, 15), POSICIONATOMARPORCULO2D, sca, RQG, true);
		animacionDestello.DictIndex = 3;

		temporizadorAntesDeSerUtil = new cTimer(dBase);

		// Leaves a new item in the nulo state, faded and parked off the map.
		Reset();
	}
	
	//FUNCIONES PUBLICAS
	
	public bool ItemActivado(cTipoItem tipo)
	{
		return tipoItem == tipo;
	}
	
	public void SetTipoItem(cTipoItem tipo)
	{
		tipoItem = tipo;
		cajaSorpresa = (dBase.Randomizer.GetRandomInt(0, 100) < 0);
		Positionate();

		// Delay of 5 to 60 seconds before the item is available. cTimer stores it in milliseconds.
		temporizadorAntesDeSerUtil.ActualTime = dBase.Randomizer.GetRandomInt(5, 60);

		ColocarTextura();
	}
	
	//FUNCIONES AUXILIARES
	private void Positionate()
	{
		bool mal = true;
		while(mal)
		{
			mal = false;

			// X ranges from -2048 to 2048 and Y from 2048 down to -2048.
			randomPosicion.X = -2048 + dBase.Randomizer.GetRandomFloat(0, 4096);	
			randomPosicion.Y = 2048 - dBase.Randomizer.GetRandomFloat(0, 4096);

			if(randomPosicion.X > 3100)
			{
				mal = true;
			}
		}
		
		Position2D = randomPosicion;
	}
	
	//FUNCIONES PUBLICAS DE ACCESO
	public bool Usado
	{
		get{return tipoItem == cTipoItem.usado;}
	}

	public void Reset()
	{
		Fading = 0f;
		animacionDestello.Stop();
		animacionDestello.Fading = 0;
		// Parks the item at the off-map position. ColocarTextura has no case for nulo, so
		// BaseTextureName is left unchanged.
		Position2D = POSICIONATOMARPORCULO2D;
		apuntadorAPlayerActivador = null;
		cajaSorpresa = false;
		tipoItem = cTipoItem.nulo;
		ColocarTextura();
	}

	/// <summary>
	/// Types that return true are applied as soon as they are picked up. The others wait until the
	/// player's ActivarItem is set.
	/// </summary>
	private bool EsUnItemAutomatico()
	{
		switch(tipoItem)
		{
			case cTipoItem.manzanaVidaParcial: return true;
			case cTipoItem.manzanaVidaTotal: return true;
			case cTipoItem.reloj: return true;
			case cTipoItem.poderDestruccion: return false;
			case cTipoItem.mataFantasmas: return false;
			case cTipoItem.llamaPoder: return false;
			case cTipoItem.vidaExtra: return true;
			case cTipoItem.oscurecedorParcial: return false;
			case cTipoItem.oscurecedorTotal: return false;
			case cTipoItem.campoFuerza: return false;
			default: return false;
		}
	}

	public void SetearYGestionarTexturaActualEnHudParaPlayers(cHud playerHud, List<cFantasma2D> fantasmaList, cTerrain2D terreno, cTimer temporizadorPartida)
	{
		if(apuntadorAPlayerActivador != null)
		{
			// While held, the HUD shows the item's current frame texture. Once the effect is
			// applied, the HUD slot is set to invisible and the item is released.
			playerHud.SetTextureForItemCapturado(TextureName);
			if(apuntadorAPlayerActivador.ActivarItem || EsUnItemAutomatico())
			{
				Activar(fantasmaList, terreno, temporizadorPartida);
				playerHud.SetTextureForItemCapturado("invisible");
				apuntadorAPlayerActivador = null;
			}
		}
	}
	
	/// <summary>
	/// Only BaseTextureName changes here. The new frames appear the next time the animation sets
	/// its frame index.
	/// </summary>
	private void ColocarTextura()
	{
		switch(tipoItem)
		{
			case cTipoItem.manzanaVidaParcial: BaseTextureName = "ManzanaParcial"; break;
			case cTipoItem.manzanaVidaTotal: BaseTextureName = "ManzanaVida"; break;
			case cTipoItem.reloj: BaseTextureName = "Reloj"; break;
			case cTipoItem.poderDestruccion: BaseTextureName = "PoderDestruccion"; break;
			case cTipoItem.mataFantasmas: BaseTextureName = "MataFantasmas"; break;
			case cTipoItem.llamaPoder: BaseTextureName = "Llama"; break;
			case cTipoItem.vidaExtra: BaseTextureName = "VidaExtra"; break;
			case cTipoItem.oscurecedorParcial: BaseTextureName = "OscurecedorParcial"; break;
			case cTipoItem.oscurecedorTotal: BaseTextureName = "OscurecedorTotal"; break;
			case cTipoItem.campoFuerza: BaseTextureName = "Fuerza"; break;
		}
	}
	
	private void Activar(List<cFantasma2D> fantasmaList, cTerrain2D terreno, cTimer temporizadorPartida)
	{
		
		switch(tipoItem)
		{
			// Adds a random 25 to 50 to the player's life.
			case cTipoItem.manzanaVidaParcial: apuntadorAPlayerActivador.PorcentajeVida += dBase.Randomizer.GetRandomFloat(25f, 50f); break;
			case cTipoItem.manzanaVidaTotal: apuntadorAPlayerActivador.PorcentajeVida = 100; break;
			// Adds 10 seconds to the match timer, because ActualTime takes seconds.
			case cTipoItem.reloj: temporizadorPartida.ActualTime += 10; break;
			case cTipoItem.poderDestruccion:  
			apuntadorAPlayerActivador.PorcentajePoder += dBase.Randomizer.GetRandomFloat(25f, 50f);
			break;
			case cTipoItem.mataFantasmas: 
			for(int i = 0; i < fantasmaList.Count; i++)
			{
				fantasmaList[i].Matar();
			}
			break;
			case cTipoItem.llamaPoder: 
			// Stores a 10 to 30 duration and the player's life at activation. The campoFuerza case
			// does the same with its own fields.
			apuntadorAPlayerActivador.TiempoPlayersConLlamaPoder = dBase.Randomizer.GetRandomFloat(10, 30);
			apuntadorAPlayerActivador.VidaPlayersAntesDeLlamaPoderActivado = apuntadorAPlayerActivador.PorcentajeVida;
			break;
			case cTipoItem.vidaExtra:  apuntadorAPlayerActivador.NumeroVidasPlayers +=1; break;
			case cTipoItem.campoFuerza:  
			apuntadorAPlayerActivador.TiempoPlayersConCampoDeFuerza = dBase.Randomizer.GetRandomFloat(10, 30);
			apuntadorAPlayerActivador.VidaPlayersAntesDeCampoDeFuerzaActivado = apuntadorAPlayerActivador.PorcentajeVida;
			break;
		}
		// Marking usado makes Usado true. That blocks any further pickup and sends UpdateIA to the
		// fade-out branch.
		tipoItem = cTipoItem.usado;
		apuntadorAPlayerActivador.TextureName = "invisible";
	}
	
	private void GestionarActivacion(cPlayer player, List<cFantasma2D> fantasmaList, cTerrain2D terreno, cHud playerHud, cTimer temporizadorPartida)
	{
		// Pickup needs all of these: the item is not used and not already held, its delay has
		// expired, the player is within half the item's X scale, and the HUD slot is empty.
		if(!Usado && apuntadorAPlayerActivador == null && !Usado && temporizadorAntesDeSerUtil.GetZero() && dBase.Basics.InRadius2D(player.Position2D, Position2D, Scale.X /2) && !playerHud.ItemCapturado)
		{
			apuntadorAPlayerActivador = player;

			animacionDestello.Play();
			animacionDestello.Fading = 1f;
			animacionDestello.RQG = RQG + 1;
			animacionDestello.Position2D = Position2D;
		}
		// The countdown advances every frame, whether or not a pickup happened.
		temporizadorAntesDeSerUtil.Update();

	}

	

	private void GestionarItemNulo()
	{
		if(tipoItem == cTipoItem.nulo)
		{
			Position2D = POSICIONATOMARPORCULO2D;
			TextureName = "invisible";
		}
	}

	public void UpdateIA(cPlayer player, List<cFantasma2D> fantasmaList, cTerrain2D terreno, cHud playerHud, cTimer temporizadorPartida)
	{
		// Calling Play every frame keeps the item animation running even after an earlier Stop.
		Play();
		Update();
		
		if(apuntadorAPlayerActivador != null)
		{
			DecrementarFading(1f);
		}
		else
		if(!Usado && temporizadorAntesDeSerUtil.GetZero())
		{
			IncrementarFading(1f);
		}
		else
		{
			DecrementarFading(1f);
		}

		animacionDestello.Update();
		// The flash never has looping turned on, so after its last frame it stops. Zeroing its
		// fading then hides it.
		if(animacionDestello.GetEndState())
		{
			animacionDestello.Fading = 0;
		}

		GestionarActivacion(player, fantasmaList, terreno, playerHud, temporizadorPartida);
		SetearYGestionarTexturaActualEnHudParaPlayers(playerHud, fantasmaList, terreno, temporizadorPartida);
		GestionarItemNulo();
		
		// The render group is recomputed every frame from the terrain at the item's current
		// position.
		RQG = dBase.Basics.GetRQGInTerrain(Position2D, terreno);
	}
	
}
