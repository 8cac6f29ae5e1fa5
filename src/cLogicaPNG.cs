using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SpriteSheetRuntime;

/// <summary>
/// Owns every gameplay subsystem for one player and shares them through fields. Most Load* methods
/// must run in the order fixed by LoadList, because later loaders read objects built by earlier
/// ones.
/// </summary>
public class cLogicaPNG
{
    #region Cte menu

    /// <summary>
    /// Steps of the intro walked by UpdateLogosJuego. Each logo step waits for the dark overlay to
    /// clear, loads a batch of textures, then darkens again. The story steps wait for a button
    /// before moving on, and the last steps clear the overlays and unload the intro content.
    /// </summary>
    enum cEstadosLogosJuego
    {
        mostrandoLogo1 = 0,
        oscureciendoHacia1 = 1,
        mostrandoLogo2 = 2,
        oscureciendoHacia2 = 3,
        mostrandoHistoria1 = 4,
        mostrandoHistoria2 = 5,
        mostrandoHistoria3 = 6,
        mostrandoHistoria4 = 7,
        mostrandoHistoria5 = 8,
        mostrandoHistoria6 = 9,
        haciaMostrandoCargando = 10,
        mostrandoCargando = 11,
        terminando = 12,
    }

    /// <summary>
    /// Mode chosen when a game starts. The only assignment in this class is normal, made when the
    /// player confirms iniciar in the menu.
    /// </summary>
    public enum cGameMode
    {
        normal = 0,
        versus2 = 1,
        versus3 = 2,
        versus4 = 3,
    }

    /// <summary>
    /// Layer that sits over gameplay. jugar means playing and haciaJugar fades the overlays out
    /// before play. pausado shows the pause card. haciaIniciar fades everything back before the
    /// menu. iniciar, versus and salir are the three highlighted main-menu entries, and gameOver
    /// and finalHistoria hold their end cards until a button is pressed.
    /// </summary>
    public enum cAccionMenuPrincipal
    {
        jugar = 0,
        haciaJugar = 1,
        pausado = 2,
        haciaIniciar = 3,
        iniciar = 4,
        versus = 5,
        salir = 6,
        gameOver = 7,
        finalHistoria = 8,
    }

    /// <summary>
    /// Gates menu navigation. It is re-armed to 0.25 whenever it reaches zero, so a held stick
    /// moves the highlight at most once per interval instead of on every frame.
    /// </summary>
    private cTimer temporizadorEntreSeleccionesMenu;
    /// <summary>
    /// Size of the ghost pool built in LoadFantasmas. The six ghost counts of any level definition
    /// must add up to no more than this, because ResetFantasmas hands out pool slots one after
    /// another.
    /// </summary>
    private const int MAX_FANTASMAS_DEFINIDOS = 45;
    private cFondo2D fondoMenuPrincipal;
    /// <summary>
    /// The pause, no-controller, game-over, end-of-story and good-job cards are faded in and out by
    /// UpdateMenuPrincipal and the Gestionar* methods. All of them start at Fading 0.
    /// </summary>
    private cBasic2DObject fondoPause;
    private cBasic2DObject fondoNoHayControlador;   
    private cBasic2DObject fondoGameOver;
    private cBasic2DObject fondoFinalHistoria;
    private cBasic2DObject fondoGoodJob;
    /// <summary>
    /// Current menu/play layer state. LoadMenuPrincipal sets it to iniciar, so the game opens on
    /// the main menu with the start entry highlighted.
    /// </summary>
    private cAccionMenuPrincipal accionMenuPrincipal;
    private cLogicaPNG.cGameMode gameMode;
    private cSound sonido_cambioSeleccion;

    #endregion

    #region Cte fantasma

    /// <summary>
    /// Target handed to each ghost's UpdateIA. It is null while the player is dead or inside the
    /// portal, so ghosts get no one to chase then.
    /// </summary>
    private cPlayer targetActualFantasma;
    private List<cFantasma2D> fantasmaList = new List<cFantasma2D>();

    /// <summary>
    /// Next free pool slot while ResetFantasmas assigns types. After a reset it equals the number
    /// of ghosts given a live type.
    /// </summary>
    private int contFantasmasActual = 0;
    /// <summary>
    /// Sampling window for combos. CalcularNumeroFantasmasPorNivel compares alive counts only when
    /// this reaches zero, and then re-arms it to 0.5.
    /// </summary>
    private cTimer temporizadorCombos;
    /// <summary>
    /// Alive count at the previous combo sample. ResetFantasmas sets it to 0, which replaces the
    /// 999999 start value as soon as LoadFantasmas runs.
    /// </summary>
    private int numeroFantasmasVivosAntesDeUltimaLectura = 999999;
    /// <summary>
    /// Ghosts caught between the last two combo samples. A negative value means the count went up,
    /// and it never gives a combo.
    /// </summary>
    private int diferenciaFantasmas;
    /// <summary>
    /// World-space radius used both for the player's own blast and for exploding ghosts. Any ghost
    /// not already dead that is closer than 600 units to the blast centre is killed.
    /// </summary>
    private const int RADIO_EXPLOSION_FANTASMA = 600;

    #endregion

    #region cte seguimiento camara

    /// <summary>
    /// Camera motion is split into three splines: target position, offset from the target, and a
    /// short shake. UpdateCamera sums their current points each frame.
    /// </summary>
    private cSpline splineCameraPosition;
    private cSpline splineCameraOffset;
    private cSpline splineCameraConvulsion;
    /// <summary>
    /// Also gates NewCameraOffset and NewCameraTarget. UpdateCamera sets it back to 0 whenever it
    /// reads zero.
    /// </summary>
    private cTimer temporizadorActualizacionCamara;
    private cCamera cameraPlayer;

    /// <summary>
    /// Step passed to UpdateUntilEnd for the position and offset splines. It is held at 1 in the
    /// menu and grows by FSpeed/1000 per update during play, capped at 40, so the camera speeds up
    /// after each menu return.
    /// </summary>
    private float velocidadSeguimientoCamera;

    /// <summary>
    /// Last sampled points of the three camera splines. They are written by UpdateCamera and
    /// combined into the camera position and look-at point.
    /// </summary>
    private Vector3 actualCameraPosition;
    private Vector3 actualCameraOffset;
    private Vector3 actualCameraConvulsion;
    /// <summary>
    /// Extra camera height added to Z. It rests at 500, the player can move it within [-500, 2000]
    /// during play, and it eases back to 500 while the menu is blocking.
    /// </summary>
    private float zoomForzadoPorJugador = 500;
    /// <summary>
    /// Extra tilt added to the offset's Y. The player can move it within [-400, 0] during play, and
    /// it eases back to 0 in the menu.
    /// </summary>
    private float inclinacionForzadaPorJugador = 0;

    #endregion

    /// <summary>
    /// Set by Load once LoadList has finished. LoadStage2 checks it before moving on to toUpdating.
    /// </summary>
    private bool allLoaded = false;
    private cPlayer player;
    /// <summary>
    /// Object the player's vacuum aims at this frame: the ray machine, a ghost, or null.
    /// UpdateThreadedPlayers rebuilds it on every call.
    /// </summary>
    private cMovable3D movableTargetActual;
    private Vector2 escalaPlayers;

    #region Cte meteoritos

    /// <summary>
    /// Meteors fall and hurt only while this is set. Only ResetMeteoritos(true) changes it, from
    /// the current level's type.
    /// </summary>
    private bool meteoritosActivados = false;

    private const int NUM_METEORITOS = 22;

    /// <summary>
    /// These three lists are parallel and indexed by meteor: the sprite, its fall path, and its
    /// per-fall spline speed.
    /// </summary>
    private List<cAnimation2D> meteoritoList = new List<cAnimation2D>();
    private List<cSpline> meteoritoSplineList = new List<cSpline>();
    private List<float> meteoritoVelocidadList = new List<float>();

    /// <summary>
    /// Scratch values for the meteor being processed. They are overwritten for every meteor, so
    /// they are only valid inside one loop pass.
    /// </summary>
    private float posicionXMeteoritoActual;
    private Vector2 posicionInicialMeteoritoActual;
    private Vector2 posicionFinalMeteoritoActual;
    private Vector2 posicionRealMeteoritoActual;

    #endregion

    #region Cte partida

    /// <summary>
    /// Level definitions in play order, indexed by nivelJuego. With the flags as set, each sector
    /// adds seven entries, which is why nivelJuego / 7 picks the music track and the sector shown
    /// on the transition screen.
    /// </summary>
    private List<cDefinicionNivel> listaDefinicionesNivel = new List<cDefinicionNivel>();

    /// <summary>
    /// Each sector flag decides whether that sector's seven definitions are added. sectorPruebas,
    /// when set, puts eight test definitions at the front and shifts every later index by eight.
    /// </summary>
    private bool sector1 = true;
    private bool sector2 = true;
    private bool sector3 = true;
    private bool sector4 = true;
    private bool sector5 = true;
    private bool sector6 = true;
    private bool sector7 = true;
    private bool sectorPruebas = false;

    /// <summary>
    /// CargarSectoresFinales runs only after the demo sectors are in and only once. This keeps
    /// sector 2's two demo levels directly in front of its five full-game levels.
    /// </summary>
    private bool sectoresDemoYaCargados = false;
    private bool realizadaCargaDeTodosLosNiveles = false;

    /// <summary>
    /// Time left in the current level. It is loaded from the definition's tiempo field and shown,
    /// truncated to an integer, by the HUD counter.
    /// </summary>
    private cTimer temporizadorPartidaRestante;
    /// <summary>
    /// Ghosts neither dead nor disabled, recounted by CalcularNumeroFantasmasPorNivel after each
    /// ghost update. GestionarNivelNormal treats zero as a win.
    /// </summary>
    private int numeroFantasmasVivos;
    /// <summary>
    /// Index into listaDefinicionesNivel. It can reach Count after the last level, and
    /// UpdatePartida takes that as the end of the story.
    /// </summary>
    private int nivelJuego;

    private bool todosLosPlayerActivosSinVidas;
    private bool todosLosPlayersMuertos;
    /// <summary>
    /// While set, the Gestionar* methods skip the level rules and only play the good-job card until
    /// temporizadorAntesDePasarASiguientePartida runs out.
    /// </summary>
    private bool pasarDeNivel;

    /// <summary>
    /// Length of the good-job phase (4) before nivelJuego advances.
    /// </summary>
    private cTimer temporizadorAntesDePasarASiguientePartida;
    /// <summary>
    /// Interval (15) between mass ghost resurrections in the non-normal level types. It is held at
    /// 15 whenever the game is not being played.
    /// </summary>
    private cTimer temporizadorAntesDeResurrecion;
    /// <summary>
    /// Set to 1 in LoadPartida. The good-job and game-over sounds are gated on it, so they stay
    /// silent until it has counted down.
    /// </summary>
    private cTimer temporizadorAntesDePlaySonidos;

    private cSound sonido_gameOver;
    private cSound sonido_GoodJob;
    private List<cSound> listaSonidosEscenario = new List<cSound>();
    private cSound sonidoMenuPrincipal;

    /// <summary>
    /// Trial-mode play limit. GestionarObjetosDemo counts it down only in trial mode and exits the
    /// game when it reaches zero.
    /// </summary>
    private cTimer temporizadorDemo;
    private cBasic2DObject fondoDemo;

    /// <summary>
    /// The first start from the menu goes through a full levelTransition reset. Later starts put
    /// the player back in the portal and rely on the transition that ResetearAntesDeJugar armed.
    /// </summary>
    private bool firstTimeInGame = true;

    #endregion

    #region Cte terreno
    /// <summary>
    /// Subsystems that own their own objects. This class resets and updates them but does not look
    /// into their state beyond the calls shown.
    /// </summary>
    private cJefeFinal JefeFinal;
    private cBase dBase;
    private SceneNode dMainNode;
    private cFPSCounterManager FPSCounter;
    private cTerrain2D terreno;
    private cManejadorNubesToxicas manejadorNubesToxicas;
    #endregion

    #region Cte HUD

    /// <summary>
    /// Base size of the countdown digits. The heartbeat spline starts and ends on this value.
    /// </summary>
    private Vector2 escalaPorDefectoMarcadorTiempoRestantePartida;
    private cSpline splineLatidoMarcadorTiempoRestantePartida;

    /// <summary>
    /// On-screen counters. The time counter sits in the HUD; the other two are placed at X 999512.
    /// </summary>
    private cCypher2D marcadorTiempoRestantePartida;
    private cCypher2D marcadorNumeroFantasmasVivos;
    private cCypher2D marcadorNivelJuego;

    /// <summary>
    /// HUD backgrounds. Their Fading is driven from fadingHud by SetHudFading.
    /// </summary>
    private cBasic2DObject fondoTapaViewports;
    private cBasic2DObject fondoRadar;
    private cBasic2DObject fondoPasarTutorial;
    private cBasic2DObject fondoHudPrincipal;

    /// <summary>
    /// Radar markers for the ray machine, character portal and red-destruction machine. They are
    /// placed by scaling world positions into the radar in HudControlByPlayerNumber.
    /// </summary>
    private cBasic2DObject fondoMaquinaRayos;
    private cBasic2DObject fondoPortalPersonajes;
    private cBasic2DObject fondoMaquinaDestruccionRojos;
    /// <summary>
    /// One radar dot per pool ghost, in the same order as fantasmaList, so index i always mirrors
    /// ghost i.
    /// </summary>
    private List<cBasic2DObject> miniFantasmaList = new List<cBasic2DObject>();

    private cHud playerHud;
    /// <summary>
    /// Shared HUD opacity in [0, 1]. UpdateHud raises it by FSpeed/1000 per call during play and
    /// lowers it the same way in the menu.
    /// </summary>
    private float fadingHud;

    private cManejadorOnomatopeyas manejadorOnomatopeyas;
    private cManejadorOndasEnergia manejadorOndasEnergia;

    #endregion

    #region Cte Menu Inicio
    /// <summary>
    /// Intro screens. LoadLogosJuego creates them while the content manager at index 3 is active,
    /// and UpdateLogosJuego fades them in turn.
    /// </summary>
    private cBasic2DObject fondoLogo1;
    private cBasic2DObject fondoLogo2;
    private cBasic2DObject fondoCargando;

    private cBasic2DObject fondoOscuro;

    private cBasic2DObject fondoHistoria1;
    private cBasic2DObject fondoHistoria2;
    private cBasic2DObject fondoHistoria3;
    private cBasic2DObject fondoHistoria4;
    private cBasic2DObject fondoHistoria5;
    private cBasic2DObject fondoHistoria6;
    private cBasic2DObject fondoOscurecedorHistoria;

    /// <summary>
    /// Per-screen wait in the intro. It restarts from tiempoLogosEnPantalla, which is 0, so in
    /// practice the intro pacing comes only from the fades and button presses.
    /// </summary>
    private cTimer temporizadorLogosEnPantalla;
    private float tiempoLogosEnPantalla = 0;
    /// <summary>
    /// True from LoadLogosJuego until the intro reaches terminando. While it is true, Update stays
    /// in showLogos.
    /// </summary>
    private bool mostrarLogosJuego = false;
    /// <summary>
    /// Asks the toUpdating step to hide the logo and loading backgrounds and dispose their
    /// textures, once, after the loading screen has faded.
    /// </summary>
    private bool quitarFondosLogosDeMemoria = false;
    private cEstadosLogosJuego estadosLogosJuego;

    #endregion

    #region Fase carga
    /// <summary>
    /// Top-level phases of Update. The order is loadLogos, showLogos, loadingStage1, loadingStage2,
    /// toUpdating, and after that updating moves between mainMenu and levelTransition.
    /// </summary>
    enum cLogicState
    {
        loadLogos = 0,
        showLogos = 1,
        loadingStage1 = 2,
        loadingStage2 = 3,
        toUpdating = 4,
        updating = 5,
        mainMenu = 6,
        levelTransition = 7,
        reseting = 8,
    }

    /// <summary>
    /// Transition length. ActivarTransicionEntreNiveles sets it to 200000, so the explanation card
    /// stays until a button sets it to zero.
    /// </summary>
    private cTimer temporizadorTransicionEntreNiveles;
    private cBasic2DObject fondoTransicionEntreNiveles;
    private cBasic2DObject fondoExplicacionNivel;
    private cCypher2D indicadorNivelActual;
    private cCypher2D indicadorSectorActual;
    /// <summary>
    /// Set when Update enters levelTransition. HayQueResetear clears it the first time the card is
    /// fully opaque, so the subsystems reset exactly once, behind a black screen.
    /// </summary>
    private bool ordenarResetearTodo;

    /// <summary>
    /// Starts at loadLogos, the enum's zero value, so the first Update call begins the intro.
    /// </summary>
    private cLogicaPNG.cLogicState logicState;

    #endregion

    #region Constructor y carga de texturas

    /// <summary>
    /// Prepares the engine for 2D drawing at 16:9 and loads only the textures that LoadLogosJuego
    /// and the loading screen need before the first Update. Everything else is loaded later.
    /// </summary>
    public cLogicaPNG(cBase baseVariable)
    {
        Console.WriteLine("-> ------------------------------------");
        Console.WriteLine("-> ------------------------------------");
        Console.WriteLine("-> --ECTOPLASMIC WARS--");
        Console.WriteLine("-> ------------------------------------");
        Console.WriteLine("-> ------------------------------------");

        dBase = baseVariable;
        // Makes the 3D scene manager draw the planes as 2D sprites.
        dBase.SceneManager3D.Force2DDrawingMode = true;
        dBase.ManualAspectRatioActive = true;
        // Fixes the aspect ratio at 16:9 whatever the window shape is.
        dBase.ManualAspectRatioValue = cCamera.AR_16_9;
        dMainNode = dBase.SceneManager3D.RootNode;

        FPSCounter = new cFPSCounterManager(dBase, "FPSCounter");
        // The FPS counter is created but left inactive. Update still feeds it while the engine is
        // unlocked.
        FPSCounter.Active = false;

        Console.WriteLine("-> Loading FONDOS DE CARGA");
        // Loads the intro and loading backgrounds (png_intro1, png_intro2, fondoCargando_a) that
        // the intro state machine shows before any other content exists.
        SpriteSheet spriteSheetFondos = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/fondosDeCarga");
        LoadTextureInDictionary(spriteSheetFondos, "png_intro1", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetFondos, "png_intro2", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetFondos, "fondoCargando_a", new animLimits2D(-1, -1), 0, 0);
        // After its named entries have been taken into the dictionary, the sheet's own texture is
        // disposed. The same pattern follows every sheet load in this class.
        spriteSheetFondos.Texture.Dispose();

        Console.WriteLine("-> Loading Otras");
        SpriteSheet spriteSheetOtras = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/otras");
        // Plain textures (blanco, negro, invisible, default, overlay). LoadLogosJuego uses "negro"
        // and "fondoOscurecedorLogos" directly, so they must be here before the first Update.
        LoadTextureInDictionary(spriteSheetOtras, "blanco", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOtras, "default_texture", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOtras, "invisible", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOtras, "negro", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOtras, "rojo_a", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOtras, "muestraDireccion", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOtras, "fondoOscurecedorLogos", new animLimits2D(-1, -1), 0, 0);
        spriteSheetOtras.Texture.Dispose();

        Console.WriteLine("-> OK");
    }

    /// <summary>
    /// Player walk frames for three directions, 0 to 161 inclusive, so 162 entries per direction.
    /// The intro calls this while the first logo is on screen.
    /// </summary>
    private void CargarPlayerTextures1()
    {
        SpriteSheet spriteSheetAbajo = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/ash_haciaAbajo");
        string nombreAbajo = "ash_haciaAbajo";
        LoadTextureInDictionary(spriteSheetAbajo, nombreAbajo, new animLimits2D(0, 161), 0, 1);
        spriteSheetAbajo.Texture.Dispose();

        SpriteSheet spriteSheetArriba = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/ash_haciaArriba");
        string nombreArriba = "ash_haciaArriba";
        LoadTextureInDictionary(spriteSheetArriba, nombreArriba, new animLimits2D(0, 161), 0, 1);
        spriteSheetArriba.Texture.Dispose();

        SpriteSheet spriteSheetDerecha = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/ash_haciaDerecha");
        string nombreDerecha = "ash_haciaDerecha";
        LoadTextureInDictionary(spriteSheetDerecha, nombreDerecha, new animLimits2D(0, 161), 0, 1);
        spriteSheetDerecha.Texture.Dispose();
    }

    /// <summary>
    /// The two diagonal walk directions, with the same 162 frames each. It is split from
    /// CargarPlayerTextures1 only by the call order used in the intro.
    /// </summary>
    private void CargarPlayerTextures2()
    {
        SpriteSheet spriteSheetDiagonal1 = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/ash_haciaDiagonal1");
        string nombreDiagonal1 = "ash_haciaDiagonal1";
        LoadTextureInDictionary(spriteSheetDiagonal1, nombreDiagonal1, new animLimits2D(0, 161), 0, 1);
        spriteSheetDiagonal1.Texture.Dispose();

        SpriteSheet spriteSheetDiagonal2 = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/ash_haciaDiagonal2");
        string nombreDiagonal2 = "ash_haciaDiagonal2";
        LoadTextureInDictionary(spriteSheetDiagonal2, nombreDiagonal2, new animLimits2D(0, 161), 0, 1);
        spriteSheetDiagonal2.Texture.Dispose();
    }

    /// <summary>
    /// Loads digit glyphs 0 to 9 plus an invisible glyph in red and in white (22 entries). Their
    /// names end in the "60_rojo" and "60_blanco" suffixes that UpdateHud passes to SetFontStyle.
    /// The HUD cards and main-menu entries are loaded here too.
    /// </summary>
    private void CargandoFuentesYHud()
    {
        // Each loop below adds "<digit>_matura_60_<colour>" for digits 0 to 9. For example i = 7
        // gives "7_matura_60_rojo".
        SpriteSheet spriteSheetFuentes = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/fonts_1");
        for (int i = 0; i < 10; i++)
        {
            LoadTextureInDictionary(spriteSheetFuentes, i.ToString() + "_matura_60_rojo", new animLimits2D(-1, -1), 0, 0);
        }
        LoadTextureInDictionary(spriteSheetFuentes, "invisible_matura_60_rojo", new animLimits2D(-1, -1), 0, 0);
        for (int i = 0; i < 10; i++)
        {
            LoadTextureInDictionary(spriteSheetFuentes, i.ToString() + "_matura_60_blanco", new animLimits2D(-1, -1), 0, 0);
        }
        LoadTextureInDictionary(spriteSheetFuentes, "invisible_matura_60_blanco", new animLimits2D(-1, -1), 0, 0);
        spriteSheetFuentes.Texture.Dispose();

        Console.WriteLine("-> Loading HUD PARTE1");
        SpriteSheet spriteSheetHud1 = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/hudParte1");
        // The pause, no-controller, game-over, end-of-story and good-job cards used by
        // LoadMenuPrincipal must exist before LoadList runs. The intro loads them while the second
        // logo is showing.
        LoadTextureInDictionary(spriteSheetHud1, "fondoPause", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "fondoNoHayControlador", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "avisoHayQueRecargar", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "fondoGameOver", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "fondoFinalHistoria", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "fondoGoodJob", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "guiRayo_azul", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "guiRayo_rojo", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "guiRayo_verde", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "hud_barraPoder_estandar", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "hud_barraPoder_azul", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "hud_barraPoder_rojo", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "hud_barraPoder_verde", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "hud_pila", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "radar_a", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud1, "fondoNoche", new animLimits2D(-1, -1), 0, 0);
        spriteSheetHud1.Texture.Dispose();
        Console.WriteLine("-> OK");

        Console.WriteLine("-> Loading HUD PARTE2");
        SpriteSheet spriteSheetHud2 = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/hudParte2");
        LoadTextureInDictionary(spriteSheetHud2, "tapaViewportsPlayer_1", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "nieblaGuerra", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "pasarTutorial", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "hudPrincipal", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "simboloBarraPoder", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "simboloBarraEnergia", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "contenedorVidas", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "indicadorPuntos", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "indicadorCorredor", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "indicadorFantasmas", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "contenedorItem", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "cabezaPersonajeRadar", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "fondoMaquinaDestruccionRojos", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "fondoMaquinaRayos", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "fondoPortalPersonajes", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud2, "nombrePlayer1", new animLimits2D(-1, -1), 0, 0);
        spriteSheetHud2.Texture.Dispose();

        Console.WriteLine("-> Loading HUD PARTE3");
        SpriteSheet spriteSheetHud3 = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/hudParte3");
        // The three main-menu images that UpdateMenuPrincipal swaps into fondoMenuPrincipal
        // according to the highlighted entry.
        LoadTextureInDictionary(spriteSheetHud3, "menuPrincipal_iniciar", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud3, "menuPrincipal_salir", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetHud3, "menuPrincipal_versus", new animLimits2D(-1, -1), 0, 0);
        spriteSheetHud3.Texture.Dispose();
    }

    /// <summary>
    /// Seven ghost kinds, each with three facing directions. Most kinds have 33 frames (0 to 32),
    /// blue 32, kamikaze 30 and the dead ghost 11.
    /// </summary>
    private void CargandoFantasmas()
    {
        SpriteSheet spriteSheetRojo = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/FantasmaRojo");
        LoadTextureInDictionary(spriteSheetRojo, "FantasmaRojo_HaciaAbajo", new animLimits2D(0, 32), 0, 2);
        LoadTextureInDictionary(spriteSheetRojo, "FantasmaRojo_HaciaArriba", new animLimits2D(0, 32), 0, 2);
        LoadTextureInDictionary(spriteSheetRojo, "FantasmaRojo_HaciaDerecha", new animLimits2D(0, 32), 0, 2);
        spriteSheetRojo.Texture.Dispose();

        SpriteSheet spriteSheetVerde = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/FantasmaVerde");
        LoadTextureInDictionary(spriteSheetVerde, "FantasmaVerde_HaciaAbajo", new animLimits2D(0, 32), 0, 2);
        LoadTextureInDictionary(spriteSheetVerde, "FantasmaVerde_HaciaArriba", new animLimits2D(0, 32), 0, 2);
        LoadTextureInDictionary(spriteSheetVerde, "FantasmaVerde_HaciaDerecha", new animLimits2D(0, 32), 0, 2);
        spriteSheetVerde.Texture.Dispose();

        SpriteSheet spriteSheetAzul = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/FantasmaAzul");
        LoadTextureInDictionary(spriteSheetAzul, "FantasmaAzul_HaciaAbajo", new animLimits2D(0, 31), 0, 2);
        LoadTextureInDictionary(spriteSheetAzul, "FantasmaAzul_HaciaArriba", new animLimits2D(0, 31), 0, 2);
        LoadTextureInDictionary(spriteSheetAzul, "FantasmaAzul_HaciaDerecha", new animLimits2D(0, 31), 0, 2);
        spriteSheetAzul.Texture.Dispose();

        SpriteSheet spriteSheetGordo = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/FantasmaGordo");
        LoadTextureInDictionary(spriteSheetGordo, "FantasmaGordo_HaciaAbajo", new animLimits2D(0, 32), 0, 2);
        LoadTextureInDictionary(spriteSheetGordo, "FantasmaGordo_HaciaArriba", new animLimits2D(0, 32), 0, 2);
        LoadTextureInDictionary(spriteSheetGordo, "FantasmaGordo_HaciaDerecha", new animLimits2D(0, 32), 0, 2);
        spriteSheetGordo.Texture.Dispose();

        SpriteSheet spriteSheetKamikaze = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/FantasmaKamikaze");
        LoadTextureInDictionary(spriteSheetKamikaze, "FantasmaKamikaze_HaciaAbajo", new animLimits2D(0, 29), 0, 2);
        LoadTextureInDictionary(spriteSheetKamikaze, "FantasmaKamikaze_HaciaArriba", new animLimits2D(0, 29), 0, 2);
        LoadTextureInDictionary(spriteSheetKamikaze, "FantasmaKamikaze_HaciaDerecha", new animLimits2D(0, 29), 0, 2);
        spriteSheetKamikaze.Texture.Dispose();

        SpriteSheet spriteSheetToxico = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/FantasmaToxico");
        LoadTextureInDictionary(spriteSheetToxico, "FantasmaToxico_HaciaAbajo", new animLimits2D(0, 32), 0, 2);
        LoadTextureInDictionary(spriteSheetToxico, "FantasmaToxico_HaciaArriba", new animLimits2D(0, 32), 0, 2);
        LoadTextureInDictionary(spriteSheetToxico, "FantasmaToxico_HaciaDerecha", new animLimits2D(0, 32), 0, 2);
        spriteSheetToxico.Texture.Dispose();

        SpriteSheet spriteSheetMuerto = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/FantasmaMuerto");
        LoadTextureInDictionary(spriteSheetMuerto, "FantasmaMuerto_HaciaAbajo", new animLimits2D(0, 10), 0, 2);
        LoadTextureInDictionary(spriteSheetMuerto, "FantasmaMuerto_HaciaArriba", new animLimits2D(0, 10), 0, 2);
        LoadTextureInDictionary(spriteSheetMuerto, "FantasmaMuerto_HaciaDerecha", new animLimits2D(0, 10), 0, 2);
        spriteSheetMuerto.Texture.Dispose();
    }

    /// <summary>
    /// Item animations, 16 frames each (0 to 15). The intro loads them during the second logo,
    /// before the item pool is built in LoadList.
    /// </summary>
    private void CargandoItems()
    {
        SpriteSheet spriteSheetItems = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/items");
        LoadTextureInDictionary(spriteSheetItems, "Destello", new animLimits2D(0, 15), 0, 3);
        LoadTextureInDictionary(spriteSheetItems, "CajaSorpresa", new animLimits2D(0, 15), 0, 3);
        LoadTextureInDictionary(spriteSheetItems, "Llama", new animLimits2D(0, 15), 0, 3);
        LoadTextureInDictionary(spriteSheetItems, "ManzanaParcial", new animLimits2D(0, 15), 0, 3);
        LoadTextureInDictionary(spriteSheetItems, "ManzanaVida", new animLimits2D(0, 15), 0, 3);
        LoadTextureInDictionary(spriteSheetItems, "MataFantasmas", new animLimits2D(0, 15), 0, 3);
        LoadTextureInDictionary(spriteSheetItems, "PoderDestruccion", new animLimits2D(0, 15), 0, 3);
        LoadTextureInDictionary(spriteSheetItems, "Reloj", new animLimits2D(0, 15), 0, 3);
        LoadTextureInDictionary(spriteSheetItems, "VidaExtra", new animLimits2D(0, 15), 0, 3);
        LoadTextureInDictionary(spriteSheetItems, "Fuerza", new animLimits2D(0, 15), 0, 3);
        spriteSheetItems.Texture.Dispose();
    }

    /// <summary>
    /// Particle, blast-mark and onomatopoeia textures. Animated entries use frame ranges; the rest
    /// are single images.
    /// </summary>
    private void CargandoParticulas()
    {
        SpriteSheet spriteSheetParticulas1 = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/particulasParte1");
        LoadTextureInDictionary(spriteSheetParticulas1, "explosionNuclear", new animLimits2D(0, 25), 0, 0);
        LoadTextureInDictionary(spriteSheetParticulas1, "rayo_azul", new animLimits2D(0, 9), 0, 0);
        LoadTextureInDictionary(spriteSheetParticulas1, "rayo_rojo", new animLimits2D(0, 9), 0, 0);
        LoadTextureInDictionary(spriteSheetParticulas1, "rayo_verde", new animLimits2D(0, 9), 0, 0);
        LoadTextureInDictionary(spriteSheetParticulas1, "LlamaPoder", new animLimits2D(0, 15), 0, 0);
        LoadTextureInDictionary(spriteSheetParticulas1, "smoke", new animLimits2D(-1, -1), 0, 0);
        for (int i = 0; i < 6; i++)
        {
            // Adds nube1 to nube6; the loop index is shifted by one so the names start at 1.
            LoadTextureInDictionary(spriteSheetParticulas1, "nube" + (i + 1).ToString(), new animLimits2D(-1, -1), 0, 0);
        }
        LoadTextureInDictionary(spriteSheetParticulas1, "nubeToxica", new animLimits2D(0, 6), 0, 0);
        spriteSheetParticulas1.Texture.Dispose();

        SpriteSheet spriteSheetParticulas2 = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/particulasParte2");
        LoadTextureInDictionary(spriteSheetParticulas2, "explosionEnergetica", new animLimits2D(0, 25), 0, 0);
        LoadTextureInDictionary(spriteSheetParticulas2, "CampoFuerza", new animLimits2D(0, 15), 0, 0);
        LoadTextureInDictionary(spriteSheetParticulas2, "marcaExplosion_1", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetParticulas2, "marcaExplosion_2", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetParticulas2, "marcaExplosion_3", new animLimits2D(-1, -1), 0, 0);
        spriteSheetParticulas2.Texture.Dispose();

        SpriteSheet spriteSheetOnomatopeyas = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/onomatopeyas");
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_boing", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_crash", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_bam", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_bang", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_bang2", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_kapow", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_pow", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_pow2", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_sock", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_whakoom", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_whoosh", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_zwap", new animLimits2D(-1, -1), 0, 0);
        // Point and combo labels. CalcularNumeroFantasmasPorNivel and
        // ResucitarTodosLosFantasmasPorSurvivor request them by the part after "onomatopeya_".
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_1_punto", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_5_puntos", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_10_puntos", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_15_puntos", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_20_puntos", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_25_puntos", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_combo", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_superCombo", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_megaCombo", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_ultraCombo", new animLimits2D(-1, -1), 0, 0);
        LoadTextureInDictionary(spriteSheetOnomatopeyas, "onomatopeya_respawn", new animLimits2D(-1, -1), 0, 0);
        spriteSheetOnomatopeyas.Texture.Dispose();
    }

    private void CargandoExplicaciones()
    {
    }

    /// <summary>
    /// Scenery for every scene: NUM_ESCENARIOS scenes times 3 variants, in four size classes split
    /// across two sheets. For example scene index 1 and variant index 2 become
    /// "objetosGrandes_escenario_2_3".
    /// </summary>
    private void CargandoEscena()
    {
        SpriteSheet spriteSheetEscena1 = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/escenarioParte1");
        for (int i = 0; i < cTerrain2D.NUM_ESCENARIOS; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                LoadTextureInDictionary(spriteSheetEscena1, "objetosGrandes_escenario_" + (i + 1).ToString() + "_" + (j + 1).ToString(), new animLimits2D(-1, -1), 0, 0);
            }
        }
        for (int i = 0; i < cTerrain2D.NUM_ESCENARIOS; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                LoadTextureInDictionary(spriteSheetEscena1, "objetosMuyGrandes_escenario_" + (i + 1).ToString() + "_" + (j + 1).ToString(), new animLimits2D(-1, -1), 0, 0);
            }
        }
        spriteSheetEscena1.Texture.Dispose();

        SpriteSheet spriteSheetEscena2 = dBase.ContentManager.Load<SpriteSheet>("SpriteSheet/escenarioParte2");
        for (int i = 0; i < cTerrain2D.NUM_ESCENARIOS; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                LoadTextureInDictionary(spriteSheetEscena2, "objetosPequenos_escenario_" + (i + 1).ToString() + "_" + (j + 1).ToString(), new animLimits2D(-1, -1), 0, 0);
            }
        }
        for (int i = 0; i < cTerrain2D.NUM_ESCENARIOS; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                LoadTextureInDictionary(spriteSheetEscena2, "objetosMedianos_escenario_" + (i + 1).ToString() + "_" + (j + 1).ToString(), new animLimits2D(-1, -1), 0, 0);
            }
        }
        // Animated level machines and the portal. They come from the second scenery sheet after
        // the size-class loops.
        LoadTextureInDictionary(spriteSheetEscena2, "portal", new animLimits2D(0, 40), 0, 0);
        LoadTextureInDictionary(spriteSheetEscena2, "rayMachineBase", new animLimits2D(0, 4), 0, 0);
        LoadTextureInDictionary(spriteSheetEscena2, "rayMachineSuperior", new animLimits2D(0, 20), 0, 0);
        LoadTextureInDictionary(spriteSheetEscena2, "ghostMachineBase", new animLimits2D(0, 25), 0, 0);
        LoadTextureInDictionary(spriteSheetEscena2, "ghostMachineContenedor", new animLimits2D(0, 25), 0, 0);
        spriteSheetEscena2.Texture.Dispose();
    }

    /// <summary>
    /// Copies textures from a sprite sheet into the engine dictionary under their animation names.
    /// A limits pair of -1 means one still image stored under animationName itself. Otherwise every
    /// frame from limits.X to limits.Y inclusive is stored under animationName plus the suffix
    /// GetAnimationSufix returns for that index.
    /// </summary>
    private void LoadTextureInDictionary(SpriteSheet ss, string animationName, animLimits2D limits, int frameJump, int dictIndex)
    {
        // A -1 in either bound marks a single image, so one entry is added and the method returns.
        if (limits.X == -1 || limits.Y == -1)
        {
            dBase.TextureDictionary.Add(animationName, dBase.Utils.LoadTextureByNameAndSpriteSheetInDictionary(animationName, ss));
            return;
        }

        int contadorSalto = 0;
        // The upper bound is inclusive. Limits (0, 15) therefore add 16 entries.
        for (int i = limits.X; i < limits.Y + 1; i++)
        {
            if (contadorSalto == 0)
            {
                // The frame name is built the same way it is looked up, so the spelling of
                // animationName must match the sprite sheet's entry names.
                string nombreFrame = animationName + "_" + dBase.Utils.GetAnimationSufix(i);
                dBase.TextureDictionary.Add(nombreFrame, dBase.Utils.LoadTextureByNameAndSpriteSheetInDictionary(nombreFrame, ss));
            }
            contadorSalto++;
            if (contadorSalto > frameJump)
            {
                contadorSalto = 0;
            }
            contadorSalto = 0;
        }
    }

    #endregion

    #region Menu principal

    /// <summary>
    /// Builds the main-menu plane and the overlay cards, then puts the menu on iniciar. It needs
    /// the HUD textures that the intro loads beforehand.
    /// </summary>
    private void LoadMenuPrincipal()
    {
        dBase.LoadingText = "MainMenu";
        Console.WriteLine("-> Loading mainMenu");
        temporizadorEntreSeleccionesMenu = new cTimer(dBase);
        // The menu plane sits at (3400, -384), the same point LoadCamera first aims at, so the
        // camera opens on the menu.
        fondoMenuPrincipal = new cFondo2D(
            dBase, 
            dMainNode, 
            "Otras/planoNormal", 
            "menuPrincipal_iniciar", 
            new Vector2(3400, -384), 
            new Vector2(500, 500),
            9600,
            true);

        fondoPause = new cBasic2DObject(dBase, "fondoPause", new Vector2(512, -384), new Vector2(512, 512), 85002, true);
        fondoPause.Fading = 0;

        fondoNoHayControlador = new cBasic2DObject(dBase, "fondoNoHayControlador", new Vector2(512, -384), new Vector2(512, 512), 999999, true);
        fondoNoHayControlador.Fading = 0;

        fondoGameOver = new cBasic2DObject(dBase, "fondoGameOver", new Vector2(512, -384), new Vector2(512, 512), 85001, true);
        fondoGameOver.Fading = 0;

        fondoFinalHistoria = new cBasic2DObject(dBase, "fondoFinalHistoria", new Vector2(512, -384), new Vector2(1024, 768), 999990, true);
        fondoFinalHistoria.Fading = 0;

        fondoGoodJob = new cBasic2DObject(dBase, "fondoGoodJob", new Vector2(512, -220), new Vector2(512, 512), 85000, true);
        fondoGoodJob.Fading = 0;

        // Starting at iniciar makes GetBloquearPorMenuPrincipal true, so Update goes to mainMenu
        // as soon as gameplay begins.
        accionMenuPrincipal = cAccionMenuPrincipal.iniciar;

        sonido_cambioSeleccion = new cSound(dBase, "sonido_cambioSeleccion");

        Console.WriteLine("-> OK");
    }

    /// <summary>
    /// True only in haciaIniciar, iniciar, versus and salir, the four states that are neither play
    /// nor an end card. Update uses it to leave or stay in mainMenu, and UpdateCamera uses it to
    /// frame the menu.
    /// </summary>
    private bool GetBloquearPorMenuPrincipal()
    {
        if (accionMenuPrincipal != cAccionMenuPrincipal.jugar && accionMenuPrincipal != cAccionMenuPrincipal.pausado &&
            accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria &&
            accionMenuPrincipal != cAccionMenuPrincipal.haciaJugar)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Update skips all gameplay subsystems while this is true, so time, ghosts and meteors freeze
    /// under the pause card.
    /// </summary>
    private bool GetPausado()
    {
        if (accionMenuPrincipal == cAccionMenuPrincipal.pausado)
        {
            return true;
        }
        return false;
    }

    private void ActivarReglasEnBaseAGameMode()
    {
        switch (this.gameMode)
        {
            case cGameMode.normal:
                break;

            case cGameMode.versus2:
                break;

            case cGameMode.versus3:
                break;

            case cGameMode.versus4:
                break;
        }
    }

    /// <summary>
    /// Gives the player three lives and arms the level-transition card. The next Update in gameplay
    /// then goes through levelTransition, which resets every subsystem for nivelJuego.
    /// </summary>
    private void ResetearAntesDeJugar()
    {       
        player.NumeroVidasPlayers = 3;
        ActivarTransicionEntreNiveles();
    }

    /// <summary>
    /// Runs the menu/pause layer once per update in both gameplay and menu phases. It fades the
    /// right cards, reads input for the current accionMenuPrincipal and moves between states. The
    /// no-controller card is kept in step with the input every time.
    /// </summary>
    private void UpdateMenuPrincipal()
    {
        // The no-controller card fades in whenever no controller is connected, on top of whatever
        // else is showing.
        if (dBase.Input.ThereIsControl())
        {
            fondoNoHayControlador.DecrementarFading(1);
        }
        else
        {
            fondoNoHayControlador.IncrementarFading(1);
        }

        switch (accionMenuPrincipal)
        {
       
            // During play, Backspace or Start on any pad opens the pause layer. Update then stops
            // updating the game while pausado holds.
            case cAccionMenuPrincipal.jugar:
                if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                    dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) ||
                    dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) ||
                    dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) ||
                    dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true))
                {
                    accionMenuPrincipal = cAccionMenuPrincipal.pausado;
                }
                break;

            // Fades every card out. Play resumes only once the pause card is fully gone, so the
            // game does not run under a half-visible card.
            case cAccionMenuPrincipal.haciaJugar:
                fondoPause.DecrementarFading(1);
                fondoGameOver.DecrementarFading(1);
                fondoFinalHistoria.DecrementarFading(1);
                fondoGoodJob.DecrementarFading(1);
                if (fondoPause.Fading <= 0)
                {
                    ActivarReglasEnBaseAGameMode();
                    accionMenuPrincipal = cAccionMenuPrincipal.jugar;
                }
                break;

            // The pause card must be fully shown before its buttons respond. This stops the same
            // Start press from pausing and resuming in one go.
            case cAccionMenuPrincipal.pausado:
                fondoPause.IncrementarFading(1);
                if (fondoPause.Fading >= 1)
                {
                    // B or Enter quits to the menu through haciaIniciar.
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_ENTER, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_B, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_B, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_B, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_B, true))
                    {
                        accionMenuPrincipal = cAccionMenuPrincipal.haciaIniciar;
                    }

                    // A, Start or Backspace resumes through haciaJugar.
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                    {
                        accionMenuPrincipal = cAccionMenuPrincipal.haciaJugar;
                    }
                }
                break;

            // Holds the game-over card. Once it is fully shown, A, Start or Backspace returns to
            // the menu through haciaIniciar.
            case cAccionMenuPrincipal.gameOver:
                fondoPause.DecrementarFading(1);
                fondoGameOver.IncrementarFading(1);
                fondoFinalHistoria.DecrementarFading(1);
                fondoGoodJob.DecrementarFading(1);
                if (fondoGameOver.Fading >= 1)
                {
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                    { Console.WriteLine("haciaIniciar desde gameOver  " + dBase.FSpeed.ToString());
                        accionMenuPrincipal = cAccionMenuPrincipal.haciaIniciar;
                    }
                }
                break;

            // Shown after the last level. Once the card is fully visible it returns to the menu
            // the same way as game over.
            case cAccionMenuPrincipal.finalHistoria:
                fondoPause.DecrementarFading(1);
                fondoGameOver.DecrementarFading(1);
                fondoFinalHistoria.IncrementarFading(1);
                fondoGoodJob.DecrementarFading(1);
                if (fondoFinalHistoria.Fading >= 1)
                {
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                    {
                        Console.WriteLine("haciaIniciar desde finalHistoria  " + dBase.FSpeed.ToString());
                        accionMenuPrincipal = cAccionMenuPrincipal.haciaIniciar;
                    }
                }
                break;

            // Fades all cards out and then settles on iniciar. The pause card's fade is used as
            // the "all faded" signal.
            case cAccionMenuPrincipal.haciaIniciar:
                fondoPause.DecrementarFading(1);
                fondoGameOver.DecrementarFading(1);
                fondoGoodJob.DecrementarFading(1);
                fondoFinalHistoria.DecrementarFading(1);
                if (fondoPause.Fading <= 0)
                {
                    accionMenuPrincipal = cAccionMenuPrincipal.iniciar;
                }
                break;
            
            // While the start entry is highlighted, the meteors, score and level are reset on
            // every call, so a new game always starts at level 0 with no points.
            case cAccionMenuPrincipal.iniciar:
                ResetMeteoritos(false);
                ResetearPuntosObtenidosEnJuegoDeTodosLosPlayer();
                nivelJuego = 0;
                fondoPause.DecrementarFading(1);
                fondoGameOver.DecrementarFading(1);
                fondoGoodJob.DecrementarFading(1);
                fondoFinalHistoria.DecrementarFading(1);
                fondoMenuPrincipal.TextureName = "menuPrincipal_iniciar";
                // Input is read only when the selection timer is at zero. The breaks leave the
                // switch at once so one press moves the highlight by one entry.
                if (temporizadorEntreSeleccionesMenu.GetZero())
                {
                    // Down (D, d-pad or a left stick pushed down) moves the highlight to versus,
                    // playing the change sound.
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_D, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_DPAD_DOWN, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_DPAD_DOWN, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_DPAD_DOWN, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_DPAD_DOWN, true) ||
                        dBase.Input.GamepadState1.ThumbSticks.Left.Y < 0 ||
                        dBase.Input.GamepadState2.ThumbSticks.Left.Y < 0 ||
                        dBase.Input.GamepadState3.ThumbSticks.Left.Y < 0 ||
                        dBase.Input.GamepadState4.ThumbSticks.Left.Y < 0)
                    {
                        this.sonido_cambioSeleccion.Play();
                        accionMenuPrincipal = cAccionMenuPrincipal.versus;
                        break;
                    }
                    // Up moves the highlight to salir, so the three entries wrap around.
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_DPAD_UP, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_DPAD_UP, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_DPAD_UP, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_DPAD_UP, true) ||
                        dBase.Input.GamepadState1.ThumbSticks.Left.Y > 0 ||
                        dBase.Input.GamepadState2.ThumbSticks.Left.Y > 0 ||
                        dBase.Input.GamepadState3.ThumbSticks.Left.Y > 0 ||
                        dBase.Input.GamepadState4.ThumbSticks.Left.Y > 0)
                    {
                        this.sonido_cambioSeleccion.Play();
                        accionMenuPrincipal = cAccionMenuPrincipal.salir;
                        break;
                    }
                    // Confirming starts a normal game: lives and transition are set, then
                    // haciaJugar fades the cards so Update can leave mainMenu.
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_ENTER, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                    {
                        gameMode = cGameMode.normal;
                        ResetearAntesDeJugar();
                        accionMenuPrincipal = cAccionMenuPrincipal.haciaJugar;                        
                    }
                }
                break;

            // The versus entry resets the same game state as iniciar and only handles moving the
            // highlight: down to salir, up to iniciar.
            case cAccionMenuPrincipal.versus:
                ResetMeteoritos(false);
                ResetearPuntosObtenidosEnJuegoDeTodosLosPlayer();
                nivelJuego = 0;
                fondoMenuPrincipal.TextureName = "menuPrincipal_versus";
                if (temporizadorEntreSeleccionesMenu.GetZero())
                {
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_D, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_DPAD_DOWN, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_DPAD_DOWN, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_DPAD_DOWN, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_DPAD_DOWN, true) ||
                        dBase.Input.GamepadState1.ThumbSticks.Left.Y < 0 ||
                        dBase.Input.GamepadState2.ThumbSticks.Left.Y < 0 ||
                        dBase.Input.GamepadState3.ThumbSticks.Left.Y < 0 ||
                        dBase.Input.GamepadState4.ThumbSticks.Left.Y < 0)
                    {
                        this.sonido_cambioSeleccion.Play();
                        accionMenuPrincipal = cAccionMenuPrincipal.salir;
                        break;
                    }
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_DPAD_UP, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_DPAD_UP, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_DPAD_UP, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_DPAD_UP, true) ||
                        dBase.Input.GamepadState1.ThumbSticks.Left.Y > 0 ||
                        dBase.Input.GamepadState2.ThumbSticks.Left.Y > 0 ||
                        dBase.Input.GamepadState3.ThumbSticks.Left.Y > 0 ||
                        dBase.Input.GamepadState4.ThumbSticks.Left.Y > 0)
                    {
                        this.sonido_cambioSeleccion.Play();
                        accionMenuPrincipal = cAccionMenuPrincipal.iniciar;
                    }
                }
                break;

            // The exit entry: down wraps to iniciar, up goes to versus, and confirming closes the
            // game through Game.Exit.
            case cAccionMenuPrincipal.salir:
                ResetMeteoritos(false);
                ResetearPuntosObtenidosEnJuegoDeTodosLosPlayer();
                nivelJuego = 0;
                fondoMenuPrincipal.TextureName = "menuPrincipal_salir";
                if (temporizadorEntreSeleccionesMenu.GetZero())
                {
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_D, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_DPAD_DOWN, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_DPAD_DOWN, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_DPAD_DOWN, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_DPAD_DOWN, true) ||
                        dBase.Input.GamepadState1.ThumbSticks.Left.Y < 0 ||
                        dBase.Input.GamepadState2.ThumbSticks.Left.Y < 0 ||
                        dBase.Input.GamepadState3.ThumbSticks.Left.Y < 0 ||
                        dBase.Input.GamepadState4.ThumbSticks.Left.Y < 0)
                    {
                        this.sonido_cambioSeleccion.Play();
                        accionMenuPrincipal = cAccionMenuPrincipal.iniciar;
                        break;
                    }
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_DPAD_UP, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_DPAD_UP, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_DPAD_UP, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_DPAD_UP, true) ||
                        dBase.Input.GamepadState1.ThumbSticks.Left.Y > 0 ||
                        dBase.Input.GamepadState2.ThumbSticks.Left.Y > 0 ||
                        dBase.Input.GamepadState3.ThumbSticks.Left.Y > 0 ||
                        dBase.Input.GamepadState4.ThumbSticks.Left.Y > 0)
                    {
                        this.sonido_cambioSeleccion.Play();
                        accionMenuPrincipal = cAccionMenuPrincipal.versus;
                        break;
                    }
                    if (dBase.Input.GetPushed(cInput.cPushable.KEY_ENTER, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) ||
                        dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                    {
                        dBase.Game.Exit();
                    }
                }
                break;
        }

        // Re-arms the 0.25 selection delay whenever it has run out, so the gate reopens once per
        // interval.
        if (temporizadorEntreSeleccionesMenu.GetZero())
        {
            temporizadorEntreSeleccionesMenu.ActualTime = 0.25f; //tiempo en retardo entre selecciones del menu
        }
        temporizadorEntreSeleccionesMenu.Update();
    }

    #endregion

    #region Fantasmas

    /// <summary>
    /// Builds the fixed pool of MAX_FANTASMAS_DEFINIDOS ghosts and types them for the current
    /// level. It must run after LoadPlayers and the wave, onomatopoeia and toxic-cloud managers,
    /// because every ghost is handed those objects when it is built.
    /// </summary>
    public void LoadFantasmas()
    {
        dBase.LoadingText = "Ghosts";
        Console.WriteLine("-> Loading ghosts");
        for (int i = 0; i < MAX_FANTASMAS_DEFINIDOS; i++)
        {
            fantasmaList.Add(new cFantasma2D(dBase, dMainNode, player, manejadorOndasEnergia, manejadorOnomatopeyas, manejadorNubesToxicas, new Vector2(180, 180), true));
            fantasmaList[i].CameraDependantForDrawing = true;
            targetActualFantasma = null;
        }

        temporizadorCombos = new cTimer(dBase);
        // Disables the whole pool and then types it from the current level definition. This also
        // sets the combo baseline to 0.
        ResetFantasmas(false, true);
        Console.WriteLine("-> OK");
    }

    /// <summary>
    /// Retypes the pool for listaDefinicionesNivel[nivelJuego]. With inhabilitarlosTodos, every
    /// ghost is first hidden, moved to POSICIONATOMARPORCULO2D and disabled. With resurrecion, each
    /// ghost is Reset(true). The slots are then filled in a fixed kind order: blue, fat, kamikaze,
    /// red, toxic, green.
    /// </summary>
    public void ResetFantasmas(bool resurrecion, bool inhabilitarlosTodos)
    {
        if (inhabilitarlosTodos)
        {
            // Disabling first means slots past the level's total stay inactive.
            // CalcularNumeroFantasmasPorNivel leaves them out of the alive count.
            for (int i = 0; i < fantasmaList.Count; i++)
            {
                fantasmaList[i].Fading = 0;
                fantasmaList[i].Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
                fantasmaList[i].SetTipoFantasma(cFantasma2D.cTipoFantasma.inhabilitado);
            }
        }

        // The resurrection path skips the disabling pass. Slots past the level's total keep
        // whatever type they had; only the typed slots are overwritten.
        if (resurrecion)
        {
            for (int i = 0; i < fantasmaList.Count; i++)
            {
                fantasmaList[i].Reset(resurrecion);
            }
        }

        contFantasmasActual = 0;

        // Slots are handed out in one pass. For example 2 blue, 1 fat and 2 kamikaze fill slots 0
        // to 1, 2, and 3 to 4. A total above the pool size would index past fantasmaList, and the
        // indexer would throw.
        for (int i = 0; i < listaDefinicionesNivel[nivelJuego].defFantasmas.numFantasmasAzules; i++)
        {
            fantasmaList[contFantasmasActual].SetTipoFantasma(cFantasma2D.cTipoFantasma.azul);
            contFantasmasActual++;
        }

        for (int i = 0; i < listaDefinicionesNivel[nivelJuego].defFantasmas.numFantasmasGordos; i++)
        {
            fantasmaList[contFantasmasActual].SetTipoFantasma(cFantasma2D.cTipoFantasma.gordo);
            contFantasmasActual++;
        }

        for (int i = 0; i < listaDefinicionesNivel[nivelJuego].defFantasmas.numFantasmaskamikazes; i++)
        {
            fantasmaList[contFantasmasActual].SetTipoFantasma(cFantasma2D.cTipoFantasma.kamikaze);
            contFantasmasActual++;
        }

        for (int i = 0; i < listaDefinicionesNivel[nivelJuego].defFantasmas.numFantasmasRojos; i++)
        {
            fantasmaList[contFantasmasActual].SetTipoFantasma(cFantasma2D.cTipoFantasma.rojo);
            contFantasmasActual++;
        }

        for (int i = 0; i < listaDefinicionesNivel[nivelJuego].defFantasmas.numFantasmasToxicos; i++)
        {
            fantasmaList[contFantasmasActual].SetTipoFantasma(cFantasma2D.cTipoFantasma.toxico);
            contFantasmasActual++;
        }

        for (int i = 0; i < listaDefinicionesNivel[nivelJuego].defFantasmas.numFantasmasVerdes; i++)
        {
            fantasmaList[contFantasmasActual].SetTipoFantasma(cFantasma2D.cTipoFantasma.verde);
            contFantasmasActual++;
        }

        // Zeroing the baseline makes the next combo sample compare against 0, which gives a
        // negative difference and so no combo for the refill itself.
        diferenciaFantasmas = 0;
        numeroFantasmasVivosAntesDeUltimaLectura = 0;
    }

    /// <summary>
    /// Used by the timed resurrection in the non-normal level types. It shows a respawn label over
    /// the player only if the player still counts for scoring, then retypes the typed slots without
    /// disabling the rest.
    /// </summary>
    private void ResucitarTodosLosFantasmasPorSurvivor()
    {
        Console.WriteLine("ResucitarTodosLosFantasmasPorSurvivor");
        if (!player.MuertoParaPuntuar())
        {
            manejadorOnomatopeyas.NuevaOnomatopeya(player.Position2D, "respawn", cManejadorOnomatopeyas.cSonido.s_onomatopeyaGenerico, 100, 2);
        }
        this.ResetFantasmas(true, false);
    }

    /// <summary>
    /// Recounts live ghosts and awards combos. Every 0.5 it compares the alive count with the
    /// previous sample while the player still counts for scoring. For example, going from 20 alive
    /// to 8 gives a difference of 12, which earns a superCombo and 250 points.
    /// </summary>
    private void CalcularNumeroFantasmasPorNivel()
    {
        numeroFantasmasVivos = 0;
        for (int i = 0; i < fantasmaList.Count; i++)
        {
            // Dead and disabled ghosts are both left out, so unused pool slots never block a level
            // win.
            if (!fantasmaList[i].EsTipoFantasma(cFantasma2D.cTipoFantasma.muerto) && !fantasmaList[i].EsTipoFantasma(cFantasma2D.cTipoFantasma.inhabilitado))
            {
                numeroFantasmasVivos++;
            }
        }

        // Samples are taken only when the window has closed and the player counts for scoring.
        // Kills made while the player does not count are added into the next comparison.
        if (temporizadorCombos.GetZero() && !player.MuertoParaPuntuar())
        {
            temporizadorCombos.ActualTime = 0.5f; //tiempo entre capturas
            diferenciaFantasmas = numeroFantasmasVivosAntesDeUltimaLectura - numeroFantasmasVivos;
            numeroFantasmasVivosAntesDeUltimaLectura = numeroFantasmasVivos;

            // The thresholds are checked from the highest down, so only one award is given per
            // sample: 20 or more gives 1000, 15 or more 500, 10 or more 250, and 5 or more 100.
            if (diferenciaFantasmas >= 20)
            {
                player.PuntosObtenidosEnJuego += 1000;
                manejadorOnomatopeyas.NuevaOnomatopeya(player.Position2D, "ultraCombo", cManejadorOnomatopeyas.cSonido.s_ultraCombo, 100, 2);
            }
            else if (diferenciaFantasmas >= 15)
            {
                player.PuntosObtenidosEnJuego += 500;
                manejadorOnomatopeyas.NuevaOnomatopeya(player.Position2D, "megaCombo", cManejadorOnomatopeyas.cSonido.s_megaCombo, 100, 2);
            }
            else if (diferenciaFantasmas >= 10)
            {
                player.PuntosObtenidosEnJuego += 250;
                manejadorOnomatopeyas.NuevaOnomatopeya(player.Position2D, "superCombo", cManejadorOnomatopeyas.cSonido.s_superCombo, 100, 2);
            }
            else if (diferenciaFantasmas >= 5)
            {
                player.PuntosObtenidosEnJuego += 100;
                manejadorOnomatopeyas.NuevaOnomatopeya(player.Position2D, "combo", cManejadorOnomatopeyas.cSonido.s_combo, 100, 2);
            }
        }
        // The timer is advanced after the check, so a window opened in this call starts counting
        // on the next one.
        temporizadorCombos.Update();
    }

    /// <summary>
    /// Updates the ghost pool in three steps: player blast, per-ghost IA with ghost blasts, then
    /// recounting and combos. The recount runs after every ghost has moved, so numeroFantasmasVivos
    /// reflects this frame.
    /// </summary>
    public void UpdateThreadedFantasmas()
    {
        for (int i = 0; i < fantasmaList.Count; i++)
        {
            // If the player exploded this frame, every ghost not already dead within
            // RADIO_EXPLOSION_FANTASMA of the player is killed by the blast. The green stomp and
            // fat/toxic hit checks also run for every ghost.
            if (this.player.Explosionado && !fantasmaList[i].EsTipoFantasma(cFantasma2D.cTipoFantasma.muerto) && Math.Abs(Vector2.Distance(this.player.Position2D, fantasmaList[i].Position2D)) < RADIO_EXPLOSION_FANTASMA)
            {
                fantasmaList[i].MatarConExplosion(this.player.Position2D);
            }
            fantasmaList[i].ComprobarPisoteadoVerde(player);
            fantasmaList[i].ComprobarGolpeoGordoOToxico(player);
        }
        // The explosion flag is cleared once every ghost has been tested, so one blast is applied
        // in exactly one frame.
        this.player.Explosionado = false;

        for (int i = 0; i < fantasmaList.Count; i++)
        {
            // Ghosts get no target while the player is dead or standing in the portal, so they
            // cannot chase the player there.
            if (player.Muerto() || player.InPortal(terreno))
            {
                targetActualFantasma = null;
            }
            else
            {
                targetActualFantasma = this.player;
            }
            fantasmaList[i].UpdateIA(targetActualFantasma, terreno, temporizadorPartidaRestante);
            // A ghost that exploded during its IA update kills every other ghost not already dead
            // within RADIO_EXPLOSION_FANTASMA of it.
            if (fantasmaList[i].Explosionado)
            {
                for (int j = 0; j < fantasmaList.Count; j++)
                {
                    if (i != j && !fantasmaList[j].EsTipoFantasma(cFantasma2D.cTipoFantasma.muerto) && Math.Abs(Vector2.Distance(fantasmaList[i].Position2D, fantasmaList[j].Position2D)) < RADIO_EXPLOSION_FANTASMA)
                    {
                        fantasmaList[j].MatarConExplosion(fantasmaList[i].Position2D);
                    }
                }
            }
        }
        // The recount and combo check run once per call, after all movement.
        CalcularNumeroFantasmasPorNivel();
    }

    /// <summary>
    /// Wrapper called from Update. The threaded-sounding name only marks the work that
    /// UpdateFantasmas delegates to.
    /// </summary>
    public void UpdateFantasmas()
    {
        UpdateThreadedFantasmas();
    }

    #endregion

    #region Camara

    /// <summary>
    /// Creates the player camera and its three splines, and places the camera over the menu plane.
    /// It must run after LoadPlayers, and the splines must exist before NewCameraOffset and
    /// NewCameraTarget are called.
    /// </summary>
    private void LoadCamera()
    {
        dBase.LoadingText = "Camera";
        Console.WriteLine("-> Loading Camera...");

        // The first position is the look-at point (2000, -384, 0) raised by (0, -90, 200). The
        // first UpdateCamera replaces it.
        cameraPlayer = new cCamera(
            dBase,
            new Vector3(2000, -384, 0) + new Vector3(0, -90, 200),
            new Vector3(2000, -384, 0),
            true,
            "cameraPlayer1");

        splineCameraPosition = new cSpline(dBase);
        splineCameraOffset = new cSpline(dBase);

        temporizadorActualizacionCamara = new cTimer(dBase);

        // The init flag makes each spline start and end on the given point, so the camera starts
        // still at the menu plane instead of sweeping in from the origin.
        NewCameraOffset(new Vector3(0, -90, 400), true);
        NewCameraTarget(new Vector2(3400, -384), true);
        // The large step is meant to move both splines to their end at once. NewCameraOffset and
        // NewCameraTarget only accept a new point after EndState.
        splineCameraPosition.UpdateUntilEnd(999999);
        splineCameraOffset.UpdateUntilEnd(999999);
        

        splineCameraConvulsion = new cSpline(dBase);
        // The shake path goes from rest, out to one side and down in Z, through centre, out to the
        // other side and back to rest.
        splineCameraConvulsion.AddPoint(new Vector3(0, 0, 0), false);
        splineCameraConvulsion.AddPoint(new Vector3(100, 100, -200), false);
        splineCameraConvulsion.AddPoint(new Vector3(0, 0, -200), true);
        splineCameraConvulsion.AddPoint(new Vector3(-100, 100, -200), false);
        splineCameraConvulsion.AddPoint(new Vector3(0, 0, 0), true);
        // Advanced to its end at load, so no shake plays until NewCameraConvulsion restarts it.
        splineCameraConvulsion.UpdateUntilEnd(999999);

        // The camera sits at target plus offset plus shake in X and Y, and at offset plus shake in
        // Z. It looks at target plus shake on the Z = 0 plane. UpdateCamera uses the same formula
        // plus the player zoom.
        cameraPlayer.Position = new Vector3(
            actualCameraPosition.X + actualCameraOffset.X + actualCameraConvulsion.X,
            actualCameraPosition.Y + actualCameraOffset.Y + actualCameraConvulsion.Y,
            actualCameraOffset.Z + actualCameraConvulsion.Z);
        cameraPlayer.LookAt = new Vector3(
            actualCameraPosition.X + actualCameraConvulsion.X, 
            actualCameraPosition.Y + actualCameraConvulsion.Y, 
            0);
        
        velocidadSeguimientoCamera = 1;

        Console.WriteLine("-> OK");
    }

    /// <summary>
    /// Replaces the offset spline with a two-point path from its current point to the new offset,
    /// but only when the previous path has finished and the camera timer is at zero, or when init
    /// is set. Calls made while a move is still running are ignored.
    /// </summary>
    private void NewCameraOffset(Vector3 offset, bool init)
    {
        if (splineCameraOffset.EndState && temporizadorActualizacionCamara.GetZero() || init)
        {
            // The current point is read before Clear, so the new path starts where the camera is
            // and does not jump.
            Vector3 savedPoint1 = splineCameraOffset.GetActualPoint();
            splineCameraOffset.Clear();
            splineCameraOffset.Restart();
            if (init)
            {
                splineCameraOffset.AddPoint(offset, false);
            }
            else
            {
                splineCameraOffset.AddPoint(savedPoint1, false);
            }
            splineCameraOffset.AddPoint(offset, true);
        }
    }

    /// <summary>
    /// Same rule as NewCameraOffset for the look-at target, using 2D points. A target asked for
    /// while the previous move is still running is dropped until that move ends.
    /// </summary>
    public void NewCameraTarget(Vector2 target, bool init)
    {
        if (splineCameraPosition.EndState && temporizadorActualizacionCamara.GetZero() || init)
        {
            Vector2 savedPoint2 = splineCameraPosition.GetActualPoint2D();
            splineCameraPosition.Clear();
            splineCameraPosition.Restart();
            if (init)
            {
                splineCameraPosition.AddPoint2D(target, false);
            }
            else
            {
                splineCameraPosition.AddPoint2D(savedPoint2, false);
            }
            splineCameraPosition.AddPoint2D(target, true);
        }
    }

    /// <summary>
    /// Comprueba cada vez el numero de player activos para reestablecer los viewports
    /// </summary>
    private void SetCameraViewportsyPlayerNumber(int numViewports)
    {
        // Gives the single camera a full-window viewport and sets the aspect ratio from the real
        // resolution. For example 1280 by 720 gives 1.777.
        Vector2 resolucion = dBase.Basics.RealResolution;
        cameraPlayer.ViewportSize = new Vector2(resolucion.X, resolucion.Y);
        cameraPlayer.ViewportPosition = new Vector2(0, 0);
        cameraPlayer.ViewportActive = true;
        cameraPlayer.AspectRatio = resolucion.X / resolucion.Y;
    }

    /// <summary>
    /// Restarts the shake only after it has finished, so a new request never cuts a running shake
    /// short.
    /// </summary>
    private void NewCameraConvulsion()
    {
        if (splineCameraConvulsion.EndState)
        {
            splineCameraConvulsion.Restart();
        }
    }

    /// <summary>
    /// Same as NewCameraConvulsion, and also flashes the HUD through ForzarLuz. UpdateOndasEnergia
    /// calls it when an energy wave has just started.
    /// </summary>
    private void NewCameraConvulsionParaTodos()
    {
        if (splineCameraConvulsion.EndState)
        {
            splineCameraConvulsion.Restart();
        }
        playerHud.ForzarLuz();
    }

    /// <summary>
    /// Moves the camera once per update. In the menu it eases zoom and tilt back to rest and frames
    /// the menu plane. In play it reads the zoom and tilt controls and follows the player. Then it
    /// advances the splines and composes the final position.
    /// </summary>
    private void UpdateCamera()
    {
        if (this.GetBloquearPorMenuPrincipal())
        {
            // Each block moves the value toward its rest point by FSpeed and stops exactly on it.
            // For example, a zoom of 520 with FSpeed 16 goes to 504 and then 500, never
            // overshooting.
            if (this.zoomForzadoPorJugador < 500)
            {
                this.zoomForzadoPorJugador += dBase.FSpeed;
                if (this.zoomForzadoPorJugador >= 500)
                {
                    this.zoomForzadoPorJugador = 500;
                }
            }
            if (this.zoomForzadoPorJugador > 500)
            {
                this.zoomForzadoPorJugador -= dBase.FSpeed;
                if (this.zoomForzadoPorJugador <= 500)
                {
                    this.zoomForzadoPorJugador = 500;
                }
            }

            if (this.inclinacionForzadaPorJugador < 0)
            {
                this.inclinacionForzadaPorJugador += dBase.FSpeed;
                if (this.inclinacionForzadaPorJugador >= 0)
                {
                    this.inclinacionForzadaPorJugador = 0;
                }
            }
            if (this.inclinacionForzadaPorJugador > 0)
            {
                this.inclinacionForzadaPorJugador -= dBase.FSpeed;
                if (this.inclinacionForzadaPorJugador <= 0)
                {
                    this.inclinacionForzadaPorJugador = 0;
                }
            }

            // In the menu the offset has a small height of 100, tilted by the easing tilt, and the
            // target sits slightly right of and below the menu plane's centre.
            NewCameraOffset(new Vector3(0, -90 + this.inclinacionForzadaPorJugador, 100), false);
            NewCameraTarget(this.fondoMenuPrincipal.Position2D + new Vector2(60, -25), false);

            // Resetting the follow speed to 1 makes the camera ease again after every return to
            // the menu.
            velocidadSeguimientoCamera = 1;
            SetCameraViewportsyPlayerNumber(1);
        }
        else
        {
            // Key 4 or any right stick pushed up raises the zoom, and key 5 or any stick pushed
            // down lowers it. Both use FSpeed per update.
            if (dBase.Input.GetPushed(cInput.cPushable.KEY_4, true) ||
                dBase.Input.GamepadState1.ThumbSticks.Right.Y > 0 ||
                dBase.Input.GamepadState2.ThumbSticks.Right.Y > 0 ||
                dBase.Input.GamepadState3.ThumbSticks.Right.Y > 0 ||
                dBase.Input.GamepadState4.ThumbSticks.Right.Y > 0)
            {
                zoomForzadoPorJugador += dBase.FSpeed;
            }
            if (dBase.Input.GetPushed(cInput.cPushable.KEY_5, true) ||
                dBase.Input.GamepadState1.ThumbSticks.Right.Y < 0 ||
                dBase.Input.GamepadState2.ThumbSticks.Right.Y < 0 ||
                dBase.Input.GamepadState3.ThumbSticks.Right.Y < 0 ||
                dBase.Input.GamepadState4.ThumbSticks.Right.Y < 0)
            {
                zoomForzadoPorJugador -= dBase.FSpeed;
            }

            // Keeps the zoom within [-500, 2000].
            if (zoomForzadoPorJugador >= 2000)
            {
                zoomForzadoPorJugador = 2000;
            }
            if (zoomForzadoPorJugador <= -500)
            {
                zoomForzadoPorJugador = -500;
            }

            // Keys 6 and 7 or the right stick's X change the tilt, which is then held within
            // [-400, 0]. It can only tip the view one way.
            if (dBase.Input.GetPushed(cInput.cPushable.KEY_6, true) ||
                dBase.Input.GamepadState1.ThumbSticks.Right.X > 0 ||
                dBase.Input.GamepadState2.ThumbSticks.Right.X > 0 ||
                dBase.Input.GamepadState3.ThumbSticks.Right.X > 0 ||
                dBase.Input.GamepadState4.ThumbSticks.Right.X > 0)
            {
                this.inclinacionForzadaPorJugador += dBase.FSpeed;
            }
            if (dBase.Input.GetPushed(cInput.cPushable.KEY_7, true) ||
                dBase.Input.GamepadState1.ThumbSticks.Right.X < 0 ||
                dBase.Input.GamepadState2.ThumbSticks.Right.X < 0 ||
                dBase.Input.GamepadState3.ThumbSticks.Right.X < 0 ||
                dBase.Input.GamepadState4.ThumbSticks.Right.X < 0)
            {
                this.inclinacionForzadaPorJugador -= dBase.FSpeed;
            }
            if (this.inclinacionForzadaPorJugador >= 0)
            {
                this.inclinacionForzadaPorJugador = 0;
            }
            if (this.inclinacionForzadaPorJugador <= -400)
            {
                this.inclinacionForzadaPorJugador = -400;
            }

            // Play view: a height of 1500 above the player plus the zoom. With zoom at rest the
            // camera Z is 2000 plus any shake.
            NewCameraOffset(new Vector3(0, 0 + this.inclinacionForzadaPorJugador, 1500), false);
            NewCameraTarget(this.player.Position2D, false);

            // The follow speed grows slowly toward 40. If FSpeed were 16, it would add 0.016 per
            // update and reach the cap after about 2,440 updates.
            velocidadSeguimientoCamera += dBase.FSpeed / 1000;
            if (velocidadSeguimientoCamera > 40)
            {
                velocidadSeguimientoCamera = 40;
            }
            SetCameraViewportsyPlayerNumber(1);
        }

        splineCameraPosition.UpdateUntilEnd(velocidadSeguimientoCamera);
        splineCameraOffset.UpdateUntilEnd(velocidadSeguimientoCamera);
        // The shake always runs at a fixed step of 13, whatever the follow speed is.
        splineCameraConvulsion.UpdateUntilEnd(13);

        actualCameraPosition = splineCameraPosition.GetActualPoint();
        actualCameraOffset = splineCameraOffset.GetActualPoint();
        actualCameraConvulsion = splineCameraConvulsion.GetActualPoint();

        // Same composition as at load, with the player zoom added to Z. For example a target of
        // (100, -200), an offset of (0, -50, 1500), no shake and zoom 500 give a camera at (100,
        // -250, 2000) looking at (100, -200, 0).
        cameraPlayer.Position = new Vector3(
            actualCameraPosition.X + actualCameraOffset.X + actualCameraConvulsion.X,
            actualCameraPosition.Y + actualCameraOffset.Y + actualCameraConvulsion.Y,
            actualCameraOffset.Z + actualCameraConvulsion.Z + this.zoomForzadoPorJugador);
        cameraPlayer.LookAt = new Vector3(
            actualCameraPosition.X + actualCameraConvulsion.X,
            actualCameraPosition.Y + actualCameraConvulsion.Y,
            0);

        // The camera timer is set back to 0 whenever it reads zero, which keeps the gate in
        // NewCameraOffset and NewCameraTarget open.
        if (temporizadorActualizacionCamara.GetZero())
        {
            temporizadorActualizacionCamara.ActualTime = 0;
        }
        temporizadorActualizacionCamara.Update();
    }

    #endregion

    #region Carga/Actualizacion   

    #region Cargar lista

    /// <summary>
    /// Loads everything the game needs, in one synchronous call. The order matters: the level list
    /// comes before the terrain, because LoadTerrain reads it; the terrain before the player,
    /// because the player spawns at its portal. The boss comes before the energy waves, which take
    /// it, and the managers and player before the ghosts. The ghosts come before the HUD, which
    /// makes one radar dot per ghost.
    /// </summary>
    private void LoadList()
    {
        CargandoParticulas();
        CargandoFantasmas();
        CargandoEscena();

        // Fills listaDefinicionesNivel. Every later loader that reads
        // listaDefinicionesNivel[nivelJuego] depends on this.
        DefinirNiveles();
        LoadJefeFinal();
        LoadOndasEnergia();
        LoadOnomatopeyas();
        LoadNubesToxicas();

        LoadTerrain();
        LoadPlayers();

        LoadCamera();
        LoadMenuPrincipal();
        LoadTransicionEntreNiveles();
        LoadPartida();
        LoadFantasmas();
        LoadSpaceInvaders();
        LoadSnakes();
        LoadItems();
        LoadNoche();
        LoadMeteoritos();

        LoadHud();
    }

    #endregion

    /// <summary>
    /// Thread.Join(0) returns true only if the thread has already ended, so this returns true while
    /// the thread is still running.
    /// </summary>
    private bool IsAlive(System.Threading.Thread t)
    {
        // if Join(int) returns true t is not running anymore
        return !t.Join(0);
    }

    /// <summary>
    /// Only moves the state on, so the full load happens on the next Update call.
    /// </summary>
    private void LoadStage1()
    {
        logicState = cLogicState.loadingStage2;
    }

    /// <summary>
    /// Runs the whole load in this call and moves to toUpdating, where the loading screen fades
    /// out.
    /// </summary>
    private void LoadStage2()
    {
        Load();

        if (allLoaded)
        {
            logicState = cLogicState.toUpdating;
        }
    }

    /// <summary>
    /// Runs LoadList, logs completion and sets allLoaded. It always returns true once LoadList
    /// returns.
    /// </summary>
    private bool Load()
    {
        LoadList();

        Console.WriteLine("-> ------------------------------------");
        Console.WriteLine("-> ------------------------------------");
        Console.WriteLine("-> --LOADING COMPLETE--");
        Console.WriteLine("-> ------------------------------------");
        Console.WriteLine("-> ------------------------------------");
        Console.WriteLine("");

        allLoaded = true;

        return allLoaded;
    }

    #region Players

    /// <summary>
    /// Creates the one player at the terrain's character portal, raised 50 units, drawn at 300 by
    /// 300. Its control scheme is eskemaAll, so the all-pads input checks elsewhere match it.
    /// </summary>
    private void LoadPlayers()
    {
        dBase.LoadingText = "Players";
        Console.WriteLine("-> Loading Players");
        escalaPlayers = new Vector2(300, 300);
        player = new cPlayer(
            dBase,
            dMainNode,
            manejadorOnomatopeyas,
            manejadorNubesToxicas,
            0,
            "Otras/planoNormal", 
            "ash", 
            cBasics.cControlSkemaType.eskemaAll, 
            this.terreno.PortalPersonaje.Position2D + new Vector2(0, -50),
            escalaPlayers);

        // The player stays inactive until UpdateThreadedPlayers first runs in gameplay.
        player.ActiveChar = false;
        Console.WriteLine("-> OK");
    }

    private void ResetPlayers()
    {      
        player.Reset();
    }

    /// <summary>
    /// Comprueba si target esta dentro del cono de deteccion visual de origin orientado a direccion
    /// </summary>
    /// <param name="posOrigin">posicion origen</param>
    /// <param name="posTarget">target</param>
    /// <param name="direccion">hacia donde esta orientado origin</param>
    /// <param name="distMax">distancia maxima a evaluar</param>
    private bool EstaEnConoDeDeteccion(Vector2 posOrigin, Vector2 posTarget, Vector2 direccion, float distMax)
    {
        //si el player no se mueve, no puede vigilar nada
        if (direccion == Vector2.Zero)
        {
            return false;
        }

        // Each moving axis keeps only targets on its side of the origin, and then the distance
        // must be within distMax. For example, heading (1, 0) from (0, 0) rejects a target at (-5,
        // 10). Heading (1, 1) accepts only targets with both X and Y at or above the origin's.
        if (direccion.X > 0 && posTarget.X < posOrigin.X)
        {
            return false;
        }
        if (direccion.X < 0 && posTarget.X > posOrigin.X)
        {
            return false;
        }
        if (direccion.Y > 0 && posTarget.Y < posOrigin.Y)
        {
            return false;
        }
        if (direccion.Y < 0 && posTarget.Y > posOrigin.Y)
        {
            return false;
        }
        if (Math.Abs(Vector2.Distance(posOrigin, posTarget)) > distMax)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Clears the score. The menu calls it on every update while one of its entries is highlighted.
    /// </summary>
    private void ResetearPuntosObtenidosEnJuegoDeTodosLosPlayer()
    {       
        player.PuntosObtenidosEnJuego = 0;
    }

    /// <summary>
    /// Chooses what the player's vacuum works on, then runs the player IA with that choice. Control
    /// 6 of the player's scheme tries the ray machine. Otherwise, while control 5 is held, the last
    /// target is kept if it is still valid, or else the nearest eligible ghost in the player's
    /// facing area is picked.
    /// </summary>
    public void UpdateThreadedPlayers()
    {
        player.ActiveChar = true;
        movableTargetActual = null;
        // Control 6 takes priority. The ray machine is activated only if it lies in the facing
        // area within the ray's maximum distance. The ghost target memory is always cleared.
        if (dBase.Basics.GetControlPushedBySkemaIndex(6, player.ControlSkemaType))
        {
            if (EstaEnConoDeDeteccion(player.Position2D, terreno.RayMachine.Position2D, player.UltimaDireccionPersonaje, cAspirador.DISTANCIA_MAXIMA_RAYO))
            {
                terreno.ActivarRayMachine();
                movableTargetActual = terreno.RayMachine;
            }
            player.MovableTargetUltimo = null;
        }
        else
        {
            //cada vez que no hay disparo, quitamos posibilidad de movableTargetUltimo
            if (!dBase.Basics.GetControlPushedBySkemaIndex(5, player.ControlSkemaType))
            {
                // Letting go of control 5 drops the remembered ghost, so the next press searches
                // again.
                if (player.MovableTargetUltimo != null)
                {
                    player.MovableTargetUltimo = null;
                }
            }

            int indexTarget = -1;
            //estamos disparando y tiene target concreto ultimo, comprobamos que siga estando
            if (player.MovableTargetUltimo != null)
            {
                // A remembered ghost is kept while it is not dead and is within ray range, with no
                // facing check. The player can turn away without losing the target. Setting i to
                // 999999 ends the loop once it is found.
                for (int i = 0; i < fantasmaList.Count; i++)
                {
                    if (!fantasmaList[i].EsTipoFantasma(cFantasma2D.cTipoFantasma.muerto) && fantasmaList[i] == player.MovableTargetUltimo)
                    {
                        float actualDistToTarget = Math.Abs(Vector2.Distance(player.Position2D, fantasmaList[i].Position2D));
                        if (actualDistToTarget < cAspirador.DISTANCIA_MAXIMA_RAYO) //mantenemos el antiguo target al no desaparecer de radio
                        {
                            indexTarget = i;
                            i = 999999;
                        }
                    }
                }
            }
            
            //estamos disparando y no tiene target concreto ultimo, buscamos uno por cercania direccional
            if (indexTarget == -1 && dBase.Basics.GetControlPushedBySkemaIndex(5, player.ControlSkemaType))
            {
                // Starts the search with POSICIONATOMARPORCULO2D.X as the distance to beat. Only
                // ghosts closer than that value can be chosen.
                float actualDistToTarget = cGenericMovable.POSICIONATOMARPORCULO2D.X;
                for (int i = 0; i < fantasmaList.Count; i++)
                {
                    bool okGameplayTarget = true;

                    if (fantasmaList[i].EsTipoFantasma(cFantasma2D.cTipoFantasma.muerto))
                    {
                        okGameplayTarget = false;
                    }
                    // An active coloured ray limits targets to ghosts of its own colour: blue for
                    // blue, green for green, red for red. Dead ghosts are never eligible.
                    if (player.Aspirador.RayoAzul && !fantasmaList[i].EsTipoFantasma(cFantasma2D.cTipoFantasma.azul))
                    {
                        okGameplayTarget = false;
                    }
                    if (player.Aspirador.RayoVerde && !fantasmaList[i].EsTipoFantasma(cFantasma2D.cTipoFantasma.verde))
                    {
                        okGameplayTarget = false;
                    }
                    if (player.Aspirador.RayoRojo && !fantasmaList[i].EsTipoFantasma(cFantasma2D.cTipoFantasma.rojo))
                    {
                        okGameplayTarget = false;
                    }

                    if (okGameplayTarget)
                    { 
                        float actualDistToTargetInner = Math.Abs(Vector2.Distance(player.Position2D, fantasmaList[i].Position2D));
                        // Keeps the closest ghost that is also inside the facing area within ray
                        // range.
                        if (actualDistToTargetInner < actualDistToTarget &&
                            EstaEnConoDeDeteccion(player.Position2D, fantasmaList[i].Position2D, player.UltimaDireccionPersonaje, cAspirador.DISTANCIA_MAXIMA_RAYO))
                        {
                            actualDistToTarget = Math.Abs(Vector2.Distance(player.Position2D, fantasmaList[i].Position2D));
                            indexTarget = i;
                        }
                    }
                }
            }
            
            // The chosen ghost becomes both this frame's target and the remembered one for the
            // next call. With no choice, the memory is cleared.
            if (indexTarget != -1)
            {
                this.movableTargetActual = fantasmaList[indexTarget];
                player.MovableTargetUltimo = this.movableTargetActual;
            }
            else
            {
                player.MovableTargetUltimo = null;
            }
        }
        // movableTargetActual may be null here, meaning nothing is targeted this frame.
        player.UpdateIA(player, 1, terreno, movableTargetActual, manejadorOndasEnergia);
    }

    public void UpdatePlayers()
    {
        UpdateThreadedPlayers();
    }

    #endregion

    #region Meteoritos

    /// <summary>
    /// Builds NUM_METEORITOS meteor sprites with random sizes and animation speeds, each with its
    /// own spline and speed, all parked at POSICIONATOMARPORCULO2D. It then lets ResetMeteoritos
    /// decide from the current level whether they fall.
    /// </summary>
    private void LoadMeteoritos()
    {
        dBase.LoadingText = "Meteoritos";
        Console.WriteLine("-> Loading meteoritos");
        for (int i = 0; i < NUM_METEORITOS; i++)
        {
            float escaladoRandomizado = dBase.Randomizer.GetRandomFloat(2, 4);
            // A random factor s in [2, 4] scales a 256 by 1024 sprite. For example s = 3 gives 768
            // by 3072. The draw order MAX_RQG + i gives each meteor its own slot.
            meteoritoList.Add(new cAnimation2D(dBase, dMainNode, "Otras/planoNormal", "_PNG/Meteorito/meteorito", new animLimits(0, 11, dBase.Randomizer.GetRandomInt(15, 30)), cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(256 * escaladoRandomizado, 1024 * escaladoRandomizado), cGenericMovable.MAX_RQG + i, false));
            meteoritoList[i].CameraDependantForDrawing = true;

            meteoritoSplineList.Add(new cSpline(dBase));
            // Both points start at the parking position, so a meteor does not move until
            // CrearSplineNuevoMeteorito gives it a real path.
            meteoritoSplineList[i].AddPoint2D(cGenericMovable.POSICIONATOMARPORCULO2D, false);
            meteoritoSplineList[i].AddPoint2D(cGenericMovable.POSICIONATOMARPORCULO2D, true);

            meteoritoVelocidadList.Add(this.dBase.Randomizer.GetRandomFloat(0.01f, 1));
        }
        ResetMeteoritos(true);
        Console.WriteLine("-> OK");
    }

    /// <summary>
    /// Parks every meteor. With recolocarlosSiCorresponde, it also turns falling on only when the
    /// current level's type is NIVEL_METEORITOS and gives each meteor a new path. The menu calls it
    /// with false, which leaves meteoritosActivados unchanged.
    /// </summary>
    private void ResetMeteoritos(bool recolocarlosSiCorresponde)
    {
        for (int i = 0; i < meteoritoList.Count; i++)
        {
            meteoritoList[i].Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
        }
        if (recolocarlosSiCorresponde)
        {
            if (listaDefinicionesNivel[nivelJuego].defNivel.tipoNivel == cDefNivel.NIVEL_METEORITOS)
            {
                meteoritosActivados = true;
            }
            else
            {
                meteoritosActivados = false;
            }
            
            if (meteoritosActivados)
            {   
                for (int i = 0; i < meteoritoList.Count; i++)
                {
                    CrearSplineNuevoMeteorito(i);               
                }
            }
        }
    }

    /// <summary>
    /// Starts a new fall for meteor i: fully visible, a new speed in [0.01, 1], and a vertical path
    /// at a random X. The start Y is never below 3000 and the end Y never above 3000, so it always
    /// falls downward or stays level.
    /// </summary>
    private void CrearSplineNuevoMeteorito(int i)
    {
        meteoritoList[i].Fading = 1;
        meteoritoVelocidadList[i] = this.dBase.Randomizer.GetRandomFloat(0.01f, 1);

        // X lies in [-2048, 6144]. For example X = 1000 with random values 5000 and 4000 gives a
        // path from (1000, 8000) to (1000, -1000).
        posicionXMeteoritoActual = -2048 + dBase.Randomizer.GetRandomFloat(0, 8192);
        posicionInicialMeteoritoActual = new Vector2(posicionXMeteoritoActual, 3000 + dBase.Randomizer.GetRandomInt(0, 12000));
        posicionFinalMeteoritoActual = new Vector2(posicionXMeteoritoActual, 3000 - dBase.Randomizer.GetRandomInt(0, 12000));

        meteoritoSplineList[i].Clear();
        meteoritoSplineList[i].Restart();
        meteoritoSplineList[i].AddPoint2D(posicionInicialMeteoritoActual, false);
        meteoritoSplineList[i].AddPoint2D(posicionFinalMeteoritoActual, true);
    }

    /// <summary>
    /// Moves active meteors. It checks the impact point against the player, plays the explosion
    /// once each fall ends, and after the fade-out kills nearby ghosts and sends the meteor again.
    /// </summary>
    private void UpdateMeteoritos()
    {
        if (meteoritosActivados)
        {
            for (int i = 0; i < meteoritoList.Count; i++)
            {
                // The impact point is the sprite position moved by 100 minus half its height along
                // Y. For a 3072-tall sprite that is 1436 below its centre. It is taken before the
                // spline step, so it uses last update's position.
                posicionRealMeteoritoActual = meteoritoList[i].Position2D - new Vector2(0, -100 + (meteoritoList[i].Scale2D.Y / 2));
                meteoritoSplineList[i].UpdateUntilEnd(meteoritoVelocidadList[i]);

                // The player's change timer rations hits. A hit within 300 units knocks the player
                // away from the impact point, takes 10 percent of life and re-arms the timer to 1.
                if (player.TemporizadorEntreCambios.GetZero() && Vector2.Distance(player.Position2D, posicionRealMeteoritoActual) < 300)
                {
                    player.TemporizadorEntreCambios.ActualTime = 1;
                    player.ActivarRebote(Vector2.Normalize(player.Position2D - posicionRealMeteoritoActual));
                    player.PorcentajeVida -= 10;
                }
                if (meteoritoSplineList[i].EndState)
                {
                    // Fading is exactly 1 only on the first update after the fall ends, because
                    // the fade starts right after. The explosion is therefore created once per
                    // fall.
                    if (meteoritoList[i].Fading == 1)
                    {
                        manejadorOndasEnergia.NuevaOndaEnergia(posicionRealMeteoritoActual, "explosionNuclear");
                    }
                    meteoritoList[i].DecrementarFading(0.5f);
                    if (meteoritoList[i].Fading <= 0)
                    {
                        // Ghosts within 300 units are killed only when the fade has finished, just
                        // before the meteor is sent again.
                        for (int j = 0; j < fantasmaList.Count; j++)
                        {
                            if (!fantasmaList[j].EsTipoFantasma(cFantasma2D.cTipoFantasma.muerto) && Vector2.Distance(fantasmaList[j].Position2D, posicionRealMeteoritoActual) < 300)
                            {
                                fantasmaList[j].Matar();
                            }
                        }
                        CrearSplineNuevoMeteorito(i);
                    }
                }
                // The sprite follows the spline point computed in this update.
                meteoritoList[i].Position2D = meteoritoSplineList[i].GetActualPoint2D();
                meteoritoList[i].Play();
                meteoritoList[i].Update();
            }
        }
    }

    #endregion

    #region GameLogic

    /// <summary>
    /// Adds eight fixed test definitions at the front of the list, only when sectorPruebas is set.
    /// </summary>
    private void CargarSectoresDePrueba()
    {
        if (sectorPruebas)
        {
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 4, 0, 0, 3, 1, 60, 2), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(8, 8, 8, 8, 8, 5), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 1, 0, 0, 3, 1, 60, 2), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(8, 8, 8, 8, 8, 5), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 1, 0, 0, 3, 1, 60, 2), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(8, 8, 8, 8, 8, 5), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 1, 0, 0, 3, 1, 60, 2), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(8, 8, 8, 8, 8, 5), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 1, 0, 0, 3, 1, 60, 2), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(8, 8, 8, 8, 8, 5), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 1, 0, 0, 3, 1, 60, 2), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(8, 8, 8, 8, 8, 5), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 1, 0, 0, 3, 1, 60, 2), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(8, 8, 8, 8, 8, 5), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 6, 0, 0, 3, 1, 1000, 0), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(0, 0, 5, 0, 0, 5), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
        }
    }

    /// <summary>
    /// Adds the definitions that are available in trial mode: sector 1's seven levels and the first
    /// two of sector 2. It then marks the demo as loaded so CargarSectoresFinales may append the
    /// rest.
    /// </summary>
    private void CargarSectoresDemo()
    {
        sectoresDemoYaCargados = true;
        if (this.sector1)
        {
            // Each entry bundles level, element, ghost and item settings. Other code reads them by
            // field name: tipoNivel, tiempo and horaDelDia; estacionCarga and ghostMachine; the
            // six ghost counts; item1 to item10.
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 0, 0, 0, 0, 1, 1000, 0), new cDefElementos(1, 0, 0, 0, 0, 0), new cDefFantasmas(0, 0, 5, 0, 0, 0), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 0, 0, 0, 0, 1, 1000, 0), new cDefElementos(1, 1, 0, 0, 1, 0), new cDefFantasmas(5, 0, 1, 0, 0, 0), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 0, 0, 0, 0, 1, 1000, 0), new cDefElementos(1, 1, 0, 0, 1, 0), new cDefFantasmas(1, 5, 1, 0, 0, 0), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 0, 0, 0, 0, 1, 1000, 0), new cDefElementos(1, 1, 0, 1, 1, 1), new cDefFantasmas(1, 1, 1, 5, 0, 0), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 0, 0, 0, 0, 1, 1000, 0), new cDefElementos(1, 1, 1, 1, 0, 0), new cDefFantasmas(1, 1, 1, 1, 5, 0), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 0, 0, 0, 0, 1, 30, 0), new cDefElementos(1, 1, 0, 1, 1, 1), new cDefFantasmas(1, 1, 1, 1, 1, 5), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(4, 0, 0, 0, 0, 1, 1000, 1), new cDefElementos(1, 1, 0, 1, 1, 1), new cDefFantasmas(1, 10, 1, 1, 1, 5), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
        }

        #region sector2 - Winry's house

        if (this.sector2)
        {
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 1, 0, 1, 0, 1, 60, 0), new cDefElementos(1, 1, 1, 0, 1, 1), new cDefFantasmas(2, 1, 2, 0, 0, 0), new cDefItems(0, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 1, 0, 0, 1, 1, 60, 0), new cDefElementos(1, 1, 1, 1, 0, 1), new cDefFantasmas(5, 1, 5, 0, 0, 0), new cDefItems(0, 0, 3, 1, 1, 0, 0, 1, 3, 1)));
        }

        #endregion
    }

    /// <summary>
    /// Appends the rest of the levels once the game is not in trial mode, the demo levels are in,
    /// and this has not run before. The guards let GestionarObjetosDemo call it on every update and
    /// still add the levels only once, even if trial ends during play.
    /// </summary>
    private void CargarSectoresFinales()
    {
        if (!Guide.IsTrialMode && !realizadaCargaDeTodosLosNiveles && sectoresDemoYaCargados)
        {
            #region sector2 - Winry's house

            if (this.sector2)
            {
                // These five complete sector 2. With the demo's two they make seven, which keeps
                // nivelJuego / 7 in step with the sector.
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 1, 0, 1, 0, 1, 60, 0), new cDefElementos(1, 1, 1, 0, 0, 1), new cDefFantasmas(1, 1, 1, 0, 0, 2), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 1, 0, 0, 1, 1, 60, 0), new cDefElementos(1, 1, 0, 0, 1, 1), new cDefFantasmas(7, 2, 7, 0, 0, 0), new cDefItems(0, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 1, 0, 0, 3, 1, 60, 0), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(1, 1, 1, 0, 0, 7), new cDefItems(0, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 1, 0, 0, 2, 1, 60, 0), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(10, 2, 10, 0, 0, 2), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));

                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(4, 1, 0, 0, 2, 1, 60, 2), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(2, 10, 2, 0, 0, 2), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            }

            #endregion

            #region sector3 - Clinic flor

            if (sector3)
            {
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 2, 0, 0, 2, 1, 90, 0), new cDefElementos(1, 1, 0, 0, 1, 1), new cDefFantasmas(4, 1, 4, 0, 0, 0), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 2, 0, 0, 3, 1, 90, 0), new cDefElementos(1, 1, 1, 0, 1, 1), new cDefFantasmas(7, 1, 7, 0, 0, 0), new cDefItems(0, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 2, 0, 1, 0, 1, 90, 0), new cDefElementos(1, 1, 1, 0, 1, 1), new cDefFantasmas(2, 2, 2, 0, 0, 10), new cDefItems(0, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 2, 0, 1, 1, 1, 90, 0), new cDefElementos(1, 1, 1, 1, 1, 0), new cDefFantasmas(4, 4, 4, 1, 0, 12), new cDefItems(0, 0, 3, 1, 1, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 2, 0, 0, 0, 1, 90, 0), new cDefElementos(1, 1, 1, 1, 0, 1), new cDefFantasmas(10, 3, 10, 1, 1, 0), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 2, 0, 1, 3, 1, 90, 0), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(12, 2, 12, 2, 1, 1), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(4, 2, 0, 1, 3, 1, 90, 4), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(2, 12, 12, 2, 2, 1), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
            }

            #endregion

            #region sector4 - industria

            if (sector4)
            {
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 3, 0, 0, 2, 1, 120, 0), new cDefElementos(1, 1, 1, 1, 0, 0), new cDefFantasmas(7, 2, 7, 2, 2, 1), new cDefItems(0, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 3, 0, 1, 0, 1, 120, 0), new cDefElementos(1, 1, 1, 1, 0, 1), new cDefFantasmas(6, 6, 6, 2, 2, 15), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 1)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 3, 0, 0, 3, 1, 120, 0), new cDefElementos(1, 1, 1, 0, 0, 1), new cDefFantasmas(7, 2, 7, 5, 5, 1), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 3, 0, 0, 1, 1, 120, 0), new cDefElementos(1, 1, 0, 0, 1, 1), new cDefFantasmas(7, 10, 7, 7, 7, 1), new cDefItems(0, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 3, 0, 0, 1, 1, 120, 0), new cDefElementos(1, 1, 1, 0, 1, 1), new cDefFantasmas(7, 7, 5, 2, 2, 17), new cDefItems(0, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 3, 0, 1, 2, 1, 120, 0), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(7, 12, 7, 1, 1, 5), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 1)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(4, 3, 0, 1, 2, 1, 120, 6), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(7, 12, 7, 1, 1, 5), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 1)));
            }

            #endregion

            #region sector5 - big town

            if (sector5)
            {
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 4, 0, 1, 1, 1, 120, 0), new cDefElementos(1, 1, 0, 1, 1, 1), new cDefFantasmas(7, 12, 7, 2, 2, 7), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 4, 0, 0, 2, 1, 120, 0), new cDefElementos(1, 1, 1, 1, 0, 0), new cDefFantasmas(4, 4, 4, 2, 2, 20), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 4, 0, 0, 0, 1, 120, 0), new cDefElementos(1, 1, 0, 1, 1, 1), new cDefFantasmas(5, 5, 7, 2, 2, 20), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 4, 0, 1, 3, 1, 120, 0), new cDefElementos(1, 1, 1, 0, 1, 1), new cDefFantasmas(7, 5, 7, 2, 0, 10), new cDefItems(0, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 4, 0, 1, 3, 1, 120, 0), new cDefElementos(1, 1, 1, 0, 1, 1), new cDefFantasmas(3, 25, 2, 2, 3, 2), new cDefItems(1, 1, 3, 1, 1, 0, 0, 1, 3, 1)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 4, 0, 0, 2, 1, 120, 0), new cDefElementos(1, 1, 1, 1, 0, 1), new cDefFantasmas(7, 5, 5, 7, 7, 7), new cDefItems(0, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(4, 4, 0, 0, 2, 1, 120, 7), new cDefElementos(1, 1, 1, 1, 0, 1), new cDefFantasmas(7, 10, 5, 7, 7, 7), new cDefItems(0, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
            }

            #endregion

            #region sector6 - owl tower

            if (sector6)
            {
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 5, 0, 0, 0, 1, 120, 0), new cDefElementos(0, 0, 1, 0, 1, 1), new cDefFantasmas(0, 5, 2, 0, 0, 20), new cDefItems(1, 1, 4, 0, 0, 0, 0, 0, 0, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 5, 0, 0, 3, 1, 120, 0), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(2, 2, 2, 2, 2, 25), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 5, 0, 1, 2, 1, 120, 0), new cDefElementos(1, 1, 0, 1, 1, 1), new cDefFantasmas(2, 10, 2, 2, 2, 22), new cDefItems(0, 1, 3, 1, 0, 0, 0, 1, 3, 1)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 5, 0, 1, 1, 1, 120, 0), new cDefElementos(1, 1, 1, 0, 1, 1), new cDefFantasmas(2, 2, 2, 2, 2, 27), new cDefItems(1, 1, 3, 1, 1, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 5, 0, 0, 0, 1, 120, 0), new cDefElementos(0, 1, 1, 1, 1, 0), new cDefFantasmas(0, 7, 2, 2, 2, 25), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 5, 0, 0, 2, 1, 120, 0), new cDefElementos(1, 1, 1, 1, 0, 1), new cDefFantasmas(2, 2, 2, 2, 2, 30), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 1)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(4, 5, 0, 0, 2, 1, 120, 8), new cDefElementos(1, 1, 1, 1, 0, 1), new cDefFantasmas(2, 12, 2, 2, 2, 22), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 1)));
            }

            #endregion

            #region sector7 - north star

            if (sector7)
            {
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 6, 0, 0, 0, 1, 60, 0), new cDefElementos(0, 1, 0, 1, 1, 1), new cDefFantasmas(0, 10, 2, 2, 2, 20), new cDefItems(1, 0, 1, 1, 1, 1, 0, 0, 0, 1)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 6, 0, 0, 1, 1, 30, 0), new cDefElementos(0, 1, 1, 0, 1, 1), new cDefFantasmas(0, 2, 0, 5, 2, 34), new cDefItems(0, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(3, 6, 0, 1, 2, 1, 90, 0), new cDefElementos(0, 1, 1, 0, 1, 1), new cDefFantasmas(0, 10, 20, 0, 0, 15), new cDefItems(1, 0, 3, 1, 0, 0, 0, 1, 3, 1)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 6, 0, 0, 3, 1, 90, 0), new cDefElementos(0, 1, 1, 1, 0, 1), new cDefFantasmas(0, 2, 0, 2, 0, 32), new cDefItems(0, 0, 3, 1, 0, 0, 0, 1, 3, 0)));
                // This level fills the whole pool with one kind: the other counts are 0 and the
                // last is MAX_FANTASMAS_DEFINIDOS, so the total is exactly the pool size.
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(1, 6, 0, 0, 4, 1, 90, 0), new cDefElementos(0, 0, 1, 0, 1, 1), new cDefFantasmas(0, 0, 0, 0, 0, MAX_FANTASMAS_DEFINIDOS), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 1)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(0, 6, 0, 0, 4, 1, 90, 0), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(7, 7, 7, 7, 7, 7), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
                listaDefinicionesNivel.Add(new cDefinicionNivel(new cDefNivel(4, 6, 0, 0, 4, 1, 90, 9), new cDefElementos(1, 1, 1, 1, 1, 1), new cDefFantasmas(7, 12, 7, 2, 7, 10), new cDefItems(1, 1, 3, 1, 0, 0, 0, 1, 3, 0)));
            }

            #endregion

            // The check runs before the flag is set, so the newly appended levels are validated
            // once.
            if (!realizadaCargaDeTodosLosNiveles)
            {
                RealizarComprobacionDeSeguridad();
            }
            realizadaCargaDeTodosLosNiveles = true;
        }
    }

    /// <summary>
    /// Adds the six ghost counts of every definition and logs each level whose total is above
    /// MAX_FANTASMAS_DEFINIDOS. ResetFantasmas would run past the pool on such a level. It only
    /// logs and changes nothing.
    /// </summary>
    private void RealizarComprobacionDeSeguridad()
    {
        int sumaFantasmas = 0;
        for (int i = 0; i < listaDefinicionesNivel.Count; i++)
        {
            sumaFantasmas = 0;
            sumaFantasmas += listaDefinicionesNivel[i].defFantasmas.numFantasmasAzules;
            sumaFantasmas += listaDefinicionesNivel[i].defFantasmas.numFantasmasGordos;
            sumaFantasmas += listaDefinicionesNivel[i].defFantasmas.numFantasmaskamikazes;
            sumaFantasmas += listaDefinicionesNivel[i].defFantasmas.numFantasmasRojos;
            sumaFantasmas += listaDefinicionesNivel[i].defFantasmas.numFantasmasToxicos;
            sumaFantasmas += listaDefinicionesNivel[i].defFantasmas.numFantasmasVerdes;
            if (sumaFantasmas > MAX_FANTASMAS_DEFINIDOS)
            {
                Console.WriteLine("Hay un nivel con mas de 90 fantasmas definidos -> " + i.ToString() + ", tiene -> " + sumaFantasmas.ToString());
            }
        }
    }

    /// <summary>
    /// Builds the level list in order: test, demo, then the full game if not in trial. It then
    /// checks every level's ghost total.
    /// </summary>
    private void DefinirNiveles()
    {
        if (Guide.IsTrialMode)
        {
            Console.WriteLine("Esta en trial antes de tiempo");
        }

        CargarSectoresDePrueba();
        CargarSectoresDemo();

        CargarSectoresFinales();
               
        RealizarComprobacionDeSeguridad();
    }

    /// <summary>
    /// Creates the level timers and end sounds and loads the first level's time. It needs the level
    /// list, so LoadList calls it after DefinirNiveles.
    /// </summary>
    private void LoadPartida()
    {
        dBase.LoadingText = "GameLogic";
        Console.WriteLine("-> Loading gameLogic");
        temporizadorPartidaRestante = new cTimer(dBase);
        nivelJuego = 0;

        todosLosPlayerActivosSinVidas = true;
        todosLosPlayersMuertos = true;
        pasarDeNivel = false;

        temporizadorAntesDePasarASiguientePartida = new cTimer(dBase);
        temporizadorAntesDeResurrecion = new cTimer(dBase);
        temporizadorAntesDePlaySonidos = new cTimer(dBase);

        temporizadorAntesDePlaySonidos = new cTimer(dBase);
        // The one-second start value holds back the good-job and game-over sounds right after
        // loading.
        temporizadorAntesDePlaySonidos.ActualTime = 1;

        sonido_gameOver = new cSound(dBase, "sonido_GameOver");
        sonido_GoodJob = new cSound(dBase, "sonido_GoodJob");

        InicializarPartida();
        Console.WriteLine("-> OK");
    }

    /// <summary>
    /// Loads the time limit of the current definition into the level timer. levelTransition calls
    /// it as the first step of every reset.
    /// </summary>
    private void InicializarPartida()
    {        
        temporizadorPartidaRestante.ActualTime = listaDefinicionesNivel[nivelJuego].defNivel.tiempo;
    }

    /// <summary>
    /// Switches to the game-over card only from play or pause. Repeated calls while already in
    /// gameOver do nothing, so the sound does not restart.
    /// </summary>
    private void ActivarTransicionAMuerte()
    {
        if (accionMenuPrincipal == cAccionMenuPrincipal.jugar || accionMenuPrincipal == cAccionMenuPrincipal.pausado)
        {
            Console.WriteLine("ActivarTransicionAMuerte  " + dBase.FSpeed.ToString());
            if (temporizadorAntesDePlaySonidos.GetZero())
            {
                sonido_gameOver.Stop();
                sonido_gameOver.Play();
            }
            accionMenuPrincipal = cAccionMenuPrincipal.gameOver;
        }
    }

    /// <summary>
    /// Rules for NIVEL_NORMAL. After a win, the good-job phase runs until its timer ends and the
    /// level then advances. The level is won when no live ghost remains. It is lost, or retried,
    /// when time runs out or the player is dead.
    /// </summary>
    private void GestionarNivelNormal()
    {
        // During the good-job phase the player is kept invincible and resurrection is held off.
        // The card fades in while more than 1 of the 4 remains, then fades out in the last unit.
        if (pasarDeNivel)
        {
            player.TemporizadorInvencible.ActualTime = 2;
            temporizadorAntesDeResurrecion.ActualTime = 15;
            if (temporizadorAntesDePasarASiguientePartida.ActualTime > 1)
            {
                fondoGoodJob.IncrementarFading(2);
            }
            else
            {
                fondoGoodJob.DecrementarFading(2);
            }

            // When the phase ends, nivelJuego advances. If a definition exists for it, the time,
            // counter and life are reloaded and the transition card is armed. If not,
            // UpdatePartida shows the end of the story on its next call.
            if (temporizadorAntesDePasarASiguientePartida.GetZero())
            {
                pasarDeNivel = false;
                nivelJuego++;
                if (nivelJuego < listaDefinicionesNivel.Count)
                {
                    this.temporizadorPartidaRestante.ActualTime = listaDefinicionesNivel[nivelJuego].defNivel.tiempo;
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    player.PorcentajeVida = 100;
                    ActivarTransicionEntreNiveles();
                }
            }
            temporizadorAntesDePasarASiguientePartida.Update();
        }
        else if (numeroFantasmasVivos == 0 || dBase.Input.GetPushed(cInput.cPushable.KEY_K, true))
        {
            // A win, or pressing K, starts the 4-unit good-job phase. It is not entered while the
            // game-over or end-of-story card holds, so a late win cannot override a loss.
            temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
            if (temporizadorAntesDePlaySonidos.GetZero())
            {
                sonido_GoodJob.Stop();
                sonido_GoodJob.Play();
            }
            if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
            {
                pasarDeNivel = true;
            }
        }
        else
        {
            // Before index 6, key 3 or Start on any pad skips ahead. nivelJuego jumps to 6 and a
            // win is forced, so the phase end advances to index 7. The rest of this update is
            // skipped after the timer tick.
            if (nivelJuego < 6 && (dBase.Input.GetPushed(cInput.cPushable.KEY_3, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true))))))
            {
                nivelJuego = 6;
                temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
                if (temporizadorAntesDePlaySonidos.GetZero())
                {
                    sonido_GoodJob.Stop();
                    sonido_GoodJob.Play();
                }
                if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
                {
                    pasarDeNivel = true;
                }
                temporizadorPartidaRestante.Update();
                return;
            }

            // With one player, "all dead" just means this player is dead.
            todosLosPlayersMuertos = true;
            if (!player.Muerto())
            {
                todosLosPlayersMuertos = false;
            }

            //cambio de nivel
            if (temporizadorPartidaRestante.GetZero() || todosLosPlayersMuertos)
            {
                // A life is taken only from index 6 on. On earlier levels a failure always repeats
                // the level while lives remain, for example 3 lives stay 3.
                todosLosPlayerActivosSinVidas = true;
                if (nivelJuego >= 6)
                {
                    player.NumeroVidasPlayers -= 1;
                }
                if (player.NumeroVidasPlayers > 0)
                {
                    todosLosPlayerActivosSinVidas = false;
                }

                //seguira o no, yes: volver a intentar, no: game over
                if (!todosLosPlayerActivosSinVidas)
                {
                    // With lives left, the same level restarts through the transition card,
                    // because nivelJuego is not changed. With none left, the game-over card is
                    // shown.
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    ActivarTransicionEntreNiveles();
                }
                else
                {
                    ActivarTransicionAMuerte();
                }
            }
        }

        // The level clock ticks once per call, after every rule has used its value.
        temporizadorPartidaRestante.Update();
    }

    /// <summary>
    /// Rules for NIVEL_SURVIVOR. The level is won by lasting until the timer runs out, and lost
    /// only when the player dies. While playing, all ghosts are resurrected every 15 units.
    /// </summary>
    private void GestionarNivelSurvivor()
    {
        if (pasarDeNivel)
        {
            player.TemporizadorInvencible.ActualTime = 2;
            temporizadorAntesDeResurrecion.ActualTime = 15;
            if (temporizadorAntesDePasarASiguientePartida.ActualTime > 1)
            {
                fondoGoodJob.IncrementarFading(2);
            }
            else
            {
                fondoGoodJob.DecrementarFading(2);
            }

            if (temporizadorAntesDePasarASiguientePartida.GetZero())
            {
                pasarDeNivel = false;
                nivelJuego++;
                if (nivelJuego < listaDefinicionesNivel.Count)
                {
                    this.temporizadorPartidaRestante.ActualTime = listaDefinicionesNivel[nivelJuego].defNivel.tiempo;
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    player.PorcentajeVida = 100;
                    ActivarTransicionEntreNiveles();
                }
            }
            temporizadorAntesDePasarASiguientePartida.Update();
        }
        else if (temporizadorPartidaRestante.GetZero() || dBase.Input.GetPushed(cInput.cPushable.KEY_K, true))
        {
            // Here the timer running out is the win condition, and resurrection is held at 15 so
            // none starts during the good-job phase.
            temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
            if (temporizadorAntesDePlaySonidos.GetZero())
            {
                sonido_GoodJob.Stop();
                sonido_GoodJob.Play();
            }
            if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
            {
                pasarDeNivel = true;
            }
            temporizadorAntesDeResurrecion.ActualTime = 15;
        }
        else
        {
            if (nivelJuego < 6 && (dBase.Input.GetPushed(cInput.cPushable.KEY_3, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true))))))
            {
                nivelJuego = 6;
                temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
                if (temporizadorAntesDePlaySonidos.GetZero())
                {
                    sonido_GoodJob.Stop();
                    sonido_GoodJob.Play();
                }
                if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
                {
                    pasarDeNivel = true;
                }
                temporizadorPartidaRestante.Update();
                return;
            }

            // Resurrection fires only while accionMenuPrincipal is jugar. Pause or an end card
            // does not trigger it, and UpdatePartida holds the timer at 15 in those states.
            if (temporizadorAntesDeResurrecion.GetZero() && accionMenuPrincipal == cAccionMenuPrincipal.jugar)
            {
                temporizadorAntesDeResurrecion.ActualTime = 15;
                this.ResucitarTodosLosFantasmasPorSurvivor();
            }
            temporizadorAntesDeResurrecion.Update();

            todosLosPlayersMuertos = true;
            if (!player.Muerto())
            {
                todosLosPlayersMuertos = false;
            }

            // Only death ends the level early here. Running out of time is a win in this type.
            if (todosLosPlayersMuertos)
            {
                todosLosPlayerActivosSinVidas = true;
                if (nivelJuego >= 6)
                {
                    player.NumeroVidasPlayers -= 1;
                }
                if (player.NumeroVidasPlayers > 0)
                {
                    todosLosPlayerActivosSinVidas = false;
                }

                //seguira o no, yes: volver a intentar, no: game over
                if (!todosLosPlayerActivosSinVidas)
                {
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    ActivarTransicionEntreNiveles();
                }
                else
                {
                    ActivarTransicionAMuerte();
                }
            }
        }
        
        temporizadorPartidaRestante.Update();
    }

    /// <summary>
    /// Rules for NIVEL_CARRERA, the same as GestionarNivelSurvivor: the level is won when time runs
    /// out, lost on death, and ghosts are resurrected every 15 units.
    /// </summary>
    private void GestionarNivelCarrera()
    {
        if (pasarDeNivel)
        {
            player.TemporizadorInvencible.ActualTime = 2;
            temporizadorAntesDeResurrecion.ActualTime = 15;
            if (temporizadorAntesDePasarASiguientePartida.ActualTime > 1)
            {
                fondoGoodJob.IncrementarFading(2);
            }
            else
            {
                fondoGoodJob.DecrementarFading(2);
            }

            if (temporizadorAntesDePasarASiguientePartida.GetZero())
            {
                pasarDeNivel = false;
                nivelJuego++;
                if (nivelJuego < listaDefinicionesNivel.Count)
                {
                    this.temporizadorPartidaRestante.ActualTime = listaDefinicionesNivel[nivelJuego].defNivel.tiempo;
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    player.PorcentajeVida = 100;
                    ActivarTransicionEntreNiveles();
                }
            }
            temporizadorAntesDePasarASiguientePartida.Update();
        }
        else if (temporizadorPartidaRestante.GetZero() || dBase.Input.GetPushed(cInput.cPushable.KEY_K, true))
        {
            temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
            if (temporizadorAntesDePlaySonidos.GetZero())
            {
                sonido_GoodJob.Stop();
                sonido_GoodJob.Play();
            }
            if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
            {
                pasarDeNivel = true;
            }
            temporizadorAntesDeResurrecion.ActualTime = 15;
        }
        else
        {
            if (nivelJuego < 6 && (dBase.Input.GetPushed(cInput.cPushable.KEY_3, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true))))))
            {
                nivelJuego = 6;
                temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
                if (temporizadorAntesDePlaySonidos.GetZero())
                {
                    sonido_GoodJob.Stop();
                    sonido_GoodJob.Play();
                }
                if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
                {
                    pasarDeNivel = true;
                }
                temporizadorPartidaRestante.Update();
                return;
            }

            if (temporizadorAntesDeResurrecion.GetZero() && accionMenuPrincipal == cAccionMenuPrincipal.jugar)
            {
                temporizadorAntesDeResurrecion.ActualTime = 15;
                this.ResucitarTodosLosFantasmasPorSurvivor();
            }
            temporizadorAntesDeResurrecion.Update();

            todosLosPlayersMuertos = true;
            if (!player.Muerto())
            {
                todosLosPlayersMuertos = false;
            }

            if (todosLosPlayersMuertos)
            {
                todosLosPlayerActivosSinVidas = true;
                if (nivelJuego >= 6)
                {
                    player.NumeroVidasPlayers -= 1;
                }
                if (player.NumeroVidasPlayers > 0)
                {
                    todosLosPlayerActivosSinVidas = false;
                }

                //seguira o no, yes: volver a intentar, no: game over
                if (!todosLosPlayerActivosSinVidas)
                {
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    ActivarTransicionEntreNiveles();
                }
                else
                {
                    ActivarTransicionAMuerte();
                }
            }
        }
        temporizadorPartidaRestante.Update();
    }

    /// <summary>
    /// Rules for NIVEL_DEFENDER_ZONA, the same as GestionarNivelSurvivor: the level is won when
    /// time runs out, lost on death, with timed resurrection.
    /// </summary>
    private void GestionarNivelDefenderZona()
    {
        if (pasarDeNivel)
        {
            player.TemporizadorInvencible.ActualTime = 2;
            temporizadorAntesDeResurrecion.ActualTime = 15;
            if (temporizadorAntesDePasarASiguientePartida.ActualTime > 1)
            {
                fondoGoodJob.IncrementarFading(2);
            }
            else
            {
                fondoGoodJob.DecrementarFading(2);
            }

            if (temporizadorAntesDePasarASiguientePartida.GetZero())
            {
                pasarDeNivel = false;
                nivelJuego++;
                if (nivelJuego < listaDefinicionesNivel.Count)
                {
                    this.temporizadorPartidaRestante.ActualTime = listaDefinicionesNivel[nivelJuego].defNivel.tiempo;
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    player.PorcentajeVida = 100;
                    ActivarTransicionEntreNiveles();
                }
            }
            temporizadorAntesDePasarASiguientePartida.Update();
        }
        else if (temporizadorPartidaRestante.GetZero() || dBase.Input.GetPushed(cInput.cPushable.KEY_K, true))
        {
            temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
            if (temporizadorAntesDePlaySonidos.GetZero())
            {
                sonido_GoodJob.Stop();
                sonido_GoodJob.Play();
            }
            if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
            {
                pasarDeNivel = true;
            }
            temporizadorAntesDeResurrecion.ActualTime = 15;
        }
        else
        {
            if (nivelJuego < 6 && (dBase.Input.GetPushed(cInput.cPushable.KEY_3, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true))))))
            {
                nivelJuego = 6;
                temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
                if (temporizadorAntesDePlaySonidos.GetZero())
                {
                    sonido_GoodJob.Stop();
                    sonido_GoodJob.Play();
                }
                if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
                {
                    pasarDeNivel = true;
                }
                temporizadorPartidaRestante.Update();
                return;
            }

            if (temporizadorAntesDeResurrecion.GetZero() && accionMenuPrincipal == cAccionMenuPrincipal.jugar)
            {
                temporizadorAntesDeResurrecion.ActualTime = 15;
                this.ResucitarTodosLosFantasmasPorSurvivor();
            }
            temporizadorAntesDeResurrecion.Update();

            todosLosPlayersMuertos = true;
            if (!player.Muerto())
            {
                todosLosPlayersMuertos = false;
            }

            if (todosLosPlayersMuertos)
            {
                todosLosPlayerActivosSinVidas = true;
                if (nivelJuego >= 6)
                {
                    player.NumeroVidasPlayers -= 1;
                }
                if (player.NumeroVidasPlayers > 0)
                {
                    todosLosPlayerActivosSinVidas = false;
                }

                //seguira o no, yes: volver a intentar, no: game over
                if (!todosLosPlayerActivosSinVidas)
                {
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    ActivarTransicionEntreNiveles();
                }
                else
                {
                    ActivarTransicionAMuerte();
                }
            }
        }       
        temporizadorPartidaRestante.Update();
    }

    /// <summary>
    /// Rules for NIVEL_ELIMINAR_BOSS. The level is won once the boss has no live inner ghosts left,
    /// and lost on death. The timer runs out without effect here, and resurrection still fires
    /// every 15 units.
    /// </summary>
    private void GestionarNivelEliminarBoss()
    {
        if (pasarDeNivel)
        {
            player.TemporizadorInvencible.ActualTime = 2;
            temporizadorAntesDeResurrecion.ActualTime = 15;
            if (temporizadorAntesDePasarASiguientePartida.ActualTime > 1)
            {
                fondoGoodJob.IncrementarFading(2);
            }
            else
            {
                fondoGoodJob.DecrementarFading(2);
            }

            if (temporizadorAntesDePasarASiguientePartida.GetZero())
            {
                pasarDeNivel = false;
                nivelJuego++;
                if (nivelJuego < listaDefinicionesNivel.Count)
                {
                    this.temporizadorPartidaRestante.ActualTime = listaDefinicionesNivel[nivelJuego].defNivel.tiempo;
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    player.PorcentajeVida = 100;
                    ActivarTransicionEntreNiveles();
                }
            }
            temporizadorAntesDePasarASiguientePartida.Update();
        }
        else if (!JefeFinal.QuedanFantasmasInterioresVivos || dBase.Input.GetPushed(cInput.cPushable.KEY_K, true))
        {
            temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
            if (temporizadorAntesDePlaySonidos.GetZero())
            {
                sonido_GoodJob.Stop();
                sonido_GoodJob.Play();
            }
            if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
            {
                // The saucer explosion starts together with the good-job phase and is skipped if
                // an end card already holds.
                this.JefeFinal.ActivarExplosionDestruccionPlatillo();
                pasarDeNivel = true;
            }
            temporizadorAntesDeResurrecion.ActualTime = 15;
        }
        else
        {
            if (nivelJuego < 6 && (dBase.Input.GetPushed(cInput.cPushable.KEY_3, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true))))))
            {
                nivelJuego = 6;
                temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
                if (temporizadorAntesDePlaySonidos.GetZero())
                {
                    sonido_GoodJob.Stop();
                    sonido_GoodJob.Play();
                }
                if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
                {
                    pasarDeNivel = true;
                }
                temporizadorPartidaRestante.Update();
                return;
            }

            if (temporizadorAntesDeResurrecion.GetZero() && accionMenuPrincipal == cAccionMenuPrincipal.jugar)
            {
                temporizadorAntesDeResurrecion.ActualTime = 15;
                this.ResucitarTodosLosFantasmasPorSurvivor();
            }
            temporizadorAntesDeResurrecion.Update();

            todosLosPlayersMuertos = true;
            if (!player.Muerto())
            {
                todosLosPlayersMuertos = false;
            }

            if (todosLosPlayersMuertos)
            {
                todosLosPlayerActivosSinVidas = true;
                if (nivelJuego >= 6)
                {
                    player.NumeroVidasPlayers -= 1;
                }
                if (player.NumeroVidasPlayers > 0)
                {
                    todosLosPlayerActivosSinVidas = false;
                }

                //seguira o no, yes: volver a intentar, no: game over
                if (!todosLosPlayerActivosSinVidas)
                {
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    ActivarTransicionEntreNiveles();
                }
                else
                {
                    ActivarTransicionAMuerte();
                }
            }
        }
        temporizadorPartidaRestante.Update();
    }

    /// <summary>
    /// Rules for NIVEL_METEORITOS: the level is won when time runs out and lost on death, with
    /// timed resurrection. The meteors themselves run in UpdateMeteoritos.
    /// </summary>
    private void GestionarNivelMeteoritos()
    {
        if (pasarDeNivel)
        {
            player.TemporizadorInvencible.ActualTime = 2;
            temporizadorAntesDeResurrecion.ActualTime = 15;
            if (temporizadorAntesDePasarASiguientePartida.ActualTime > 1)
            {
                fondoGoodJob.IncrementarFading(2);
            }
            else
            {
                fondoGoodJob.DecrementarFading(2);
            }

            if (temporizadorAntesDePasarASiguientePartida.GetZero())
            {
                pasarDeNivel = false;
                nivelJuego++;
                if (nivelJuego < listaDefinicionesNivel.Count)
                {
                    this.temporizadorPartidaRestante.ActualTime = listaDefinicionesNivel[nivelJuego].defNivel.tiempo;
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    player.PorcentajeVida = 100;
                    ActivarTransicionEntreNiveles();
                }
            }
            temporizadorAntesDePasarASiguientePartida.Update();
        }
        else if (temporizadorPartidaRestante.GetZero() || dBase.Input.GetPushed(cInput.cPushable.KEY_K, true))
        {
            temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
            if (temporizadorAntesDePlaySonidos.GetZero())
            {
                sonido_GoodJob.Stop();
                sonido_GoodJob.Play();
            }
            if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
            {
                pasarDeNivel = true;
            }
            temporizadorAntesDeResurrecion.ActualTime = 15;
        }
        else
        {
            if (nivelJuego < 6 && (dBase.Input.GetPushed(cInput.cPushable.KEY_3, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_START, true) || (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_START, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true) && dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_START, true))))))
            {
                nivelJuego = 6;
                temporizadorAntesDePasarASiguientePartida.ActualTime = 4f;
                if (temporizadorAntesDePlaySonidos.GetZero())
                {
                    sonido_GoodJob.Stop();
                    sonido_GoodJob.Play();
                }
                if (accionMenuPrincipal != cAccionMenuPrincipal.gameOver && accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria)
                {
                    pasarDeNivel = true;
                }
                temporizadorPartidaRestante.Update();
                return;
            }

            if (temporizadorAntesDeResurrecion.GetZero() && accionMenuPrincipal == cAccionMenuPrincipal.jugar)
            {
                temporizadorAntesDeResurrecion.ActualTime = 15;
                this.ResucitarTodosLosFantasmasPorSurvivor();
            }
            temporizadorAntesDeResurrecion.Update();

            todosLosPlayersMuertos = true;
            if (!player.Muerto())
            {
                todosLosPlayersMuertos = false;
            }

            if (todosLosPlayersMuertos)
            {
                todosLosPlayerActivosSinVidas = true;
                if (nivelJuego >= 6)
                {
                    player.NumeroVidasPlayers -= 1;
                }
                if (player.NumeroVidasPlayers > 0)
                {
                    todosLosPlayerActivosSinVidas = false;
                }

                //seguira o no, yes: volver a intentar, no: game over
                if (!todosLosPlayerActivosSinVidas)
                {
                    this.marcadorTiempoRestantePartida.SetValue(0);
                    ActivarTransicionEntreNiveles();
                }
                else
                {
                    ActivarTransicionAMuerte();
                }
            }
        }
        temporizadorPartidaRestante.Update();
    }

    /// <summary>
    /// Sends each update to the rule method for the current level type. Past the last definition it
    /// shows the end of the story instead. It also holds resurrection while not playing and, in
    /// trial mode, sends the player back to the menu past index 9.
    /// </summary>
    private void UpdatePartida()
    {
        if (nivelJuego < listaDefinicionesNivel.Count)
        {
            // Each type's rule method also handles the shared good-job, skip and retry logic. An
            // unknown tipoNivel value runs no rules.
            switch (listaDefinicionesNivel[nivelJuego].defNivel.tipoNivel)
            {
                case cDefNivel.NIVEL_NORMAL: // Conseguir elementos       Conseguir todos los fantasmas y si se queda solo aparece un elemento porque nunca encuentra los felementos en el nivel
                    GestionarNivelNormal();
                    break;
                case cDefNivel.NIVEL_SURVIVOR: // Supervivencia    
                    GestionarNivelSurvivor();
                    break;
                case cDefNivel.NIVEL_CARRERA: // Carrera  
                    GestionarNivelCarrera();
                    break;
                case cDefNivel.NIVEL_DEFENDER_ZONA: // Defender la zona 
                    GestionarNivelDefenderZona();
                    break;
                case cDefNivel.NIVEL_ELIMINAR_BOSS: // Eliminar al JefeFinal
                    GestionarNivelEliminarBoss();
                    break;
                case cDefNivel.NIVEL_METEORITOS: // Metoros
                    GestionarNivelMeteoritos(); 
                    break;
            }     
        }
        else
        {
            // Past the last level, the end card is shown once from a play state. The menu and end
            // states are excluded so the sound and state are not started again.
            if (accionMenuPrincipal != cAccionMenuPrincipal.iniciar &&
                accionMenuPrincipal != cAccionMenuPrincipal.versus &&
                accionMenuPrincipal != cAccionMenuPrincipal.salir &&
                accionMenuPrincipal != cAccionMenuPrincipal.gameOver &&
                accionMenuPrincipal != cAccionMenuPrincipal.finalHistoria &&
                accionMenuPrincipal != cAccionMenuPrincipal.haciaIniciar &&
                temporizadorAntesDePlaySonidos.GetZero())
            {
                sonido_gameOver.Stop();
                sonido_gameOver.Play();
                accionMenuPrincipal = cAccionMenuPrincipal.finalHistoria;
            }
        }

        // Outside play and pause, the resurrection interval is held full, so it starts fresh when
        // play resumes.
        if (accionMenuPrincipal != cAccionMenuPrincipal.jugar &&
            accionMenuPrincipal != cAccionMenuPrincipal.pausado)
        {
            temporizadorAntesDeResurrecion.ActualTime = 15;
        }

        // In trial mode, play or pause with nivelJuego above 9 goes back to the menu.
        if (Guide.IsTrialMode)
        {
            if (accionMenuPrincipal == cAccionMenuPrincipal.jugar || accionMenuPrincipal == cAccionMenuPrincipal.pausado)
            {
                if (nivelJuego > 9)
                {
                    accionMenuPrincipal = cAccionMenuPrincipal.iniciar;
                }
            }
        }

        // The sound gate ticks once per call, after every user of it has checked it.
        temporizadorAntesDePlaySonidos.Update();
    }

    #endregion

    #region Sound

    /// <summary>
    /// Loads seven scenario tracks, sonido_musica1 to sonido_musica7, and a separate instance of
    /// sonido_musica6 for the menu. The intro plays the last list entry.
    /// </summary>
    private void LoadSonidos()
    {
        for (int i = 0; i < 7; i++)
        {
            listaSonidosEscenario.Add(new cSound(dBase, "sonido_musica" + (i + 1).ToString()));
        }
        sonidoMenuPrincipal = new cSound(dBase, "sonido_musica6");
    }

    private void ResetSonidos()
    {
    }

    /// <summary>
    /// While playing, it loops only the scenario track for the current sector and stops the rest.
    /// In the three menu entries it loops the menu music instead. In pause and end states both are
    /// stopped.
    /// </summary>
    private void UpdateSonidos()
    {
        if (accionMenuPrincipal == cAccionMenuPrincipal.jugar)
        {
            for (int i = 0; i < listaSonidosEscenario.Count; i++)
            {
                // Track index is nivelJuego / 7. For example level 9 plays index 1
                // (sonido_musica2). From level 49 on, no index matches and every track is stopped.
                if (i == this.nivelJuego / 7)
                {
                    listaSonidosEscenario[i].DoLoop();
                }
                else
                {
                    listaSonidosEscenario[i].Stop();
                }
            }
        }
        else
        {
            for (int i = 0; i < listaSonidosEscenario.Count; i++)
            {
                listaSonidosEscenario[i].Stop();
            }
        }

        if (accionMenuPrincipal == cAccionMenuPrincipal.iniciar || 
                accionMenuPrincipal == cAccionMenuPrincipal.versus || 
                accionMenuPrincipal == cAccionMenuPrincipal.salir)
        {
            sonidoMenuPrincipal.DoLoop();
            for (int i = 0; i < listaSonidosEscenario.Count; i++)
            {
                listaSonidosEscenario[i].Stop();
            }
        }
        else
        {
            sonidoMenuPrincipal.Stop();
        }
    }

    #endregion

    #region CargarObjetosDemo

    /// <summary>
    /// Creates the trial timer (720) and the demo badge. Update calls it at loadLogos, and until
    /// then GestionarObjetosDemo finds both fields null and does nothing.
    /// </summary>
    private void CargarObjetosDemo()
    {
        temporizadorDemo = new cTimer(dBase);
        temporizadorDemo.ActualTime = 720;
        fondoDemo = new cBasic2DObject(dBase, "_PNG/fondoDemo", new Vector2(820, -180), new Vector2(100, 100), 99999999, false);
        fondoDemo.Fading = 0;
    }

    /// <summary>
    /// In trial mode it fades in the demo badge and closes the game when the trial timer reaches
    /// zero. Outside trial mode it appends the full-game levels, which only happens once, and fades
    /// the badge out.
    /// </summary>
    private void GestionarObjetosDemo()
    {
        if (Guide.IsTrialMode)
        {
            if (temporizadorDemo != null)
            {
                fondoDemo.IncrementarFading(1);
                temporizadorDemo.Update();
                if (temporizadorDemo.GetZero())
                {
                    dBase.Game.Exit();
                }
            }
        }
        else
        {
            if (fondoDemo != null)
            {                
                // Safe to call on every update because CargarSectoresFinales checks its own
                // guards. This is how a game that leaves trial during play gets the remaining
                // levels.
                CargarSectoresFinales();
                fondoDemo.DecrementarFading(1);
            }
        }
    }

    #endregion

    /// <summary>
    /// Per-frame entry point. It handles the demo badge and then runs the current logicState.
    /// Gameplay, menu and transition phases hand over to each other through
    /// GetBloquearPorMenuPrincipal and GetBloquearPorTransicion.
    /// </summary>
    public void Update(GameTime gameTime)
    {
        GestionarObjetosDemo();
        switch (logicState)
        {
            // First call: demo objects, sounds and the intro screens, in that order. The intro's
            // first story step plays a sound from the list that LoadSonidos fills.
            case cLogicState.loadLogos:
                this.CargarObjetosDemo();
                this.LoadSonidos();
                LoadLogosJuego();
                logicState = cLogicState.showLogos;
                break;
            case cLogicState.showLogos:
                // Stays here until UpdateLogosJuego clears mostrarLogosJuego in its terminando
                // step.
                if (!mostrarLogosJuego)
                {
                    logicState = cLogicState.loadingStage1;
                }
                else
                {
                    UpdateLogosJuego();
                }
                break;
            case cLogicState.loadingStage1:
                LoadStage1();
                break;
            case cLogicState.loadingStage2:
                LoadStage2();
                break;
            case cLogicState.toUpdating:
                // Waits for the loading screen to fade out. It then frees the intro backgrounds
                // once and starts gameplay.
                if (QuitarFondoCargando())
                {
                    if (this.quitarFondosLogosDeMemoria)
                    {
                        this.quitarFondosLogosDeMemoria = false;
                        fondoLogo1.Visible = false;
                        fondoLogo2.Visible = false;
                        fondoCargando.Visible = false;
                        this.fondoLogo1.Texture.Dispose();
                        this.fondoLogo2.Texture.Dispose();
                        this.fondoCargando.Texture.Dispose();
                    }
                    
                    logicState = cLogicState.updating;
                }
                break;
            // Camera and menu always update. The game systems update only when not paused. The
            // boss update comes before the items and the player, and the level rules run after
            // every object has moved.
            case cLogicState.updating:
                UpdateCamera();
                UpdateMenuPrincipal();
                if (!GetPausado())
                {
                    UpdateTerrain();
                    UpdateFantasmas();
                    UpdateJefeFinal();
                    UpdateSpaceInvaders();
                    UpdateSnakes();
                    UpdateItems();
                    UpdatePlayers();
                    UpdateOndasEnergia();
                    UpdateOnomatopeyas();
                    UpdateNubesToxicas();
                    UpdateMeteoritos();
                    UpdatePartida();
                    UpdateNoche();
                    UpdateHud(true);
                    UpdateSonidos();
                }
                // A transition armed this frame, by a level change, a retry or a new game, sends
                // Update to levelTransition and asks for one full reset.
                if (GetBloquearPorTransicion())
                {
                    ordenarResetearTodo = true;
                    logicState = cLogicState.levelTransition;
                }
                // This is checked after the transition test, so the menu wins if both apply in the
                // same update.
                if (GetBloquearPorMenuPrincipal())
                {
                    logicState = cLogicState.mainMenu;
                }
                break;
            // Only the camera, menu, HUD fade-out and music run here. Gameplay stays frozen behind
            // the menu.
            case cLogicState.mainMenu:
                UpdateCamera();
                UpdateMenuPrincipal();
                UpdateNoche();
                UpdateHud(false);
                UpdateSonidos();
                if (!GetBloquearPorMenuPrincipal())
                {
                    // The first start always goes through levelTransition with a reset. Later
                    // starts put the player in the portal and go to updating, where the armed
                    // transition takes over on the next update.
                    if (firstTimeInGame)
                    {                        
                        ordenarResetearTodo = true;
                        firstTimeInGame = false;
                        logicState = cLogicState.levelTransition;
                    }
                    else
                    {
                        player.PutInPortal();
                        logicState = cLogicState.updating;
                    }
                }
                break;
            // The black card fades in. The first time it is fully opaque every subsystem is reset
            // for nivelJuego, and play resumes once the card has faded out again.
            case cLogicState.levelTransition:
                UpdateCamera();
                UpdatePartidaTransicionEntreNiveles();
                // The reset order is set here: the time limit first, then the player and the
                // object pools, the terrain, the effect managers, meteors, HUD and sounds. All of
                // them read the same listaDefinicionesNivel[nivelJuego].
                if (HayQueResetear())
                {
                    InicializarPartida();
                    ResetPlayers();
                    ResetItems();
                    ResetFantasmas(false, true);
                    ResetJefeFinal();
                    ResetSpaceInvaders();
                    ResetSnakes();
                    ResetTerrain();
                    ResetOndasEnergia();
                    ResetOnomatopeyas();
                    ResetNubesToxicas();
                    ResetMeteoritos(true);
                    ResetHUD();
                    ResetSonidos();
                }
                if (!GetBloquearPorTransicion())
                {
                    logicState = cLogicState.updating;
                }
                break;
        }
        
        // The FPS counter and debug counter only advance while the engine is not locked.
        if (!dBase.Locked)
        {
            dBase.Basics.DebugCont++;
            if (this.FPSCounter != null)
            {
                FPSCounter.Update(gameTime);
            }
        }
    }

    #endregion
    #region JEFE FINAL

    private void LoadJefeFinal()
    {
        dBase.LoadingText = "JefeFianl";
        Console.WriteLine("-> Loading JefeFinal");
        JefeFinal = new cJefeFinal(dBase, dMainNode);
        Console.WriteLine("-> OK");
    }

    /// <summary>
    /// Passes the current level definition to the boss so it can set itself up for that level.
    /// </summary>
    private void ResetJefeFinal()
    {      
        JefeFinal.Reset(this.listaDefinicionesNivel[nivelJuego]);
    }

    private void UpdateJefeFinal()
    {
        JefeFinal.UpdateIA(player);
    }

    #endregion

    #region SpaceInvaders

    public void LoadSpaceInvaders()
    {
        dBase.LoadingText = "SpaceInvaders";
    }

    public void ResetSpaceInvaders()
    {
    }

    public void UpdateSpaceInvaders()
    {
    }

    #endregion

    #region Terrain

    /// <summary>
    /// Creates the terrain for the current level, centred at (512, -384) with a size of 8096 by
    /// 8096, and resets it. LoadPlayers reads its portal next, so it must run first.
    /// </summary>
    private void LoadTerrain()
    {
        dBase.LoadingText = "Terrain";
        terreno = new cTerrain2D(
            dBase,
            dMainNode,
            listaDefinicionesNivel[nivelJuego], 
            new Vector2(512, -384), 
            new Vector2(8096, 8096),
            1,
            false);

        ResetTerrain();
    }

    private void ResetTerrain()
    {
        terreno.Reset(listaDefinicionesNivel[nivelJuego]);
    }

    private void UpdateThreadedTerrain(cPlayer player)
    {
        terreno.UpdateIA(player);
    }

    public void UpdateTerrain()
    {
        UpdateThreadedTerrain(player);
    }

    #endregion

    #region Nubes Toxicas

    public void LoadNubesToxicas()
    {
        dBase.LoadingText = "Nubes Toxicas";
        manejadorNubesToxicas = new cManejadorNubesToxicas(dBase, this.dMainNode);
    }

    public void ResetNubesToxicas()
    {
        manejadorNubesToxicas.Reset();
    }

    public void UpdateNubesToxicas()
    {
        manejadorNubesToxicas.UpdateIA();
    }

    #endregion

    #region Items

    /// <summary>
    /// Fixed item pool. ResetItems retypes slots in order from the level's item1 to item10 counts,
    /// whose sum must stay within NUM_ITEMS.
    /// </summary>
    private List<cItem2D> itemList = new List<cItem2D>();

    private const int NUM_ITEMS = 22;

    private void LoadItems()
    {
        dBase.LoadingText = "Items";
        Console.WriteLine("-> Loading items");
        for (int i = 0; i < NUM_ITEMS; i++)
        {
            itemList.Add(new cItem2D(dBase, dMainNode, "Otras/planoNormal", cGenericMovable.POSICIONATOMARPORCULO2D, new Vector2(180, 180), true));
            itemList[i].CameraDependantForDrawing = true;
        }
        ResetItems();
        Console.WriteLine("-> OK");
    }

    /// <summary>
    /// Resets every item, then hands out slots one kind after another: campoFuerza for item1
    /// through vidaExtra for item10. For example counts of 1, 1 and 3 for the first three kinds
    /// fill slots 0, 1 and 2 to 4. Slots past the total keep their reset state.
    /// </summary>
    private void ResetItems()
    {
        int i;
        for (i = 0; i < itemList.Count; i++)
        {
            itemList[i].Reset();
        }

        // A running slot index shared by all ten loops. A total above the pool size would index
        // past itemList, and the indexer would throw.
        Int32 contadorItems = 0;

        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item1; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.campoFuerza);
            contadorItems++;
        }
        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item2; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.llamaPoder);
            contadorItems++;
        }
        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item3; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.manzanaVidaParcial);
            contadorItems++;
        }
        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item4; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.manzanaVidaTotal);
            contadorItems++;
        }
        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item5; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.mataFantasmas);
            contadorItems++;
        }
        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item6; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.oscurecedorParcial);
            contadorItems++;
        }
        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item7; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.oscurecedorTotal);
            contadorItems++;
        }
        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item8; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.poderDestruccion);
            contadorItems++;
        }
        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item9; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.reloj);
            contadorItems++;
        }
        for (i = 0; i < listaDefinicionesNivel[nivelJuego].defItems.item10; i++)
        {
            itemList[contadorItems].SetTipoItem(cItem2D.cTipoItem.vidaExtra);
            contadorItems++;
        }
    }

    /// <summary>
    /// Each item is handed the ghost pool, terrain, HUD and level timer along with the player.
    /// </summary>
    private void UpdateItems()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].UpdateIA(player, fantasmaList, terreno,  playerHud, temporizadorPartidaRestante);
        }
    }

    #endregion

    #region HUD

    /// <summary>
    /// Builds the countdown and counters, the heartbeat spline, HUD backgrounds, radar markers and
    /// one radar dot per pool ghost, then applies the current HUD fade. It must run after
    /// LoadFantasmas, because the dot count comes from fantasmaList.
    /// </summary>
    private void LoadHud()
    {
        dBase.LoadingText = "HUD";

        escalaPorDefectoMarcadorTiempoRestantePartida = new Vector2(30, 30);
        // The heartbeat holds at size 30, swells to 60, then returns to 30 and holds. UpdateHud
        // plays it only in the last ten units of the level time.
        splineLatidoMarcadorTiempoRestantePartida = new cSpline(dBase);
        splineLatidoMarcadorTiempoRestantePartida.AddPoint2D(escalaPorDefectoMarcadorTiempoRestantePartida, false);
        splineLatidoMarcadorTiempoRestantePartida.AddPoint2D(escalaPorDefectoMarcadorTiempoRestantePartida, false);
        splineLatidoMarcadorTiempoRestantePartida.AddPoint2D(new Vector2(60, 60), false);
        splineLatidoMarcadorTiempoRestantePartida.AddPoint2D(escalaPorDefectoMarcadorTiempoRestantePartida, false);
        splineLatidoMarcadorTiempoRestantePartida.AddPoint2D(escalaPorDefectoMarcadorTiempoRestantePartida, true);

        marcadorTiempoRestantePartida = new cCypher2D(dBase, new Vector2(525, -117), escalaPorDefectoMarcadorTiempoRestantePartida, 4, 31);
        marcadorNumeroFantasmasVivos = new cCypher2D(dBase, new Vector2(999512, -740), new Vector2(50, 50), 4, 31);
        marcadorNivelJuego = new cCypher2D(dBase, new Vector2(999512, -680), new Vector2(50, 50), 4, 31);

        fondoPasarTutorial = new cBasic2DObject(dBase, "pasarTutorial", new Vector2(790, -384), new Vector2(200, 200), 29, true);
        fondoPasarTutorial.Fading = 0;



        fondoTapaViewports = new cBasic2DObject(dBase, "tapaViewportsPlayer_1", new Vector2(512, -384), new Vector2(1024, 768), 29, true);
        fondoRadar = new cBasic2DObject(dBase, "radar_a", new Vector2(100, -620), new Vector2(200, 200), 8500, true);
        fondoHudPrincipal = new cBasic2DObject(dBase, "hudPrincipal", new Vector2(512, -384), new Vector2(1024, 768), 27, true);




        fondoMaquinaRayos = new cBasic2DObject(dBase, "fondoMaquinaRayos", new Vector2(100, -620), new Vector2(25, 25), 8501, true);
        fondoMaquinaRayos.Fading = 0;
        fondoPortalPersonajes = new cBasic2DObject(dBase, "fondoPortalPersonajes", new Vector2(100, -620), new Vector2(25, 25), 8501, true);
        fondoPortalPersonajes.Fading = 0;
        fondoMaquinaDestruccionRojos = new cBasic2DObject(dBase, "fondoMaquinaDestruccionRojos", new Vector2(100, -620), new Vector2(25, 25), 8501, true);
        fondoMaquinaDestruccionRojos.Fading = 0;

        playerHud = new cHud(dBase);



        // Each dot starts with a blue ghost frame. UpdateHud copies the matching ghost's current
        // texture onto it on every update.
        for (int i = 0; i < fantasmaList.Count; i++)
        {
            miniFantasmaList.Add(new cBasic2DObject(dBase, "FantasmaAzul_HaciaAbajo_0000", new Vector2(0, 0), new Vector2(20, 20), 8502 + i, true));
        }

        SetHudFading();
    }

    /// <summary>
    /// Copies fadingHud to every HUD element, then hides parts that do not apply. The tutorial hint
    /// is hidden from index 6 on and in test mode. Radar markers are hidden when the level has no
    /// charging station or no red machine, and the portal marker is hidden in survivor levels.
    /// </summary>
    private void SetHudFading()
    {
        marcadorTiempoRestantePartida.Fading = fadingHud;
        marcadorNumeroFantasmasVivos.Fading = fadingHud;
        marcadorNivelJuego.Fading = fadingHud;

        fondoTapaViewports.Fading = fadingHud;
        fondoRadar.Fading = fadingHud;
        fondoHudPrincipal.Fading = fadingHud;

        fondoPasarTutorial.Fading = fadingHud;
        if (nivelJuego >= 6)
        {
            fondoPasarTutorial.Fading = 0;
        }
        if (sectorPruebas)
        {
            fondoPasarTutorial.Fading = 0;
        }

        // The index check guards the lookup, because nivelJuego can equal Count after the last
        // level.
        if (nivelJuego < listaDefinicionesNivel.Count)
        {
            if (listaDefinicionesNivel[nivelJuego].defElementos.estacionCarga > 0)
            {
                fondoMaquinaRayos.Fading = fadingHud;
            }
            else
            {
                fondoMaquinaRayos.Fading = 0;
            }

            if (listaDefinicionesNivel[nivelJuego].defElementos.ghostMachine > 0)
            {
                fondoMaquinaDestruccionRojos.Fading = fadingHud;
            }
            else
            {
                fondoMaquinaDestruccionRojos.Fading = 0;
            }

            switch (listaDefinicionesNivel[nivelJuego].defNivel.tipoNivel)
            {
                case cDefNivel.NIVEL_NORMAL: // Conseguir elementos       Conseguir todos los fantasmas y si se queda solo aparece un elemento porque nunca encuentra los felementos en el nivel
                    fondoPortalPersonajes.Fading = fadingHud;
                    break;
                case cDefNivel.NIVEL_SURVIVOR: // Supervivencia    
                    fondoPortalPersonajes.Fading = 0;
                    break;
                case cDefNivel.NIVEL_CARRERA: // Carrera  
                    fondoPortalPersonajes.Fading = fadingHud;
                    break;
                case cDefNivel.NIVEL_DEFENDER_ZONA: // Defender la zona 
                    fondoPortalPersonajes.Fading = fadingHud;
                    break;
                case cDefNivel.NIVEL_ELIMINAR_BOSS: // Eliminar al JefeFinal
                    fondoPortalPersonajes.Fading = fadingHud;
                    break;
                case cDefNivel.NIVEL_METEORITOS: // Metoros
                    fondoPortalPersonajes.Fading = fadingHud;
                    break;
            }  
        }
        else
        {
            // Past the last level every marker follows the HUD fade.
            fondoMaquinaRayos.Fading = fadingHud; 
            fondoPortalPersonajes.Fading = fadingHud;
            fondoMaquinaDestruccionRojos.Fading = fadingHud;
        }

        playerHud.SetGlobalFading(fadingHud);

        // Indexed by the ghost pool, which is the same size as the dot list built in LoadHud.
        for (int i = 0; i < fantasmaList.Count; i++)
        {
            miniFantasmaList[i].Fading = fadingHud;
        }
    }

    /// <summary>
    /// Places the radar and turns each tracked world position into a radar point: radar position
    /// plus 200 times the position divided by the terrain size. For example, a world position of
    /// (4048, -2024) on an 8096 terrain gives an offset of (100, -50) from (840, -580).
    /// </summary>
    private void HudControlByPlayerNumber()
    {
        fondoRadar.Position2D = new Vector2(840, -580);
        fondoTapaViewports.TextureName = "tapaViewportsPlayer_1";

        playerHud.Activate();

        fondoMaquinaRayos.Position2D = fondoRadar.Position2D + 200 * (terreno.RayMachine.Position2D / terreno.Scale2D);
        fondoPortalPersonajes.Position2D = fondoRadar.Position2D + 200 * (terreno.PortalPersonaje.Position2D / terreno.Scale2D);
        fondoMaquinaDestruccionRojos.Position2D = fondoRadar.Position2D + 200 * (terreno.GhostMachine.Position2D / terreno.Scale2D);
    }

    /// <summary>
    /// Clears the HUD item slot and turns the night layer on only when the level's horaDelDia is 1.
    /// </summary>
    public void ResetHUD()
    {
        playerHud.DesactivateItem();
        if (listaDefinicionesNivel[nivelJuego].defNivel.horaDelDia == 1)
        {
            playerHud.ActivarCapaNocturna();
        }
        else
        {
            playerHud.DesactivarCapaNocturna();
        }
    }

    /// <summary>
    /// With active set, the HUD fades in and all counters, radar dots and markers are refreshed
    /// from the current state. With active clear, it only fades out. In both cases SetHudFading
    /// applies the result, and the night layer is forced off while a menu entry is highlighted.
    /// </summary>
    private void UpdateHud(bool active)
    {
        if (active)
        {
            // Raises opacity by FSpeed/1000 per call, capped at 1.
            fadingHud += dBase.FSpeed / 1000;
            if (fadingHud >= 1)
            {
                fadingHud = 1;
            }

            // Strictly between 0 and 10 units left, the countdown beats in red. Otherwise it is
            // white at base size, and the heartbeat restarts so the next warning begins from the
            // start.
            if (temporizadorPartidaRestante.ActualTime < 10 && temporizadorPartidaRestante.ActualTime > 0)
            {
                splineLatidoMarcadorTiempoRestantePartida.Update(6);
                marcadorTiempoRestantePartida.Scale2D = splineLatidoMarcadorTiempoRestantePartida.GetActualPoint2D();
                marcadorTiempoRestantePartida.SetFontStyle("60_rojo");
            }
            else
            {
                splineLatidoMarcadorTiempoRestantePartida.Restart();
                marcadorTiempoRestantePartida.Scale2D = escalaPorDefectoMarcadorTiempoRestantePartida;
                marcadorTiempoRestantePartida.SetFontStyle("60_blanco");
            }

            // The time left is truncated for display, so 9.7 shows as 9.
            marcadorTiempoRestantePartida.SetValue((Int32)temporizadorPartidaRestante.ActualTime);

            this.marcadorNumeroFantasmasVivos.SetValue(numeroFantasmasVivos);
            this.marcadorNivelJuego.SetValue(nivelJuego);

            this.playerHud.UpdateIA(player, true, player.PuntosObtenidosEnJuego, fondoRadar, terreno, numeroFantasmasVivos);

            // Each dot mirrors ghost i's position, scaled onto the radar, and its current frame.
            for (int i = 0; i < miniFantasmaList.Count; i++)
            {
                miniFantasmaList[i].Position2D = fondoRadar.Position2D + 200 * (fantasmaList[i].Position2D / terreno.Scale2D);
                miniFantasmaList[i].TextureName = fantasmaList[i].TextureName;
            }
            HudControlByPlayerNumber();

        }
        else
        {
            fadingHud -= dBase.FSpeed / 1000;
            if (fadingHud <= 0)
            {
                fadingHud = 0;
            }
        }
        SetHudFading();

        // Runs last, so the night layer stays off on the menu even if a reset turned it on.
        if (accionMenuPrincipal == cAccionMenuPrincipal.iniciar || 
            accionMenuPrincipal == cAccionMenuPrincipal.salir || 
            accionMenuPrincipal == cAccionMenuPrincipal.versus)
        {
            playerHud.DesactivarCapaNocturna();
        }
    }

    #endregion

    #region Onomatopeyas

    public void LoadOnomatopeyas()
    {
        dBase.LoadingText = "Onomatopeyas";
        manejadorOnomatopeyas = new cManejadorOnomatopeyas(dBase, this.dMainNode);
    }

    public void ResetOnomatopeyas()
    {
        manejadorOnomatopeyas.Reset();
    }

    public void UpdateOnomatopeyas()
    {
        manejadorOnomatopeyas.UpdateIA();
    }

    #endregion

    #region OndasEnergia

    public void LoadOndasEnergia()
    {
        dBase.LoadingText = "Ondas Energia";
        Console.WriteLine("-> Loading ondas energia");
        // The wave manager is given the boss, so LoadJefeFinal must come first in LoadList.
        this.manejadorOndasEnergia = new cManejadorOndasEnergia(this.dBase, this.dMainNode, this.JefeFinal);
        Console.WriteLine("-> OK");
    }

    public void ResetOndasEnergia()
    {
        this.manejadorOndasEnergia.Reset();
    }

    public void UpdateOndasEnergia()
    {
        // A wave that has just started shakes the camera and flashes the HUD once, before the
        // manager updates.
        if (this.manejadorOndasEnergia.OndaRecienActivada)
        {
            NewCameraConvulsionParaTodos();
        }
        this.manejadorOndasEnergia.UpdateIA();
    }

    #endregion

    #region Noche

    private void LoadNoche()
    {
    }

    private void UpdateNoche()
    {
    }

    #endregion

    #region CargarLogos

    /// <summary>
    /// Prepares the intro: it turns the sequence on, starts at the first logo, and creates the
    /// logo, story, overlay and loading backgrounds. The story images are loaded through content
    /// manager 3, which the terminando step unloads as a whole.
    /// </summary>
    public void LoadLogosJuego()
    {
        this.mostrarLogosJuego = true;
        // The intro backgrounds are freed after loading only when the intro has actually been
        // shown.
        this.quitarFondosLogosDeMemoria = this.mostrarLogosJuego;
        this.temporizadorLogosEnPantalla = new cTimer(this.dBase);
        this.temporizadorLogosEnPantalla.ActualTime = this.tiempoLogosEnPantalla;
        this.estadosLogosJuego = cEstadosLogosJuego.mostrandoLogo1;

        fondoOscuro = new cBasic2DObject(dBase, "fondoOscurecedorLogos", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 10, true);

        this.tiempoLogosEnPantalla = 0;
        // Switches to content manager 3 for the intro images and back to 0 at the end, so later
        // loads go to the default manager.
        dBase.ActiveContentManager = 3;
        fondoLogo1 = new cBasic2DObject(dBase, "png_intro1", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 12, true);
        fondoLogo2 = new cBasic2DObject(dBase, "png_intro2", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 13, true);

        fondoHistoria1 = new cBasic2DObject(dBase, "_PNG/Historia/historia1", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 14, false);
        fondoHistoria2 = new cBasic2DObject(dBase, "_PNG/Historia/historia2", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 15, false);
        fondoHistoria3 = new cBasic2DObject(dBase, "_PNG/Historia/historia3", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 16, false);
        fondoHistoria4 = new cBasic2DObject(dBase, "_PNG/Historia/historia4", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 17, false);
        fondoHistoria5 = new cBasic2DObject(dBase, "_PNG/Historia/historia5", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 18, false);
        fondoHistoria6 = new cBasic2DObject(dBase, "_PNG/Historia/historia6", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 19, false);
        fondoOscurecedorHistoria = new cBasic2DObject(dBase, "fondoOscurecedorLogos", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 20, true);

        fondoCargando = new cBasic2DObject(dBase, "negro", new Vector2(512, -384), new Vector2(1024, 768), cGenericMovable.MAX_RQG - 21, true);
        dBase.ActiveContentManager = 0;

        if (!mostrarLogosJuego)
        {
            fondoLogo1.Fading = 0;
            fondoLogo2.Fading = 0;
            fondoCargando.Fading = 0;
            fondoOscuro.Fading = 0;
            OcultarHistorias();
            CargarPlayerTextures1();
            CargarPlayerTextures2();
            CargandoExplicaciones();
            CargandoFuentesYHud();
            CargandoItems();
        }
    }

    /// <summary>
    /// Lets callers see whether the intro is still running.
    /// </summary>
    public bool MostrarLogosJuego
    {
        get { return this.mostrarLogosJuego; }
    }

    /// <summary>
    /// Fades the loading screen one step and reports when it is fully gone. The toUpdating step
    /// calls it until it returns true.
    /// </summary>
    public bool QuitarFondoCargando()
    {
        fondoCargando.DecrementarFading(1);
        return fondoCargando.Fading <= 0;
    }

    /// <summary>
    /// Hides every story page and the story overlay at once.
    /// </summary>
    public void OcultarHistorias()
    {
        fondoOscurecedorHistoria.Fading = 0;
        fondoHistoria1.Fading = 0;
        fondoHistoria2.Fading = 0;
        fondoHistoria3.Fading = 0;
        fondoHistoria4.Fading = 0;
        fondoHistoria5.Fading = 0;
        fondoHistoria6.Fading = 0;
    }

    /// <summary>
    /// Moves the intro one step per call. Each logo step waits for its timer, clears the dark
    /// overlay, loads a batch of textures while the logo is visible and darkens again. Story pages
    /// wait for a button, and the final steps clear the overlays and unload the intro content.
    /// </summary>
    public void UpdateLogosJuego()
    {
        if (this.mostrarLogosJuego)
        {
            switch (estadosLogosJuego)
            {
                case cEstadosLogosJuego.mostrandoLogo1:
                    if (temporizadorLogosEnPantalla.GetZero())
                    {
                        fondoOscuro.DecrementarFading(1);
                    }
                    // Once the overlay is clear over the first logo, the player and explanation
                    // textures are loaded. Any load pause happens behind a still image.
                    if (fondoOscuro.Fading <= 0)
                    {
                        CargarPlayerTextures1();
                        CargarPlayerTextures2();
                        CargandoExplicaciones();
                        estadosLogosJuego = cEstadosLogosJuego.oscureciendoHacia1;
                    }
                    break;
                // Darkens fully before swapping in the loading image and dropping the first logo,
                // so the swap is hidden.
                case cEstadosLogosJuego.oscureciendoHacia1:
                    fondoOscuro.IncrementarFading(1);
                    if (fondoOscuro.Fading >= 1)
                    {
                        fondoCargando.TextureName = "fondoCargando_a";
                        fondoLogo1.Fading = 0;
                        temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;

                        estadosLogosJuego = cEstadosLogosJuego.mostrandoLogo2;
                    }
                    break;
                case cEstadosLogosJuego.mostrandoLogo2:
                    if (temporizadorLogosEnPantalla.GetZero())
                    {
                        fondoOscuro.DecrementarFading(1);
                    }
                    // Fonts, HUD cards and item textures are loaded during the second logo.
                    // LoadList needs them before it builds the menu, HUD and items.
                    if (fondoOscuro.Fading <= 0)
                    {
                        CargandoFuentesYHud();
                        CargandoItems();
                        estadosLogosJuego = cEstadosLogosJuego.oscureciendoHacia2;
                    }
                    break;
                case cEstadosLogosJuego.oscureciendoHacia2:
                    fondoOscuro.IncrementarFading(1);
                    if (fondoOscuro.Fading >= 1)
                    {
                        fondoLogo2.Fading = 0;
                        temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;

                        estadosLogosJuego = cEstadosLogosJuego.mostrandoHistoria1;
                    }
                    break;
                case cEstadosLogosJuego.mostrandoHistoria1:
                    // Loops the last scenario track, sonido_musica7, for the story pages.
                    this.listaSonidosEscenario[this.listaSonidosEscenario.Count - 1].DoLoop();
                    fondoOscuro.DecrementarFading(1);
                    if (fondoOscuro.Fading <= 0)
                    {
                        // On each page, B or Enter skips the rest of the story, and A or Backspace
                        // goes to the next page. Input is accepted only once the previous layer
                        // has fully faded.
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_ENTER, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_B, true))
                        {
                            temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;
                            estadosLogosJuego = cEstadosLogosJuego.haciaMostrandoCargando;
                        }
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                        {
                            estadosLogosJuego = cEstadosLogosJuego.mostrandoHistoria2;
                        }
                    }
                    break;
                // Each later page first fades out the page before it, then reads the same skip and
                // next buttons.
                case cEstadosLogosJuego.mostrandoHistoria2:
                    fondoHistoria1.DecrementarFading(1);
                    if (fondoHistoria1.Fading <= 0)
                    {
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_ENTER, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_B, true))
                        {
                            temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;
                            estadosLogosJuego = cEstadosLogosJuego.haciaMostrandoCargando;
                        }
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                        {
                            estadosLogosJuego = cEstadosLogosJuego.mostrandoHistoria3;
                        }
                    }
                    break;
                case cEstadosLogosJuego.mostrandoHistoria3:
                    fondoHistoria2.DecrementarFading(1);
                    if (fondoHistoria2.Fading <= 0)
                    {
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_ENTER, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_B, true))
                        {
                            temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;
                            estadosLogosJuego = cEstadosLogosJuego.haciaMostrandoCargando;
                        }
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                        {
                            estadosLogosJuego = cEstadosLogosJuego.mostrandoHistoria4;
                        }
                    }
                    break;
                case cEstadosLogosJuego.mostrandoHistoria4:
                    fondoHistoria3.DecrementarFading(1);
                    if (fondoHistoria3.Fading <= 0)
                    {
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_ENTER, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_B, true))
                        {
                            temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;
                            estadosLogosJuego = cEstadosLogosJuego.haciaMostrandoCargando;
                        }
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                        {
                            temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;
                            estadosLogosJuego = cEstadosLogosJuego.mostrandoHistoria5;
                        }
                    }
                    break;
                case cEstadosLogosJuego.mostrandoHistoria5:
                    fondoHistoria4.DecrementarFading(1);
                    if (fondoHistoria4.Fading <= 0)
                    {
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_ENTER, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_B, true))
                        {
                            temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;
                            estadosLogosJuego = cEstadosLogosJuego.haciaMostrandoCargando;
                        }
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                        {
                            estadosLogosJuego = cEstadosLogosJuego.mostrandoHistoria6;
                        }
                    }
                    break;
                // On the last page both buttons lead to the loading step.
                case cEstadosLogosJuego.mostrandoHistoria6:
                    fondoHistoria5.DecrementarFading(1);
                    if (fondoHistoria5.Fading <= 0)
                    {
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_ENTER, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_B, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_B, true))
                        {
                            temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;
                            estadosLogosJuego = cEstadosLogosJuego.haciaMostrandoCargando;
                        }
                        if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true) ||
                            dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true))
                        {
                            temporizadorLogosEnPantalla.ActualTime = tiempoLogosEnPantalla;
                            estadosLogosJuego = cEstadosLogosJuego.haciaMostrandoCargando;
                        }
                    }
                    break;
                // Hides every story page at once, then fades the story overlay before moving on.
                case cEstadosLogosJuego.haciaMostrandoCargando:
                    fondoHistoria1.Fading = 0;
                    fondoHistoria2.Fading = 0;
                    fondoHistoria3.Fading = 0;
                    fondoHistoria4.Fading = 0;
                    fondoHistoria5.Fading = 0;
                    fondoHistoria6.Fading = 0;
                    if (fondoHistoria1.Fading <= 0 && fondoHistoria2.Fading <= 0 && fondoHistoria3.Fading <= 0 && fondoHistoria4.Fading <= 0 && fondoHistoria5.Fading <= 0 && fondoHistoria6.Fading <= 0)
                    {
                        fondoOscurecedorHistoria.DecrementarFading(1);
                        if(fondoOscurecedorHistoria.Fading <= 0)
                        {
                            estadosLogosJuego = cEstadosLogosJuego.mostrandoCargando;
                        }
                    }
                    break;
                // Waits for the intro timer and the dark overlay before ending the sequence.
                case cEstadosLogosJuego.mostrandoCargando:
                    if (temporizadorLogosEnPantalla.GetZero())
                    {
                        fondoOscuro.DecrementarFading(1);
                    }
                    if (fondoOscuro.Fading <= 0)
                    {
                        estadosLogosJuego = cEstadosLogosJuego.terminando;
                    }
                    break;
                // Unloads everything held by content manager 3, the story images, then clears
                // mostrarLogosJuego so Update goes on to loading.
                case cEstadosLogosJuego.terminando:
                    dBase.ActiveContentManager = 3;
                    dBase.ContentManager.Unload();
                    dBase.ActiveContentManager = 0;
                    this.mostrarLogosJuego = false;
                    break;
            }
            // The intro timer ticks once per call while the intro runs.
            temporizadorLogosEnPantalla.Update();
        }
    }

    #endregion

    #region Snakes

    public void LoadSnakes()
    {
        dBase.LoadingText = "Snakes";
    }

    public void ResetSnakes()
    {
    }

    public void UpdateSnakes()
    {
    }

    #endregion

    #region transicion entre niveles

    /// <summary>
    /// Creates the level-transition card: a black backdrop, an explanation image loaded through
    /// content manager 2, and two digit indicators. The card starts hidden and no reset is
    /// requested.
    /// </summary>
    private void LoadTransicionEntreNiveles()
    {
        dBase.LoadingText = "LevelTransition";
        Console.WriteLine("-> Loading levelTransition");

        temporizadorTransicionEntreNiveles = new cTimer(this.dBase);
        // The very large start value keeps the card up until a button press sets the timer to
        // zero.
        temporizadorTransicionEntreNiveles.ActualTime = 200000;

        fondoTransicionEntreNiveles = new cBasic2DObject(this.dBase, "negro", new Vector2(512, -384), new Vector2(1024, 768), 9000, true);
        fondoTransicionEntreNiveles.Fading = 0;

        dBase.ActiveContentManager = 2;
        fondoExplicacionNivel = new cBasic2DObject(this.dBase, "_PNG/explicaciones/explicacion_nivel_1", new Vector2(512, -384), new Vector2(512, 512), 9001,  false);
        fondoExplicacionNivel.Fading = 0;
        dBase.ActiveContentManager = 0;

        indicadorNivelActual = new cCypher2D(dBase, new Vector2(470, -164), new Vector2(40, 40), 4, 9002);
        indicadorNivelActual.Fading = 0;

        indicadorSectorActual = new cCypher2D(dBase, new Vector2(720, -164), new Vector2(40, 40), 4, 9002);
        indicadorSectorActual.Fading = 0;

        ordenarResetearTodo = false;

        Console.WriteLine("-> OK");
    }

    /// <summary>
    /// Arms the transition and points the explanation image at the current level, with numbering
    /// from 1, so level 0 shows "explicacion_nivel_1". Content manager 2 is unloaded first, so the
    /// previous level's image is freed before the new name is set.
    /// </summary>
    private void ActivarTransicionEntreNiveles()
    {
        temporizadorTransicionEntreNiveles.ActualTime = 200000;
        dBase.ActiveContentManager = 2;
        dBase.ContentManager.Unload();
        this.fondoExplicacionNivel.TextureName = "_PNG/explicaciones/explicacion_nivel_" + (nivelJuego + 1).ToString();
        
        dBase.ActiveContentManager = 0;
    }

    /// <summary>
    /// True while the timer still runs or the card is still visible. Update stays in
    /// levelTransition until the card has fully faded out.
    /// </summary>
    private bool GetBloquearPorTransicion()
    {
        if (!temporizadorTransicionEntreNiveles.GetZero() || fondoExplicacionNivel.Fading > 0 )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true exactly once per transition: the first time the card is fully opaque after
    /// ordenarResetearTodo was set.
    /// </summary>
    private bool HayQueResetear()
    {
        if (ordenarResetearTodo && fondoExplicacionNivel.Fading >= 1)
        {
            ordenarResetearTodo = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the card. B or Backspace ends the wait, but only once the card is fully shown. The card
    /// fades in while the timer runs and out once it is zero. The backdrop and indicators follow
    /// the card's fade.
    /// </summary>
    private void UpdatePartidaTransicionEntreNiveles()
    {
        if (dBase.Input.GetPushed(cInput.cPushable.KEY_BACKSPACE, true) ||
                dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_B, true) ||
                dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_B, true) ||
                dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_B, true) ||
                dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_B, true))
        {
            // Requiring full opacity stops the press that armed the transition from skipping it at
            // once.
            if (this.fondoExplicacionNivel.Fading >= 1)
            {
                this.temporizadorTransicionEntreNiveles.ActualTime = 0;
            }
        }

        if (temporizadorTransicionEntreNiveles.GetZero())
        {
            fondoExplicacionNivel.DecrementarFading(1);
        }
        else
        {
            fondoExplicacionNivel.IncrementarFading(1);
        }
        // The black backdrop follows the explanation card exactly, so the reset in levelTransition
        // happens behind full black.
        fondoTransicionEntreNiveles.Fading = fondoExplicacionNivel.Fading;
        indicadorNivelActual.Fading = fondoExplicacionNivel.Fading;
        // The two indicators show nivelJuego / 7 + 1 and nivelJuego % 7 + 1. For example level 9
        // shows 2 and 3.
        indicadorNivelActual.SetValue(nivelJuego / 7 + 1);
        indicadorSectorActual.Fading = fondoExplicacionNivel.Fading;
        indicadorSectorActual.SetValue(nivelJuego % 7 + 1);

        temporizadorTransicionEntreNiveles.Update();
    }

    #endregion
}
