/*
 * Drives one ghost enemy of a 2D game, from random spawning and wandering to per-type chase or
 * flee behaviour, contact damage, being held by the player, dying and being revived. Each frame
 * UpdateIA runs the direction suffix, the animation state, then GestionarHoldMode, which picks a
 * hold mode and, when the ghost is free, lets the per-type AI rebuild a two-point splineMovimiento
 * that sets Position2D. Last comes the hide-or-respawn step. Matar, MatarConExplosion and the
 * player-facing checks are called from outside and share the flags muriendo, atacando and
 * muertoPorExplosion and the update timer with the AI. A ghost moves from inhabilitado to a type
 * via SetTipoFantasma, to muerto when its death frames end, and back through SetTipoFantasma with
 * a resurrection flash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

/// <summary>
/// Animated sprite whose base constructor starts it on a flat plane mesh with the blue downward
/// texture and an empty frame range at cGenericMovable.POSICIONATOMARPORCULO2D. Reset then places
/// it at a random spot as an inhabilitado ghost until SetTipoFantasma gives it a type.
/// </summary>
class cFantasma2D : cAnimation2D
{
    // VARIABLES //

    // Constantes
    const int DISTANCIA_MAXIMA_A_GHOST_MACHINE = 60;
    /// <summary>
    /// The dying and attacking sound lists each get this many clips in the constructor, and Atacar
    /// and GestionarAnimacionActiva pick one of them at random.
    /// </summary>
    const int NUM_SONIDOS_MURIENDO_ATACANDO = 3;

    // Animaciones endless
    animLimits animacionMovimimiento = new animLimits(0, 10, 20);

    // Animaciones set
    animLimits animacionAtacandoAzul = new animLimits(11, 21, 20);
    /// <summary>
    /// Attack and death frame ranges per type sit after the movement frames 0 to 10 on the same
    /// sheet. Matar and Atacar swap AnimationLimits to one of these, and GestionarAnimacionActiva
    /// puts animacionMovimimiento back afterwards.
    /// </summary>
    animLimits animacionMuriendoAzul = new animLimits(22, 31, 20);
    animLimits animacionAtacandoRojo = new animLimits(11, 21, 20);
    animLimits animacionMuriendoRojo = new animLimits(22, 32, 20);
    animLimits animacionAtacandoVerde = new animLimits(11, 21, 20);
    animLimits animacionMuriendoVerde = new animLimits(22, 32, 10);
    animLimits animacionAtacandoKamikaze = new animLimits(11, 20, 20);
    animLimits animacionMuriendoKamikaze = new animLimits(21, 29, 20);
    animLimits animacionAtacandoGordo = new animLimits(11, 21, 20);
    animLimits animacionMuriendoGordo = new animLimits(22, 32, 10);
    animLimits animacionAtacandoToxico = new animLimits(11, 21, 20);
    animLimits animacionMuriendoToxico = new animLimits(22, 32, 10);
    /// <summary>
    /// Together with atacando and muriendo, this chooses the branch GestionarAnimacionActiva takes.
    /// Each branch there clears the other two flags, so normally only one of them is true.
    /// </summary>
    bool moviendose = true;

    // Player
    private cPlayer                 player;
    
    // Manejadores
    cManejadorOndasEnergia          manejadorOndasEnergia;
    cManejadorOnomatopeyas          manejadorOnomatopeyas;
    cManejadorNubesToxicas          manejadorNubesToxicas;
    /// <summary>
    /// Filled with numbered variants in the constructor. Reset stops every clip in both lists so no
    /// sound carries over into a reset ghost.
    /// </summary>
    List<cSound>                    sonido_fantasmaMuriendo = new List<cSound>();
    List<cSound>                    sonido_fantasmaAtacando = new List<cSound>();
    
    // Tipo de fantasma
    public enum cTipoFantasma { azul, rojo, verde, gordo, kamikaze, toxico, muerto, inhabilitado };
    /// <summary>
    /// Starts as inhabilitado, which hides the ghost and gives it no AI leg, no collision and no
    /// hold mode change. GestionarAnimacionActiva sets muerto once the death frames finish.
    /// </summary>
    cTipoFantasma                   tipoFantasma;

    // Movimiento spline
    Vector3                         directionActual;
    /// <summary>
    /// Chosen by CalcularSufijoDireccion from the movement direction and appended to the type
    /// prefix in ActualizarTipoFantasma, so a rojo ghost moving up gets FantasmaRojo_HaciaArriba.
    /// </summary>
    string                          sufijoDireccion;
    /// <summary>
    /// Holds the random destination between GetRandomPositionForGhost and the AddPoint that ends a
    /// wandering leg.
    /// </summary>
    Vector2                         randomPosicion;
    /// <summary>
    /// Per-frame working scale: GestionarHoldMode copies Scale2D into it, grows or shrinks it, and
    /// writes it back. Contact damage is applied only while it equals originalScale exactly.
    /// </summary>
    Vector2                         escalaActual;

    // HoldedMode
    public enum cHoldingMode { noHold, holdStaticSizeUp, holdToOriginSizeDown, holdToSateliteMantainSize, holdedInMachine };
    /// <summary>
    /// Only the holdedInMachine mode sets this false. In every other mode GestionarHoldMode sets
    /// Holded back to false at the end of the frame, so a holder has to set Holded again each frame
    /// to keep the ghost caught.
    /// </summary>
    bool                            resetHolded;

    // Explosion
    bool                            explosionado;

    // Temporizadores
    cTimer                          temporizadorGolpeRecibido;
    /// <summary>
    /// Every timer here is started by assigning ActualTime and tested with GetZero. The fuse counts
    /// down only while the kamikaze AI runs.
    /// </summary>
    cTimer                          temporizadorAtaqueSuicida;
    /// <summary>
    /// Limits direction suffix and model flips to one change every 0.2 in CalcularSufijoDireccion.
    /// </summary>
    cTimer                          temporizadorParaCambioDeDireccion;
    /// <summary>
    /// Time left before the current AI builds a new spline leg. Setting it to 0 forces a new leg on
    /// the next AI pass, while the values of 5 after a blast and 3 after a player hit keep the
    /// pushed path for a while.
    /// </summary>
    cTimer                          temporizadorActualizacion;
    /// <summary>
    /// Starts at a random 2 to 6 in the constructor and counts down only in noHold mode.
    /// </summary>
    cTimer                          temporizadorNuevoTipoFantasma;
    /// <summary>
    /// While it runs, noHold mode keeps the Position2D where a player hit knocked the ghost instead
    /// of snapping it to the spline point.
    /// </summary>
    cTimer                          temporizadorBloqueoPorOtroMotivo;
    /// <summary>
    /// Keeps the kamikaze attack cry at least 10 apart. An attack inside that gap plays one of the
    /// random attacking sounds instead.
    /// </summary>
    cTimer                          temporizadorAntesDeSiguienteYijaaa;

    // Estados
    cHoldingMode                    holdingMode;
    bool                            atacando;
    /// <summary>
    /// Set by Matar and cleared by GestionarAnimacionActiva when the death frames end. While it is
    /// true the ghost cannot be held, hit by the player or hurt the player.
    /// </summary>
    bool                            muriendo;
    /// <summary>
    /// Set by MatarConExplosion, even when the roll there does not kill. It lets noHold mode keep
    /// moving a dying ghost along its blast spline, and Reset clears it.
    /// </summary>
    bool                            muertoPorExplosion;
    /// <summary>
    /// True from the moment a kamikaze locks onto the player until it explodes or goes back to
    /// wandering. While it is set, the kamikaze picks no new wandering legs.
    /// </summary>
    bool                            ataqueSuicidaIniciado;

    // Datos inciales
    cSpline                         splineMovimiento;
    /// <summary>
    /// Step passed to splineMovimiento.UpdateUntilEnd on every AI pass. The behaviours draw 0.03 to
    /// 0.1 and scale it: 3x for a wandering kamikaze, 4x when chasing, 9x when fleeing, 7 to 15
    /// after a blast.
    /// </summary>
    float                           velocidadMovimiento;
    /// <summary>
    /// Unit vector from the blast centre to the ghost, along which the ghost is thrown 200 to 400
    /// units.
    /// </summary>
    Vector2                         direccionOndaExpansiva;
    /// <summary>
    /// Unit vector from the player to the ghost, along which a player hit shoves the ghost.
    /// </summary>
    Vector2                         direccionGolpeo;

    // Resurreccion
    cAnimation2D                    animacionResurrecion;
    /// <summary>
    /// Set when SetTipoFantasma gives a muerto ghost a new type. GestionarAnimacionResurreccion
    /// plays the flash once and then clears it.
    /// </summary>
    bool                            activarAnimacionResurrecion;

    // Derecha-Izquierda
    Model                           inverseModel;

    // Sonidos inicio
    cSound                          sonido_fantasmaKamikazeAtacando;
    cSound                          sonido_fantasmaRiendo;
    cSound                          sonido_fantasmaDesplazandose;


    // FUNCIONES //

    // Constructora
    public cFantasma2D( cBase baseVariable, SceneNode mainNode, cPlayer player, cManejadorOndasEnergia manejadorOndasEnergia, cManejadorOnomatopeyas manejadorOnomatopeyas, cManejadorNubesToxicas manejadorNubesToxicas, Vector2 sca, bool dictionary )
        : base( baseVariable, mainNode, "Otras/planoNormal", "FantasmaAzul_HaciaAbajo", new animLimits( 0, 0, 0 ), cGenericMovable.POSICIONATOMARPORCULO2D, sca, 1, dictionary )
    {
        // Player
        this.player = player;

        // Datos basicos
        DictIndex = 2;

        // Manejador ondas energia
        this.manejadorOndasEnergia = manejadorOndasEnergia;

        // Manejador onomatopeyas
        this.manejadorOnomatopeyas = manejadorOnomatopeyas;

        // Manejador nubes
        this.manejadorNubesToxicas = manejadorNubesToxicas;

        // Movimiento spline
        sufijoDireccion = "HaciaAbajo";

        // Estado
        tipoFantasma = cTipoFantasma.inhabilitado;
        holdingMode = cHoldingMode.noHold;

        // Temporizadores
        temporizadorGolpeRecibido = new cTimer( dBase );
        temporizadorAtaqueSuicida = new cTimer( dBase );
        temporizadorParaCambioDeDireccion = new cTimer( dBase );

        // Movimiento spline
        velocidadMovimiento = 1.0f;
        // Starting path is a closed loop of five points that begins and ends at (512,-184). The
        // final AddPoint of each path built in this class passes true.
        splineMovimiento = new cSpline( dBase );
        splineMovimiento.TotalLength = 1000;
        splineMovimiento.AddPoint( new Vector3( 512, -184, 0 ), false );
        splineMovimiento.AddPoint( new Vector3( 112, -384, 0 ), false );
        splineMovimiento.AddPoint( new Vector3( 512, -584, 0 ), false );
        splineMovimiento.AddPoint( new Vector3( 812, -384, 0 ), false );
        splineMovimiento.AddPoint( new Vector3( 512, -184, 0 ), true );
        // Starts each ghost at a random distance along the 1000-unit loop, so ghosts created
        // together do not begin at the same spot.
        splineMovimiento.Update( dBase.Randomizer.GetRandomFloat( 0, splineMovimiento.TotalLength ) );

        // Temporizadores
        temporizadorNuevoTipoFantasma = new cTimer( dBase );
        // Random start between 2 and 6 for this countdown, which only ticks in noHold mode.
        temporizadorNuevoTipoFantasma.ActualTime = dBase.Randomizer.GetRandomFloat( 2.0f, 6.0f );

        temporizadorActualizacion = new cTimer( dBase );
        temporizadorActualizacion.ActualTime = dBase.Randomizer.GetRandomFloat( 0.0f, 0.5f );

        // Explosion
        explosionado = false;

        // Animacion resurreccion
        animacionResurrecion = new cAnimation2D( dBase, mainNode, defaultMalla, "Destello", new animLimits( 0, 15, 15 ), cGenericMovable.POSICIONATOMARPORCULO2D, sca, RQG, true );
        // The flash stays invisible at Fading 0 until GestionarAnimacionResurreccion raises it.
        animacionResurrecion.Fading = 0.0f;
        activarAnimacionResurrecion = false;

        // Temporizador
        temporizadorAntesDeSiguienteYijaaa = new cTimer( dBase );
        temporizadorBloqueoPorOtroMotivo = new cTimer( dBase );

        // Izquierda-Derecha
        inverseModel = dBase.ContentManager.Load< Model >( dBase.MeshPrefix + defaultMallaInvertida );

        // Sonidos
        for( int soni = 0; soni < NUM_SONIDOS_MURIENDO_ATACANDO; soni++ )
        {
            // Clip names are numbered from 1, so soni 0 loads sonido_fantasmaMuriendo_1 and
            // sonido_fantasmaAtacando_1.
            sonido_fantasmaMuriendo.Add( new cSound( dBase, "sonido_fantasmaMuriendo_" + ( soni + 1 ).ToString() ) );
            sonido_fantasmaAtacando.Add( new cSound( dBase, "sonido_fantasmaAtacando_" + ( soni + 1 ).ToString() ) );
        }
        sonido_fantasmaKamikazeAtacando = new cSound( dBase, "sonido_fantasmaKamikazeAtacando" );
        sonido_fantasmaRiendo = new cSound( dBase, "sonido_fantasmaRiendo" );
        sonido_fantasmaDesplazandose = new cSound( dBase, "sonido_fantasmaDesplazandose" );

        // Reset
        Reset( false );
    }

    // Funcion que te devuelve posicion random para fantasma
    private Vector2 GetRandomPositionForGhost()
    {
        // Both axes cover -4096 to 4096, the same square GestionarInhabilitadoOFueraDeRango tests.
        // For example, draws of 1000 and 1000 give (-3096, 3096), since X counts up from -4096 and
        // Y counts down from 4096.
        return new Vector2( -4096 + dBase.Randomizer.GetRandomFloat( 0, 8192 ), 4096 - dBase.Randomizer.GetRandomFloat( 0, 8192 ) );
    }

    // Funcion que gestiona animacion de resurreccion
    public void GestionarAnimacionResurreccion()
    {
        // Si se ha activado la animacion de resurreccion
        if (activarAnimacionResurrecion)
        {
            // Gestiono fantasma
            animacionResurrecion.Position2D = Position2D;
            // While the flash is active it follows the ghost at full opacity and advances one step
            // each frame.
            animacionResurrecion.Fading = 1.0f;
            animacionResurrecion.Update();

            // Si la animacion de resurreccion ha terminado
            if( animacionResurrecion.GetEndState() )
            {
                // After one full run the flash is switched off. On the next frame the else branch
                // parks it.
                activarAnimacionResurrecion = false;
                animacionResurrecion.Stop();
            }
        }
        // Si no esta activado
        else if( animacionResurrecion.Position2D != cGenericMovable.POSICIONATOMARPORCULO2D )
        {
            // The inequality makes this run once after each flash, or not at all after Reset,
            // which already parked it. The flash is rewound and set playing, still invisible,
            // ready for the next revival.
            animacionResurrecion.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
            animacionResurrecion.Fading = 0.0f;
            animacionResurrecion.Restart();
            animacionResurrecion.Play();
        }
    }

    // Funcion que me mata el fantasma con explosion de acorde
    public void MatarConExplosion( Vector2 explosionPosition )
    {
        // Si no es ninguno de estos casos, me despido, no puedo actuar
        if( tipoFantasma == cTipoFantasma.inhabilitado || tipoFantasma == cTipoFantasma.muerto || tipoFantasma == cTipoFantasma.kamikaze )
            return;

        // Si llego hasta aqui es que es puedo actuar
        direccionOndaExpansiva = Vector2.Normalize( Position2D - explosionPosition );

        // Replaces the path with a straight leg out of the blast. For example, a ghost at (100,0)
        // hit by a blast at (0,0) with a draw of 300 gets a target of (400,0).
        splineMovimiento.Restart();
        splineMovimiento.Clear();
        splineMovimiento.AddPoint2D( Position2D, false );
        splineMovimiento.AddPoint2D( Position2D + dBase.Randomizer.GetRandomFloat( 200.0f, 400.0f ) * direccionOndaExpansiva, true );
        muertoPorExplosion = true;
        // Keeps the blast leg for 5 before the AI may build a new one. The 7 to 15 step makes the
        // throw much faster than the 0.03 to 0.1 wandering steps.
        temporizadorActualizacion.ActualTime = 5.0f;
        velocidadMovimiento = dBase.Randomizer.GetRandomFloat( 7.0f, 15.0f );

        // A draw above 10 on 0 to 100 kills the ghost. Otherwise it is only thrown, but
        // muertoPorExplosion stays set until Reset.
        if( dBase.Randomizer.GetRandomFloat( 0.0f, 100.0f ) > 10 )
            Matar();
    }

    // Funciones que gestionan la variable matar
    public void Matar()
    {
        // Si no estaba predeterminado con anterioridad
        if( !muriendo && tipoFantasma != cTipoFantasma.muerto )
        {
            // The guard makes repeated calls harmless: a ghost already dying or dead gets no
            // second reward or effect. Setting muriendo is what GestionarAnimacionActiva watches
            // to finish the death.
            muriendo = true;
            // Stops any kamikaze fuse that is counting down.
            temporizadorAtaqueSuicida.ActualTime = 0;

            bool mostrarPuntos;

            // Each type switches to its death frames, adds its points and may spawn an energy
            // wave, a bang or a toxic cloud. Points are azul 1, verde 5, rojo 10, toxico 15,
            // kamikaze 20 and gordo 25. An inhabilitado ghost gets no case and only the rewind
            // below.
            switch( tipoFantasma )
            {
                case cTipoFantasma.azul:

                    AnimationLimits = animacionMuriendoAzul;
                    manejadorOndasEnergia.NuevaOndaEnergia( Position2D, "explosionNuclear" );
                    // Raises the flag that Explosionado hands out once.
                    explosionado = true;

                    // MuertoParaPuntuar is read before the points are added. The points are always
                    // added, but the floating points label appears only when it returns false.
                    mostrarPuntos = !player.MuertoParaPuntuar();
                    player.PuntosObtenidosEnJuego++;
                    if( mostrarPuntos )
                        manejadorOnomatopeyas.NuevaOnomatopeya( Position2D, "1_punto", cManejadorOnomatopeyas.cSonido.s_1Puntos, 100 );

                    break;

                case cTipoFantasma.rojo:

                    AnimationLimits = animacionMuriendoRojo;

                    mostrarPuntos = !player.MuertoParaPuntuar();
                    player.PuntosObtenidosEnJuego+=10;
                    if( mostrarPuntos )
                        manejadorOnomatopeyas.NuevaOnomatopeya( Position2D, "10_puntos", cManejadorOnomatopeyas.cSonido.s_10Puntos, 100 );

                    break;

                case cTipoFantasma.verde:

                    AnimationLimits = animacionMuriendoVerde;
                    // A green ghost still shrunk from a hold is set back to its original scale for
                    // the death frames.
                    Scale2D = new Vector2( originalScale.X, originalScale.Y );

                    mostrarPuntos = !player.MuertoParaPuntuar();
                    player.PuntosObtenidosEnJuego+=5;
                    if( mostrarPuntos )
                        manejadorOnomatopeyas.NuevaOnomatopeya( Position2D, "5_puntos", cManejadorOnomatopeyas.cSonido.s_5Puntos, 100 );

                    break;

                case cTipoFantasma.kamikaze:

                    AnimationLimits = animacionMuriendoKamikaze;
                    manejadorOndasEnergia.NuevaOndaEnergia( Position2D, "explosionNuclear" );
                    explosionado = true;

                    mostrarPuntos = !player.MuertoParaPuntuar();
                    player.PuntosObtenidosEnJuego+=20;
                    if( mostrarPuntos )
                        manejadorOnomatopeyas.NuevaOnomatopeya( Position2D, "20_puntos", cManejadorOnomatopeyas.cSonido.s_20Puntos, 100 );

                    break;

                case cTipoFantasma.gordo:

                    AnimationLimits = animacionMuriendoGordo;
                    // Gordo and toxico deaths also show a generic bang before their wave or cloud.
                    manejadorOnomatopeyas.NuevaOnomatopeya( Position2D, "bang", cManejadorOnomatopeyas.cSonido.s_onomatopeyaGenerico, 100 );
                    manejadorOndasEnergia.NuevaOndaEnergia( Position2D, "explosionNuclear" );
                    explosionado = true;                    

                    mostrarPuntos = !player.MuertoParaPuntuar();
                    player.PuntosObtenidosEnJuego+=25;
                    if( mostrarPuntos )
                        manejadorOnomatopeyas.NuevaOnomatopeya( Position2D, "25_puntos", cManejadorOnomatopeyas.cSonido.s_25Puntos, 100 );

                    break;

                case cTipoFantasma.toxico:

                    AnimationLimits = animacionMuriendoToxico;
                    manejadorOnomatopeyas.NuevaOnomatopeya( Position2D, "bang", cManejadorOnomatopeyas.cSonido.s_onomatopeyaGenerico, 100 );
                    manejadorNubesToxicas.NuevaNubeToxica( Position2D );                    

                    mostrarPuntos = !player.MuertoParaPuntuar();
                    player.PuntosObtenidosEnJuego+=15;
                    if( mostrarPuntos )
                        manejadorOnomatopeyas.NuevaOnomatopeya( Position2D, "15_puntos", cManejadorOnomatopeyas.cSonido.s_15Puntos, 100 );

                    break;
            }

            // Called after AnimationLimits has switched to the death frames, and
            // GestionarAnimacionActiva then waits for GetEndState on them.
            Restart();
        }
    }

    // Funcion que te dice si se ha explosionado
    public bool Explosionado
    {
        get
        {
            // Hands out the flag once: the first read after an explosion returns true and clears
            // it, so a later read gets false until the next explosion.
            if( explosionado )
            {
                explosionado = false;
                return true;
            }

            return false;
        }
    }

    // Funcion que coge holdingmode
    public cHoldingMode HoldingMode
    {
        get
        {
            return holdingMode;
        }
        set
        {
            holdingMode = value;
        }
    }

    // Funcion que te dice si eres un tipo de fantasma determinado
    public bool EsTipoFantasma( cTipoFantasma tipo )
    {
        // A dying ghost already counts as muerto and still matches its old type through the second
        // test, so a dying rojo answers true for both rojo and muerto.
        if( muriendo && tipo == cTipoFantasma.muerto )
            return true;

        return tipoFantasma == tipo;
    }

    // Funcion que actualiza tipo de fantasma
    private void ActualizarTipoFantasma( cPlayer objetoTarget )
    {
        // Each type sets its texture from its prefix and the direction suffix, then runs its
        // behaviour. Toxico and muerto use the same plain wander as azul.
        switch( tipoFantasma )
        {
            case cTipoFantasma.azul:
                BaseTextureName = "FantasmaAzul_" + sufijoDireccion;
                ActualizarTipoFantasmaNormal( objetoTarget );
                break;

            case cTipoFantasma.rojo:
                BaseTextureName = "FantasmaRojo_" + sufijoDireccion;
                ActualizarTipoFantasmaBipolar( objetoTarget );
                break;

            case cTipoFantasma.verde:
                BaseTextureName = "FantasmaVerde_" + sufijoDireccion;
                ActualizarTipoFantasmaHuidizo( objetoTarget );
                break;

            case cTipoFantasma.gordo:
                BaseTextureName = "FantasmaGordo_" + sufijoDireccion;
                ActualizarTipoFantasmaAgresivo( objetoTarget );
                break;

            case cTipoFantasma.kamikaze:
                BaseTextureName = "FantasmaKamikaze_" + sufijoDireccion;
                ActualizarTipoFantasmaSuicida( objetoTarget );
                break;

            case cTipoFantasma.toxico:
                BaseTextureName = "FantasmaToxico_" + sufijoDireccion;
                ActualizarTipoFantasmaNormal( objetoTarget );
                break;

                case cTipoFantasma.muerto:
                BaseTextureName = "FantasmaMuerto_" + sufijoDireccion;
                ActualizarTipoFantasmaNormal( objetoTarget );
                break;

                // No texture or behaviour change, but the spline below still advances.
                case cTipoFantasma.inhabilitado:
                break;

            default:
                Console.WriteLine( "Fantasmas sin tipo definido" );
                break;
        }

        // Runs for every type after the behaviour. GestionarHoldMode then reads the point reached
        // here as the new position.
        splineMovimiento.UpdateUntilEnd( velocidadMovimiento );
    }

    // Funcion que te actualiza la ia del fantasma normal
    private void ActualizarTipoFantasmaNormal( cPlayer objetoTarget )
    {
        // Si el tiempo de actualizacion ha llegado a modificar plano
        if( temporizadorActualizacion.GetZero() )
        {
            // Nuevo temporizador
            temporizadorActualizacion.ActualTime = dBase.Randomizer.GetRandomFloat( 0.2f, 3.0f );

            // Movimiento segun spline
            splineMovimiento.Restart();
            // Each leg runs from the current position to a new random map point, with a new 0.2 to
            // 3 duration and a 0.03 to 0.1 step. The ghost therefore wanders in straight two-point
            // hops.
            splineMovimiento.Clear();
            splineMovimiento.AddPoint( new Vector3( Position2D.X, Position2D.Y, 0 ), false );
            randomPosicion = GetRandomPositionForGhost();
            splineMovimiento.AddPoint( new Vector3( randomPosicion.X, randomPosicion.Y, 0 ), true );
            velocidadMovimiento = dBase.Randomizer.GetRandomFloat( 0.03f, 0.1f );
        }

        // Gestiono colision con target
        GestionarColisionConTarget( objetoTarget );
    }

    // Funcion que te actualiza la IA del fantasma gordo
    private void ActualizarTipoFantasmaAgresivo( cPlayer objetoTarget )
    {
        // Si el tiempo de actualizacion a llegado a modificar plano
        if( temporizadorActualizacion.GetZero() )
        {
            // Nuevo temporizador
            temporizadorActualizacion.ActualTime = dBase.Randomizer.GetRandomFloat( 0.2f, 6.0f );

            // Nuevo movimiento
            splineMovimiento.Restart();
            splineMovimiento.Clear();
            splineMovimiento.AddPoint( new Vector3( Position2D.X, Position2D.Y, 0 ), false );

            // Gordo heads for where the player is right now, at four times the wander step,
            // whenever a target is given. SetTipoFantasma passes null, which gives a normal wander
            // leg instead.
            if( objetoTarget != null )
            {
                splineMovimiento.AddPoint( new Vector3( objetoTarget.Position2D.X, objetoTarget.Position2D.Y, 0 ), true );
                velocidadMovimiento = 4.0f * dBase.Randomizer.GetRandomFloat( 0.03f, 0.1f );
            }
            else
            {
                randomPosicion = GetRandomPositionForGhost();
                splineMovimiento.AddPoint( new Vector3( randomPosicion.X, randomPosicion.Y, 0 ), true );
                velocidadMovimiento = dBase.Randomizer.GetRandomFloat( 0.03f, 0.1f );
            }

        }

        // Gestiono colision con target
        GestionarColisionConTarget( objetoTarget );
    }

    // Funcion que te actualiza la ia del fantasma rojo
    private void ActualizarTipoFantasmaBipolar( cPlayer objetoTarget )
    {
        // Si el tiempo de actualizacion a llegado a modificar plano
        if( temporizadorActualizacion.GetZero() )
        {
            // Nuevo temporizador
            temporizadorActualizacion.ActualTime = dBase.Randomizer.GetRandomFloat( 0.2f, 6.0f );

            // Nuevo movimiento
            splineMovimiento.Restart();
            splineMovimiento.Clear();
            splineMovimiento.AddPoint( new Vector3( Position2D.X, Position2D.Y, 0 ), false );

            // Rojo chases only when the player is within 800. Otherwise it wanders exactly like
            // gordo does without a target.
            if( objetoTarget != null && dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, 800.0f ) )
            {
                splineMovimiento.AddPoint( new Vector3( objetoTarget.Position2D.X, objetoTarget.Position2D.Y, 0 ), true );
                velocidadMovimiento = 4.0f * dBase.Randomizer.GetRandomFloat( 0.03f, 0.1f );
            }
            else
            {
                randomPosicion = GetRandomPositionForGhost();
                splineMovimiento.AddPoint( new Vector3( randomPosicion.X, randomPosicion.Y, 0 ), true );
                velocidadMovimiento = dBase.Randomizer.GetRandomFloat( 0.03f, 0.1f );
            }

        }

        // Gestiono colision con target
        GestionarColisionConTarget( objetoTarget );
    }

    // Funcion que te actualiza la ia del fantasma verde
    private void ActualizarTipoFantasmaHuidizo( cPlayer objetoTarget )
    {
        // Si el tiempo de actualizacion a llegado a modificar plano
        if( temporizadorActualizacion.GetZero() )
        {
            // Nuevo temporizador
            temporizadorActualizacion.ActualTime = dBase.Randomizer.GetRandomFloat( 0.2f, 6.0f );

            // Nuevo movimiento
            splineMovimiento.Restart();
            splineMovimiento.Clear();
            splineMovimiento.AddPoint( new Vector3( Position2D.X, Position2D.Y, 0 ), false );

            // Target delante
            if( objetoTarget != null && dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, 200.0f ) )
            {
                Console.WriteLine( "huyendo" );
                // Flees along the line from the player to the ghost. For example, a ghost at
                // (100,0) with the player at (0,0) gets direction (1,0) and a target of (1100,0),
                // at nine times the wander step.
                Vector2 direccionAHuir = Position2D - objetoTarget.Position2D;
                direccionAHuir.Normalize();
                direccionAHuir = Position2D + direccionAHuir * 1000.0f;
                splineMovimiento.AddPoint( new Vector3( direccionAHuir.X, direccionAHuir.Y, 0 ), true );
                velocidadMovimiento = 9.0f * dBase.Randomizer.GetRandomFloat( 0.03f, 0.1f );
            }
            // Ningun target delante
            else
            {
                randomPosicion = GetRandomPositionForGhost();
                splineMovimiento.AddPoint( new Vector3( randomPosicion.X, randomPosicion.Y, 0 ), true );
                // Verde only checks for the 200 radius when its timer runs out, so a player who
                // approaches in the middle of a leg is not fled from until the next leg.
                velocidadMovimiento = dBase.Randomizer.GetRandomFloat( 0.03f, 0.1f );
            }

        }

        // Gestiono colision con target
        GestionarColisionConTarget( objetoTarget );
    }

    // Funcion que te actualiza la ia del fantasma kamikaze
    private void ActualizarTipoFantasmaSuicida( cPlayer objetoTarget )
    {
        // Vengo vivo, puedo actuar
        if( !muriendo )
        {
            // Actualizacion de siento si estoy a punto de ser un suicida
            if( !temporizadorAtaqueSuicida.GetZero() )
                temporizadorActualizacion.ActualTime = 0.0f;

            // Voy a ser un suicida
            else if( objetoTarget != null && dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, Scale.X / 2.0f + 400 ) )
            {
                // Lock-on happens when no fuse is running and the player is within half the width
                // plus 400. The path is aimed 12000 units beyond the ghost along the line to the
                // player, so the ghost keeps flying straight, and a 3 to 6 fuse starts. While the
                // fuse runs, the first test above wins and only zeroes the update timer, so no
                // wandering leg replaces this one. Atacar then fires on the same pass.
                splineMovimiento.Restart();
                splineMovimiento.Clear();
                splineMovimiento.AddPoint( new Vector3( Position2D.X, Position2D.Y, 0 ), false );
                Vector2 direccionBetween = objetoTarget.Position2D - Position2D;
                direccionBetween.Normalize();
                Vector3 targetPosition = new Vector3( direccionBetween.X, direccionBetween.Y, 0 ) * 12000 + new Vector3( Position2D.X, Position2D.Y, 0 );
                splineMovimiento.AddPoint( targetPosition, true );
                temporizadorActualizacion.ActualTime = 0.0f;
                temporizadorAtaqueSuicida.ActualTime = dBase.Randomizer.GetRandomFloat( 3.0f, 6.0f );
                ataqueSuicidaIniciado = true;
                velocidadMovimiento = 1.0f * dBase.Randomizer.GetRandomFloat( 0.03f, 0.1f );
            }

            // Comportamiento base de este tipo de fantasma
            else if( !ataqueSuicidaIniciado && temporizadorActualizacion.GetZero() )
            {
                // Nuevo temporizador
                temporizadorActualizacion.ActualTime = dBase.Randomizer.GetRandomFloat( 1.0f, 6.0f );

                // Movimiento segun spline
                splineMovimiento.Restart();
                // Wander leg for a kamikaze with nothing locked: lasts 1 to 6 at three times the
                // wander step and clears any attack state.
                splineMovimiento.Clear();
                splineMovimiento.AddPoint( new Vector3( Position2D.X, Position2D.Y, 0 ), false );
                randomPosicion = GetRandomPositionForGhost();
                splineMovimiento.AddPoint( new Vector3( randomPosicion.X, randomPosicion.Y, 0 ), true );

                // Temporizador
                temporizadorAtaqueSuicida.ActualTime = 0.0f;

                // Resultado
                ataqueSuicidaIniciado = false;
                velocidadMovimiento = 3.0f * dBase.Randomizer.GetRandomFloat( 0.03f, 0.1f );
            }

            // Animacion de atacando mientras quede tiempo para explotar
            if( !atacando && ataqueSuicidaIniciado && !temporizadorAtaqueSuicida.GetZero() )
                Atacar();

            // Actualizo temporizador
            temporizadorAtaqueSuicida.Update();

            // Gestiono colision con target
            GestionarColisionConTarget( objetoTarget );
        }
    }

    // Funcion que gestiona la colision con el target
    private void GestionarColisionConTarget( cPlayer objetoTarget )
    {
        // Compruebo colision
        if( objetoTarget != null && escalaActual.X == originalScale.X && escalaActual.Y == originalScale.Y && !muriendo )
        {
            // Contact counts only at exactly the original scale and while the ghost is not dying,
            // so a ghost growing or shrinking from a hold cannot hurt the player. Each hit uses
            // the player's TemporizadorEntreCambios as a cooldown of 1 that is shared by every
            // ghost, pushes the player away and removes health: azul 15, gordo 20, verde and
            // toxico 10, rojo 5.
            switch( tipoFantasma )
            {
                // Sin colision
                case cTipoFantasma.muerto:
                case cTipoFantasma.inhabilitado:
                break;

                // Colision normal
                case cTipoFantasma.azul:

                    if( dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, Scale.X / 2.0f ) )
                    {
                        Atacar();

                        if( objetoTarget.TemporizadorEntreCambios.GetZero() )
                        {
                            objetoTarget.TemporizadorEntreCambios.ActualTime = 1.0f;
                            objetoTarget.ActivarRebote( Vector2.Normalize( objetoTarget.Position2D - Position2D ) );
                            objetoTarget.PorcentajeVida -= 15.0f;
                        }
                    }
                    break;

                // Colision kamikaze
                case cTipoFantasma.kamikaze:

                    // The kamikaze explodes when its fuse runs out during an attack, or on contact
                    // within half the width plus 50. Damage of 20 applies only if the player is
                    // inside that radius at that moment, so a fuse explosion at a distance costs
                    // the player nothing.
                    if( ( atacando && temporizadorAtaqueSuicida.GetZero() && ataqueSuicidaIniciado ) ||
                        dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, Scale.X / 2.0f + 50 ) )
                    {
                        atacando = false;
                        ataqueSuicidaIniciado = false;
                        temporizadorAtaqueSuicida.ActualTime = 0.0f;
                        Matar();

                        if( objetoTarget.TemporizadorEntreCambios.GetZero() && dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, Scale.X / 2.0f + 50 ) )
                        {
                            objetoTarget.TemporizadorEntreCambios.ActualTime = 1.0f;
                            objetoTarget.ActivarRebote( Vector2.Normalize( objetoTarget.Position2D - Position2D ) );
                            objetoTarget.PorcentajeVida -= 20.0f;
                        }
                    }
                    break;

                // Envenenador enganche
                case cTipoFantasma.toxico:

                    if( dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, Scale.X / 2.0f ) )
                    {
                        Atacar();

                        if( objetoTarget.TemporizadorEntreCambios.GetZero() )
                        {
                            objetoTarget.TemporizadorEntreCambios.ActualTime = 1.0f;
                            objetoTarget.ActivarRebote( Vector2.Normalize( objetoTarget.Position2D - Position2D ) );
                            objetoTarget.PorcentajeVida -= 10.0f;
                        }
                    }
                    break;

                // Gordo enganche
                case cTipoFantasma.gordo:

                    if( dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, Scale.X / 2.0f ) )
                    {
                        Atacar();

                        if( objetoTarget.TemporizadorEntreCambios.GetZero() )
                        {
                            objetoTarget.TemporizadorEntreCambios.ActualTime = 1.0f;
                            objetoTarget.ActivarRebote( Vector2.Normalize( objetoTarget.Position2D - Position2D ) );
                            objetoTarget.PorcentajeVida -= 20.0f;
                        }
                    }
                    break;

                // Especial
                case cTipoFantasma.verde:

                    if( dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, Scale.X / 2.0f ) )
                    {
                        Atacar();

                        // Verde also needs Scale2D at or above its original size to deal damage.
                        if( objetoTarget.TemporizadorEntreCambios.GetZero() && ( Scale2D.X >= originalScale.X ) )
                        {
                            objetoTarget.TemporizadorEntreCambios.ActualTime = 1.0f;
                            objetoTarget.ActivarRebote( Vector2.Normalize( objetoTarget.Position2D - Position2D ) );
                            objetoTarget.PorcentajeVida -= 10.0f;
                        }
                    }
                    break;

                // Super especial
                case cTipoFantasma.rojo:

                    if( dBase.Basics.InRadius2D( objetoTarget.Position2D, Position2D, Scale.X / 2.0f ) )
                    {
                        Atacar();

                        if( objetoTarget.TemporizadorEntreCambios.GetZero() )
                        {
                            objetoTarget.TemporizadorEntreCambios.ActualTime = 1.0f;
                            objetoTarget.ActivarRebote( Vector2.Normalize( objetoTarget.Position2D - Position2D ) );
                            objetoTarget.PorcentajeVida -= 5.0f;
                        }
                    }
                    break;

                default:
                    Console.WriteLine( "Fantasmas sin tipo definido" );
                    break;
            }
        }
    }

    // Funcion que te produce daño si puedes pisarle
    public void ComprobarPisoteadoVerde( cPlayer player )
    {
        // Compruebo si puedo hacerlo
        if( !Holded && !muriendo && tipoFantasma == cTipoFantasma.verde && dBase.Basics.InRadius2D( player.Position2D, Position2D, Scale.X / 2.0f ) && escalaActual.X <= 0.5f * originalScale.X )
        {
            // Power gain grows as the squashed ghost approaches half size. With an original scale
            // of 1, Scale2D 0.25 gives 15*(1-0.0625)/(1-0.25)=18.75 and 0.5 gives
            // 15*(1-0.125)/(1-0.5)=26.25. The ghost must be released (!Holded) while still shrunk,
            // and it regrows in noHold mode.
            player.PorcentajePoder += 15.0f * ( originalScale.X - 0.25f * Scale2D.X ) / ( originalScale.X - Scale2D.X );
            Matar();
        }
    }

    // Funcion que te produce daño si te golpean
    public void ComprobarGolpeoGordoOToxico( cPlayer player )
    {
        // Si el jugador esta atacando
        if( !muriendo && player.Atacando )
        {
            if( tipoFantasma == cTipoFantasma.toxico || tipoFantasma == cTipoFantasma.gordo )
            {
                // Player attacks within half the width plus 50 hit a gordo or toxico ghost at most
                // once per 0.5. Each hit takes 25 health, so from 100 it takes four hits: 75, 50,
                // 25, then 0 kills.
                if( dBase.Basics.InRadius2D( player.Position2D, Position2D, Scale.X / 2.0f + 50 ) && temporizadorGolpeRecibido.GetZero() )
                {
                    temporizadorGolpeRecibido.ActualTime = 0.5f;
                    PorcentajeVida -= 25.0f;
 
                    if( PorcentajeVida <= 0 )
                        Matar();

                    else
                        manejadorOnomatopeyas.NuevaOnomatopeya( Position2D, "bang", cManejadorOnomatopeyas.cSonido.s_onomatopeyaGenerico, 200 );

                    // Shoves the ghost 50 to 100 units away from the player. It then blocks spline
                    // positioning for 2 and new AI legs for 3, so the next frames keep the shoved
                    // position instead of snapping back to the path.
                    direccionGolpeo = Vector2.Normalize( Position2D - player.Position2D );
                    Position2D = Position2D + dBase.Randomizer.GetRandomFloat( 50.0f, 100.0f ) * direccionGolpeo;
                    temporizadorBloqueoPorOtroMotivo.ActualTime = 2.0f;
                    temporizadorActualizacion.ActualTime = 3.0f;
                }
            }
        }

        // Actualizacion golpeo
        temporizadorGolpeRecibido.Update();
    }

    // Funcion que gestiona hold mode 
    private void GestionarHoldMode( cPlayer objetoTarget, cTerrain2D terreno )
    {
        // Situando el estado de holded
        escalaActual = Scale2D;
        // Assume the hold ends this frame. Only the machine case below keeps Holded set.
        resetHolded = true;

        // Estado segun fantasma
        switch( tipoFantasma )
        {
            // Type and Holded decide the mode: a held azul grows, a held verde shrinks, a held
            // rojo follows the holder at its own size. Kamikaze, toxico, gordo and muerto are
            // always free, and inhabilitado keeps whatever mode it had.
            case cTipoFantasma.azul:
                if( Holded )
                    holdingMode = cHoldingMode.holdStaticSizeUp;
                else
                    holdingMode = cHoldingMode.noHold;
            break;

            case cTipoFantasma.kamikaze:
                holdingMode = cHoldingMode.noHold;
            break;

            case cTipoFantasma.toxico:
                holdingMode = cHoldingMode.noHold;
            break;

            case cTipoFantasma.gordo:
                holdingMode = cHoldingMode.noHold;
                break;

            case cTipoFantasma.rojo:
                // Estados
                if( Holded )
                    holdingMode = cHoldingMode.holdToSateliteMantainSize;
                else
                    holdingMode = cHoldingMode.noHold;

                // Si el holded esta cerca de la ghost machine
                if( Holded && Math.Abs( Vector2.Distance( terreno.GhostMachine.Position2D, Position2D ) ) < DISTANCIA_MAXIMA_A_GHOST_MACHINE )
                {
                    // A held rojo brought within DISTANCIA_MAXIMA_A_GHOST_MACHINE of the ghost
                    // machine switches the machine on and dies there.
                    terreno.ActivarGhostMachine();
                    Matar();
                    holdingMode = cHoldingMode.holdedInMachine;
                }
            break;

            case cTipoFantasma.verde:
                if( Holded )
                    holdingMode = cHoldingMode.holdToOriginSizeDown;
                else
                    holdingMode = cHoldingMode.noHold;
                break;

            case cTipoFantasma.muerto:
                holdingMode = cHoldingMode.noHold;
                break;

            case cTipoFantasma.inhabilitado:
                break;
        }

        // Gestionando estado
        switch( holdingMode )
        {
            // A free ghost eases back to its original scale by FSpeed/20 per frame. Vector2.Min or
            // Max clamps it so it lands exactly on that scale, which turns contact damage back on.
            case cHoldingMode.noHold:

                // Tamaño
                if( escalaActual.X < originalScale.X )
                    escalaActual = Vector2.Min( escalaActual + new Vector2( 1, 1 ) * dBase.FSpeed / 20.0f, new Vector2( originalScale.X, originalScale.Y ) );
                else if( escalaActual.X > originalScale.X )
                    escalaActual = Vector2.Max( escalaActual - new Vector2( 1, 1 ) * dBase.FSpeed / 20.0f, new Vector2( originalScale.X, originalScale.Y ) );

                // Acutalizando IA
                ActualizarTipoFantasma( objetoTarget );

                // Asignando posicion
                if( !muriendo || muertoPorExplosion )
                {
                    // A dying ghost stays where it is unless a blast killed it, in which case it
                    // keeps flying along the blast spline. A recent player hit also blocks
                    // repositioning.
                    if( temporizadorBloqueoPorOtroMotivo.GetZero() )
                        Position2D = splineMovimiento.GetActualPoint2D();
                }
                // These timers tick only in noHold mode, so a held ghost's AI and type countdowns
                // pause.
                temporizadorActualizacion.Update();
                temporizadorNuevoTipoFantasma.Update();
            break;

            // A held azul stays in place and grows each frame. At 2.5 times its original scale it
            // dies; with FSpeed/20 at 0.05 and a scale starting at 1, that takes about 30 frames.
            case cHoldingMode.holdStaticSizeUp:
                // Acutalizando posicion
                recalculatesplineMovimientoInHoldedMode();

                // Actualizo estado
                if( escalaActual.X < 2.5 * originalScale.X )
                    escalaActual += new Vector2( 1, 1 ) * dBase.FSpeed / 20.0f;
                else
                    Matar();
            break;

            // A held verde shrinks until it is at or below a quarter of its original scale, well
            // under the half size ComprobarPisoteadoVerde requires.
            case cHoldingMode.holdToOriginSizeDown:
                // Acutalizando posicion
                recalculatesplineMovimientoInHoldedMode();

                // Actualizo estado
                if( escalaActual.X > 0.25f * originalScale.X )
                    escalaActual -= new Vector2( 1, 1 ) * dBase.FSpeed / 20.0f;

                break;

            // A held rojo keeps its size. Only the spline is pinned to the position the holder
            // gives it.
            case cHoldingMode.holdToSateliteMantainSize:
                // Acutalizando posicion
                recalculatesplineMovimientoInHoldedMode();
            break;

            case cHoldingMode.holdedInMachine:
                // Leaves Holded set after the machine kill, instead of clearing it as the other
                // modes do.
                resetHolded = false;
            break;
        }

        // Reseteando holded
        if( resetHolded )
            Holded = false;

        // Asignando escala
        Scale2D = escalaActual;
    }

    // Funcion que resetea variables
    public void Reset( bool resurrecion )
    {
        // Posicion random
        if( !resurrecion )
            Position2D = GetRandomPositionForGhost();

        // Estados
        tipoFantasma = cTipoFantasma.inhabilitado;
        // Puts the ghost back to inhabilitado at full health and original scale with all attack
        // and blast state cleared. With resurrecion true it keeps its current position instead of
        // taking a random one.
        holdingMode = cHoldingMode.noHold;

        // Variables
        Holded = false;
        ataqueSuicidaIniciado = false;
        explosionado = false;
        PorcentajeVida = 100.0f;
        Scale = originalScale;
        muertoPorExplosion = false;

        // Temporizadores
        temporizadorAtaqueSuicida.ActualTime = 0.0f;
        // Zero timers make the first AI pass after a type is given build a new leg at once.
        temporizadorActualizacion.ActualTime = 0.0f;

        // Fotograma inicial aleatorio
        ActualAnimation = dBase.Randomizer.GetRandomInt( AnimationLimits.X, AnimationLimits.Y );

        // Animacion resurreccion
        animacionResurrecion.Fading = 0.0f;
        // Parks the flash at the same position the else branch of GestionarAnimacionResurreccion
        // tests, so that branch does not run again.
        animacionResurrecion.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
        animacionResurrecion.Restart();

        // Sonidos
        foreach( var soni in sonido_fantasmaMuriendo )
            soni.Stop();
        foreach( var soni in sonido_fantasmaAtacando )
            soni.Stop();
        sonido_fantasmaKamikazeAtacando.Stop();
        sonido_fantasmaRiendo.Stop();
        sonido_fantasmaDesplazandose.Stop();
    }

    // Asignador de tipo de fantasma
    public void SetTipoFantasma( cTipoFantasma tipo )
    {
        // Giving any type to a muerto ghost, muerto included, starts the resurrection flash.
        if( tipoFantasma == cTipoFantasma.muerto )
        {
            activarAnimacionResurrecion = true;
        }

        tipoFantasma = tipo;
        // Runs the AI once with no target, so the texture name picks up the new type at once. With
        // null, the chasing types wander if their timer is due, and contact damage is skipped.
        ActualizarTipoFantasma( null );
        SetActualTexture();
    }

    // Recalculo el spline mientras estoy siendo holdeado
    public void recalculatesplineMovimientoInHoldedMode()
    {
        // Both points are the current position, so the leg has zero length and advancing it keeps
        // the ghost where the holder put it. After release, noHold mode leaves the ghost there
        // until its next AI leg.
        splineMovimiento.Restart();
        splineMovimiento.Clear();
        splineMovimiento.AddPoint( new Vector3( Position2D.X, Position2D.Y, 0 ), false );
        splineMovimiento.AddPoint( new Vector3( Position2D.X, Position2D.Y, 0 ), true );
        velocidadMovimiento = 1.0f;
    }

    // Funcion que gestiona sufijo de direccion
    public void CalcularSufijoDireccion()
    {
        // Si el temporizador ha llegado a cero
        if( temporizadorParaCambioDeDireccion.GetZero() )
        {
            // Nuevo temporizador
            temporizadorParaCambioDeDireccion.ActualTime = 0.2f;

            // Recupero mis coordenadas
            directionActual = Direction;

            // Horizontalmente
            if( Math.Abs( directionActual.X ) > Math.Abs( directionActual.Y ) )
            {
                // Normal
                if( directionActual.X < 0 )
                    SetInverseModel();

                // Inverso
                else if( directionActual.X > 0 )
                    SetNormalModel();

                // Sufijo
                sufijoDireccion = "HaciaDerecha";
            }

            // Verticalmente
            else
            {
                // Siempre normal, importa el sufijo
                SetNormalModel();

                // Calculo
                if( directionActual.Y < 0 )
                    sufijoDireccion = "HaciaAbajo";
                else if( directionActual.Y > 0 )
                    sufijoDireccion = "HaciaArriba";
            }
        }

        // Actualizacion temporizador   
        temporizadorParaCambioDeDireccion.Update();
    }

    // Funcion que signifca atacar
    public void Atacar()
    {
        // An attack starts only when none is running, so contact on every frame does not restart
        // sounds or frames. GestionarAnimacionActiva clears atacando when the attack frames end.
        if( !atacando )
        {
            moviendose = false;
            atacando = true;

            // Sonido segun tipo
            if( tipoFantasma == cTipoFantasma.kamikaze && temporizadorAntesDeSiguienteYijaaa.GetZero() )
            {
                sonido_fantasmaKamikazeAtacando.Play();
                temporizadorAntesDeSiguienteYijaaa.ActualTime = 10.0f;
            }
            else
            {
                // A result equal to Count is folded back to the first clip, so the index stays in
                // range whether or not GetRandomInt can return its upper bound.
                int randomYo = dBase.Randomizer.GetRandomInt( 0, sonido_fantasmaAtacando.Count );
                if( randomYo >= sonido_fantasmaAtacando.Count )
                    randomYo = 0;
                sonido_fantasmaAtacando[ randomYo ].Play();
            }

            // Animacion segun fantasma
            switch( tipoFantasma )
            {
                case cTipoFantasma.azul:
                    AnimationLimits = animacionAtacandoAzul;
                    break;

                case cTipoFantasma.rojo:
                    AnimationLimits = animacionAtacandoRojo;
                    break;

                case cTipoFantasma.verde:
                    AnimationLimits = animacionAtacandoVerde;
                    break;

                case cTipoFantasma.kamikaze:
                    AnimationLimits = animacionAtacandoKamikaze;
                    break;

                case cTipoFantasma.gordo:
                    AnimationLimits = animacionAtacandoGordo;
                    break;

                case cTipoFantasma.toxico:
                    AnimationLimits = animacionAtacandoToxico;
                    break;

                // Muerto and inhabilitado still set atacando and play a sound, but keep their
                // current frames.
                case cTipoFantasma.muerto:
                    break;

                case cTipoFantasma.inhabilitado:
                    break;
            }

            // Al acabar la animacion dejas de atacar
            if( GetEndState() )
            {
                Restart();
            }
        }
    }

    // Funcion que gestiona si el fantasma esta atrapado
    public override bool Holded
    {
        get
        {
            return holded;
        }
        set
        {
            // Dying or dead ghosts refuse to be held. Any set, even to true, forces holded to
            // false and resets the mode to noHold.
            if( !muriendo && tipoFantasma != cTipoFantasma.muerto )
                holded = value;
            else
            {
                holded = false;
                holdingMode = cHoldingMode.noHold;
            }
        }
    }

    // Funcion que gestiona animacion activa
    public void GestionarAnimacionActiva()
    {
        // Estados animaciones
        if( tipoFantasma == cTipoFantasma.muerto )
        {
            // Priority runs muerto, then dying, then attacking, then moving. A dead ghost loops
            // the movement frames under its FantasmaMuerto texture.
            muriendo = false;
            moviendose = false;
            atacando = false;
            AnimationLimits = animacionMovimimiento;
        }

        // Animacion muriendo
        else if( muriendo )
        {
            moviendose = false;
            atacando = false;
            if( GetEndState() )
            {
                // When the death frames finish, the ghost becomes muerto and plays one random
                // dying clip, using the same in-range folding of the index as Atacar.
                muriendo = false;
                tipoFantasma = cTipoFantasma.muerto;

                int randomYo = dBase.Randomizer.GetRandomInt( 0, sonido_fantasmaMuriendo.Count );
                if( randomYo >= sonido_fantasmaMuriendo.Count )
                    randomYo = 0;
                sonido_fantasmaMuriendo[ randomYo ].Play();
            }
        }

        // Animacion atacando
        else if( atacando )
        {
            moviendose = false;
            muriendo = false;
            if( GetEndState() )
            {
                // When the attack ends the ghost is moving again, and the movement branch on the
                // next frame restores the movement frames.
                atacando = false;
                moviendose = true;
            }
        }

        // Animacion movimiento
        else if( moviendose )
        {
            atacando = false;
            muriendo = false;
            AnimationLimits = animacionMovimimiento;
        }

        // Whichever branch was taken, the chosen frame range is set playing and advanced here once
        // per frame.
        Play();
        Update();

        // Rare laugh and drift sounds, each rolled once per frame.
        if( dBase.Randomizer.GetRandomFloat( 0, 1000.0f ) < 0.001f )
            sonido_fantasmaRiendo.Play();

        if( dBase.Randomizer.GetRandomFloat( 0, 100.0f ) < 0.01f )
        {
            sonido_fantasmaDesplazandose.Play();
        }
    }

    // Funcion que gestiona posicion y fading de objeto
    private void GestionarInhabilitadoOFueraDeRango()
    {
        // Compruebo estado
        if( tipoFantasma == cTipoFantasma.inhabilitado )
        {
            // An inhabilitado ghost is hidden every frame: zero fading, the invisible texture, and
            // parked at cGenericMovable.POSICIONATOMARPORCULO2D.
            Fading = 0;
            Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
            TextureName = "invisible";
        }

        // Compruebo rango
        if( Position2D.X > 4096 || Position2D.X < -4096 || Position2D.Y < -4096 || Position2D.Y > 4096 )
        {
            // A ghost that leaves the square of plus or minus 4096, the bounds
            // GetRandomPositionForGhost draws from, respawns at a random spot with zero fading and
            // a new wandering leg. A fleeing verde or a kamikaze aimed 12000 units beyond the
            // player can reach the edge this way.
            Fading = 0.0f;
            Position2D = GetRandomPositionForGhost();

            // Movimiento segun spline
            splineMovimiento.Restart();
            splineMovimiento.Clear();
            splineMovimiento.AddPoint( new Vector3( Position2D.X, Position2D.Y, 0 ), false );
            randomPosicion = GetRandomPositionForGhost();
            splineMovimiento.AddPoint( new Vector3( randomPosicion.X, randomPosicion.Y, 0 ), true );
        }
    }

    // Funcion que actualiza la ia del personaje
    public void UpdateIA( cPlayer objetoTarget, cTerrain2D terreno, cTimer temporizadorPartida )
    {
        // Per-frame order: the suffix comes first so the texture names set by the AI use it, then
        // the animation state, which may finish a death, then hold and movement, and last the
        // hide-or-respawn step, which can override any position the AI set.
        CalcularSufijoDireccion();
        GestionarAnimacionActiva();
        GestionarHoldMode( objetoTarget, terreno );
        GestionarInhabilitadoOFueraDeRango();

        temporizadorAntesDeSiguienteYijaaa.Update();
        temporizadorBloqueoPorOtroMotivo.Update();

        // Called every frame after the hide-or-respawn step, which sets Fading to 0 for a ghost
        // that has left the square or is inhabilitado.
        IncrementarFading( 1.0f );

        // Recomputes RQG from the terrain at the position the ghost ended on, after every position
        // change this frame.
        RQG = dBase.Basics.GetRQGInTerrain( Position2D, terreno );
    }
}
