/*
 * Runs one player character, advanced by one call to UpdateIA per tick. While the player is alive
 * and not stunned, it reads the control scheme into a direction, moves, fires the aspirator,
 * attacks and spends stamina. It then picks the animation and looping sounds, and samples the
 * terrain collision mask, which can start a spline-driven bounce back from the wall. A running
 * stun timer diverts the tick to the stunned handler, and zero life diverts it to a randomly
 * chosen death animation held for two seconds. The flame and force-field timers pin life to a
 * stored snapshot and show an overlay, and a half-second timer after creation keeps sounds and
 * damage reactions silent. Restore clears the per-tick input flags after every living tick, so
 * direction and movement never carry over to the next one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


public class cPlayer : cAnimation2D
{

    /// <summary>
    /// Queried in UpdateIA; standing in an active cloud costs 5 life each time
    /// TemporizadorEntreCambios reaches zero, and it is then reloaded to half a second.
    /// </summary>
    private cManejadorNubesToxicas manejadorNubesToxicas;

    /// <summary>
    /// Used only by ActivarRebote to spawn the "boing" onomatopoeia at the point of collision.
    /// </summary>
    private cManejadorOnomatopeyas manejadorOnomatopeyas;

    /// <summary>
    /// Added to Position2D before the collision mask is sampled, so the mask is read at a point
    /// shifted by -64 on Y from the sprite position.
    /// </summary>
    protected Vector2 desfaseColision;
    /// <summary>
    /// X is the rest speed that Restore sets, Y is the walking speed that Move applies, and Z is
    /// the running speed chosen when a left stick passes 0.8.
    /// </summary>
    protected Vector3 limitesVelocidad;
    /// <summary>
    /// Frame ranges into the character sheet, assigned in the constructor; ControlMovement and
    /// GestionarMuerte switch AnimationLimits among them by reference.
    /// </summary>
    protected animLimits animacionParado;
    protected animLimits animacionAturdido;
    protected animLimits animacionAndando;
    protected animLimits animacionCorriendo;
    protected animLimits animacionAtacando;
    protected animLimits animacionMuriendoDesintegrado;
    protected animLimits animacionMuriendoCayendo;
    protected animLimits animacionParadoDisparando;
    protected animLimits animacionDispararAndando;
    protected animLimits animacionDispararCorriendo;
    /// <summary>
    /// The death range chosen at random by GestionarMuerte; Muerto and MuertoParaPuntuar compare
    /// AnimationLimits against this reference.
    /// </summary>
    private animLimits animacionMuriendoActivadaActual;
    /// <summary>
    /// Starts at 3 and is only read or written through NumeroVidasPlayers; nothing in this class
    /// decrements it.
    /// </summary>
    private int numeroVidasPlayers;
    private int puntosObtenidosEnJuego;

    private string namePersonaje;

    /// <summary>
    /// Never reassigned in this class, so a hit on the 255 red mask always bounces the player
    /// toward the screen centre.
    /// </summary>
    private bool reboteEnBaseAEscenario = true;
    private float velocidadActual;
    /// <summary>
    /// The displacement ControlMovement adds to the position this tick; Restore and ActivarRebote
    /// zero it, so it never outlives a living tick.
    /// </summary>
    private Vector2 acumuladoMovimiento;
    /// <summary>
    /// Three-point path built by ActivarRebote; its XY is added to the position on each bounce tick
    /// and its Z scales the sprite.
    /// </summary>
    private cSpline splineRebote;
    private bool reboteActivado;
    private Vector2 direccionReboteActual;
    /// <summary>
    /// Per-tick input flags set by GestionarEstadoNormal and cleared by Restore; ataca is the
    /// exception and survives until the attack animation reaches its end.
    /// </summary>
    private bool seMueve;
    private bool corre;
    private bool ataca;
    private bool activarItem;
    /// <summary>
    /// When false, UpdateIA skips all gameplay and only forces Fading to 0.
    /// </summary>
    private bool activeChar;

    /// <summary>
    /// While it holds time, UpdateIA runs GestionarAturdido instead of GestionarEstadoNormal, so no
    /// input is read.
    /// </summary>
    private cTimer temporizadorAturdido;
    /// <summary>
    /// Appended to namePersonaje to pick the texture, so a character named "p" facing up draws
    /// "p_haciaArriba".
    /// </summary>
    private string prefijoPosicionamiento;
    private Vector2 direccionPersonaje;
    /// <summary>
    /// When true, CalcularDireccion replays the last direction and prefix instead of the input.
    /// </summary>
    private bool mantenerDireccion;
    private Vector2 ultimaDireccionPersonaje;
    private string ultimoPrefijoPosicionamiento;
    /// <summary>
    /// Spawn point taken from the constructor; PutInPortal, called by Reset, moves the player back
    /// here.
    /// </summary>
    private Vector2 posicionOriginalPortal;
    /// <summary>
    /// Cleared at the start of every normal tick and set only when the aspirator accepts a shot; it
    /// picks the shooting variants of the animations.
    /// </summary>
    private bool disparando;
    /// <summary>
    /// Set to 2 when a death animation starts; Muerto stays false until it has counted down to
    /// zero.
    /// </summary>
    private cTimer temporizadorPorMuerte;
    private cAspirador aspirador;
    /// <summary>
    /// Passed to NewDisparo: (100,100) while running, (40,40) otherwise, and (0,0) whenever the
    /// input is diagonal.
    /// </summary>
    private Vector2 offsetAspirador;
    /// <summary>
    /// Raised when an energy wave is released with button 8 and lowered by Reset; other code may
    /// also clear it through the property.
    /// </summary>
    private bool explosionado;
    /// <summary>
    /// Full-screen red overlay sized 1024x768 and centred at (512,-384); it jumps to 0.6 opacity on
    /// damage and fades by one step per tick.
    /// </summary>
    private cBasic2DObject hudGolpeRecibido;
    /// <summary>
    /// Life at the last damage reaction; a drop below it counts as a hit, and standing in the
    /// portal restores life to it, undoing damage taken there.
    /// </summary>
    private float ultimoPorcentajeVida;
    private cMovable3D movableTargetUltimo;
    /// <summary>
    /// Flame overlay, its remaining time and the life value it pins the player to while it runs;
    /// the three fields below do the same for the force field.
    /// </summary>
    private cAnimation2D fondoLlamaPoder;
    private cTimer temporizadorPlayersConLlamaPoder;
    private float vidaPlayersAntesDeLlamaPoderActivado;
    private cAnimation2D fondoCampoDeFuerza;
    private cTimer temporizadorPlayersConCampoDeFuerza;
    private float vidaPlayersAntesDeCampoDeFuerzaActivado;


    /// <summary>
    /// Chooses which control set GetControlPushedBySkemaIndex reads for this player's buttons 1 to
    /// 11.
    /// </summary>
    private cBasics.cControlSkemaType controlSkemaType;
    private Vector2 movimientoActual;
    /// <summary>
    /// Position before this tick's move; ActivarRebote snaps back to it, so a bounce starts from
    /// the last spot that had not hit the mask.
    /// </summary>
    private Vector2 PosicionAnterior;
    private Vector2 PosicionActual;
    private float reboteMaximo;
    private float alturaRebote;
    private Vector3 offsetRebote;
    /// <summary>
    /// Scratch values for shooting: force marks a button 6 shot, and the vectors compute where a
    /// held target is pulled to.
    /// </summary>
    private bool force;
    private Vector2 tPos;
    private Vector2 destPos;
    private Vector2 newPos;
    private Vector2 cDir;
    /// <summary>
    /// Refreshed on every normal tick by InPortal; while true, shooting is blocked and life is
    /// restored to ultimoPorcentajeVida.
    /// </summary>
    private bool personajeEnPortal = true;
    /// <summary>
    /// Its three control points are all (1,1); its 2D point multiplies the per-tick pull applied to
    /// a held target.
    /// </summary>
    private cSpline splineMovimientoViolento;
    /// <summary>
    /// Collision results for this tick; any one of the three starts a bounce, and which ones are
    /// set chooses its direction.
    /// </summary>
    private bool reboteForzadoPorColisionManual;
    private bool rebotePorMascaraDeColorHaciaCentro;
    private bool rebotePorMascaraDeColorHaciaDireccionpersonaje;
    /// <summary>
    /// Reload warning that fades in while the aspirator has no ray charge left and fades out
    /// otherwise.
    /// </summary>
    private cBasic2DObject fondoAvisoHayQueRecargar;
    /// <summary>
    /// Grace period set to 0.5 in the constructor; until it reaches zero, sounds are gated,
    /// ResetSounds runs on every update and hits trigger no reaction.
    /// </summary>
    private cTimer temporizadorAntesDePrimeraActualizacion;
    private cSound sonido_protagonistaAndando;
    private cSound sonido_protagonistaCorriendo;
    private cSound sonido_protagonistaAgotado;
    private cSound sonido_protagonistaAPuntoDeMorir;
    private cSound sonido_protagonistaDolorido1;
    private cSound sonido_protagonistaDolorido2;
    private cSound sonido_protagonistaGolpeando;
    private cSound sonido_protagonistaMuerte_1;
    private cSound sonido_protagonistaMuerte_2;
    private cSound sonido_protagonistaRebotando;
    private cSound sonido_protagonistaRespirando;
    private cSound sonido_protagonistaSiendoGolpeado_1;
    private cSound sonido_protagonistaSiendoGolpeado_2;

    //Constructores
    public cPlayer(cBase baseVariable, SceneNode mainNode, cManejadorOnomatopeyas manejadorOnomatopeyas,
        cManejadorNubesToxicas manejadorNubesToxicas,
        int playerIndex, string malla, string name, cBasics.cControlSkemaType skema, Vector2 pos, Vector2 sca) :
        base(baseVariable, mainNode, malla, name + "_haciaAbajo", new animLimits(0, 0, 0), pos, sca, 1, true)
    {
        // The base call loads the name + "_haciaAbajo" texture; the name is kept so UpdateIA can
        // rebuild the texture name from the facing prefix.
        namePersonaje = name;

        DictIndex = 1;

        this.manejadorOnomatopeyas = manejadorOnomatopeyas;
        this.manejadorNubesToxicas = manejadorNubesToxicas;
        numeroVidasPlayers = 3;
        controlSkemaType = skema;
        posicionOriginalPortal = pos;

        activeChar = true;

        // Starts invisible; Reset at the end of the constructor sets Fading to 1 only if the
        // object is active.
        Fading = 0;

        desfaseColision = new Vector2(0.0f, -64.0f);

        // Rest speed 0, walking 0.2 and running 0.5; the player starts at rest.
        limitesVelocidad = new Vector3(0, 0.2f, 0.5f);
        velocidadActual = limitesVelocidad.X;

        seMueve = false;
        corre = false;
        ataca = false;
        activarItem = false;

        prefijoPosicionamiento = "haciaAbajo";
        direccionPersonaje = Vector2.Zero;

        mantenerDireccion = false;
        ultimaDireccionPersonaje = direccionPersonaje;
        ultimoPrefijoPosicionamiento = prefijoPosicionamiento;

        acumuladoMovimiento = Vector2.Zero;

        temporizadorAturdido = new cTimer(dBase);

        splineRebote = new cSpline(dBase);

        reboteActivado = false;

        temporizadorPorMuerte = new cTimer(dBase);

        // Consecutive ranges cover frames 0 to 161 of one sheet; the running and attacking ranges
        // use twice the third value of the others.
        animacionDispararAndando = new animLimits(0, 15, 20);
        animacionAndando = new animLimits(16, 31, 20);
        animacionDispararCorriendo = new animLimits(32, 56, 20 * 2);
        animacionCorriendo = new animLimits(57, 81, 20 * 2);
        animacionAtacando = new animLimits(82, 93, 20 * 2);
        animacionAturdido = new animLimits(94, 103, 20);
        animacionMuriendoDesintegrado = new animLimits(104, 122, 20);
        animacionMuriendoCayendo = new animLimits(123, 135, 20);
        animacionParadoDisparando = new animLimits(136, 148, 20);
        animacionParado = new animLimits(149, 161, 20);

        // Gives MuertoParaPuntuar a valid reference to compare against before any death has
        // happened.
        animacionMuriendoActivadaActual = animacionMuriendoDesintegrado;

        explosionado = false;

        aspirador = new cAspirador(dBase, dMainNode);
        aspirador.Active = true;

        // Three identical points, so the pull factor this spline yields along its curve is drawn
        // from (1,1).
        splineMovimientoViolento = new cSpline(dBase);
        splineMovimientoViolento.AddPoint2D(new Vector2(1, 1), false);
        splineMovimientoViolento.AddPoint2D(new Vector2(1, 1), false);
        splineMovimientoViolento.AddPoint2D(new Vector2(1, 1), true);

        // Snapshot taken before Reset; Reset overwrites it with 100 anyway.
        ultimoPorcentajeVida = PorcentajeVida;
        hudGolpeRecibido = new cBasic2DObject(dBase, "rojo_a",
                new Vector2(1024 / 2, -768 / 2), new Vector2(1024, 768), 15, true);
        hudGolpeRecibido.Fading = 0;

        movableTargetUltimo = null;

        // Flame overlay with 16 frames, hidden until a flame timer is set; ActualizarLlamaPoder
        // later moves it onto the player each tick.
        fondoLlamaPoder = new cAnimation2D(dBase, dMainNode, defaultMalla, "LlamaPoder",
            new animLimits(0, 15, 15), cGenericMovable.POSICIONATOMARPORCULO2D, Scale2D, 1, true);
        fondoLlamaPoder.Fading = 0;
        temporizadorPlayersConLlamaPoder = new cTimer(dBase);
        vidaPlayersAntesDeLlamaPoderActivado = PorcentajeVida;

        fondoCampoDeFuerza = new cAnimation2D(dBase, dMainNode, defaultMalla, "CampoFuerza",
            new animLimits(0, 15, 15), cGenericMovable.POSICIONATOMARPORCULO2D, Scale2D, 1, true);
        fondoCampoDeFuerza.Fading = 0;
        temporizadorPlayersConCampoDeFuerza = new cTimer(dBase);
        vidaPlayersAntesDeCampoDeFuerzaActivado = PorcentajeVida;

        AnimationPlayOffset = 1;

        sonido_protagonistaAndando = new cSound(dBase, "sonido_protagonistaAndando");
        sonido_protagonistaCorriendo = new cSound(dBase, "sonido_protagonistaCorriendo");
        sonido_protagonistaAgotado = new cSound(dBase, "sonido_protagonistaAgotado");
        sonido_protagonistaAPuntoDeMorir = new cSound(dBase, "sonido_protagonistaAPuntoDeMorir");
        sonido_protagonistaDolorido1 = new cSound(dBase, "sonido_protagonistaDolorido1");
        sonido_protagonistaDolorido2 = new cSound(dBase, "sonido_protagonistaDolorido2");
        sonido_protagonistaGolpeando = new cSound(dBase, "sonido_protagonistaDolorido2");
        sonido_protagonistaMuerte_1 = new cSound(dBase, "sonido_protagonistaMuerte_1");
        sonido_protagonistaMuerte_2 = new cSound(dBase, "sonido_protagonistaMuerte_2");
        sonido_protagonistaRebotando = new cSound(dBase, "sonido_protagonistaRebotando");
        sonido_protagonistaRespirando = new cSound(dBase, "sonido_protagonistaRespirando");
        sonido_protagonistaSiendoGolpeado_1 = new cSound(dBase, "sonido_protagonistaSiendoGolpeado_1");
        sonido_protagonistaSiendoGolpeado_2 = new cSound(dBase, "sonido_protagonistaSiendoGolpeado_2");

        temporizadorAntesDePrimeraActualizacion = new cTimer(dBase);
        // Half a second of silence after creation, so the sounds triggered by spawning and the
        // first state changes are not heard.
        temporizadorAntesDePrimeraActualizacion.ActualTime = 0.5f;

        fondoAvisoHayQueRecargar = new cBasic2DObject(dBase, "avisoHayQueRecargar",
            new Vector2(240, -300), new Vector2(200, 200), 30, true);
        fondoAvisoHayQueRecargar.Fading = 0;

        // Reset must run after every object above exists, because it touches the HUD, aspirator,
        // overlays, spline and sounds.
        Reset();
    }

    //PROPIEDADES
    public int PuntosObtenidosEnJuego
    {
        get
        {
            return puntosObtenidosEnJuego;
        }
        set
        {
            // Writes are dropped while MuertoParaPuntuar is true, so points earned at zero life or
            // during the death animation are lost.
            if (!MuertoParaPuntuar())
            {
                puntosObtenidosEnJuego = value;
            }
        }
    }

    public bool ActivarItem
    {
        get
        {
            // Reading consumes the flag: the first read after a press returns true and later reads
            // return false; GestionarEstadoNormal also clears it at the start of each normal tick.
            if (activarItem)
            {
                activarItem = false;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public int NumeroVidasPlayers
    {
        get
        {
            return numeroVidasPlayers;
        }
        set
        {
            numeroVidasPlayers = value;
        }
    }

    public bool ActiveChar
    {
        get
        {
            return activeChar;
        }
        set
        {
            activeChar = value;
        }
    }

    public bool Explosionado
    {
        get
        {
            return explosionado;
        }
        set
        {
            explosionado = value;
        }
    }

    public Vector2 PosicionOriginalPortal
    {
        get
        {
            return posicionOriginalPortal;
        }
        set
        {
            posicionOriginalPortal = value;
        }
    }

    public cBasics.cControlSkemaType ControlSkemaType
    {
        get
        {
            return controlSkemaType;
        }
    }

    public cMovable3D MovableTargetUltimo
    {
        get
        {
            return movableTargetUltimo;
        }
        set
        {
            movableTargetUltimo = value;
        }
    }

    public float TiempoPlayersConLlamaPoder
    {
        set
        {
            // Starting the flame cancels the force field, so at most one of the two timers runs.
            temporizadorPlayersConLlamaPoder.ActualTime = value;
            temporizadorPlayersConCampoDeFuerza.ActualTime = 0;
        }
    }

    /// <summary>
    /// The life value ActualizarLlamaPoder writes back on every tick while the flame runs, so
    /// damage taken meanwhile is erased.
    /// </summary>
    public float VidaPlayersAntesDeLlamaPoderActivado
    {
        get
        {
            return vidaPlayersAntesDeLlamaPoderActivado;
        }
        set
        {
            vidaPlayersAntesDeLlamaPoderActivado = value;
        }
    }

    public float TiempoPlayersConCampoDeFuerza
    {
        set
        {
            // Starting the force field cancels the flame, the mirror of
            // TiempoPlayersConLlamaPoder.
            temporizadorPlayersConCampoDeFuerza.ActualTime = value;
            temporizadorPlayersConLlamaPoder.ActualTime = 0;
        }
    }

    public float VidaPlayersAntesDeCampoDeFuerzaActivado
    {
        get
        {
            return vidaPlayersAntesDeCampoDeFuerzaActivado;
        }
        set
        {
            vidaPlayersAntesDeCampoDeFuerzaActivado = value;
        }
    }

    public cBasic2DObject HudGolpeRecibido
    {
        get
        {
            return hudGolpeRecibido;
        }
    }

    public cAspirador Aspirador
    {
        get
        {
            return aspirador;
        }
    }

    //METODOS
    public void Aturdir()
    {
        // A stun already running is neither extended nor shortened; only an idle timer gets a new
        // random length of 0.5 to 2 seconds.
        if (temporizadorAturdido.ActualTime <= 0)
        {
            temporizadorAturdido.ActualTime = dBase.Randomizer.GetRandomFloat(0.5f, 2.0f);
        }
    }

    private void Move()
    {
        // Attacking freezes the player in place, because no movement is added and seMueve stays
        // false.
        if (!ataca)
        {
            // A running tick has already set the running speed in GestionarEstadoNormal; anything
            // else walks at the Y limit.
            if (!corre)
            {
                velocidadActual = limitesVelocidad.Y;
            }

            // The direction is not normalised, so diagonals move faster: with FSpeed at 16,
            // walking right moves (3.2,0) per tick, while up-right moves (3.2,3.2), about 4.5
            // units.
            movimientoActual = velocidadActual * direccionPersonaje * dBase.FSpeed;
            // An axis with fresh movement drops any leftover on that axis, so input replaces
            // earlier motion there instead of stacking onto it.
            if (acumuladoMovimiento.X != 0 && movimientoActual.X != 0)
            {
                acumuladoMovimiento.X = 0;
            }
            if (acumuladoMovimiento.Y != 0 && movimientoActual.Y != 0)
            {
                acumuladoMovimiento.Y = 0;
            }
            acumuladoMovimiento += movimientoActual;

            seMueve = true;
        }
    }

    private void GestionarAturdido()
    {
        // The exhausted sound stays silent during the grace period.
        if (temporizadorAntesDePrimeraActualizacion.GetZero())
        {
            sonido_protagonistaAgotado.Play();
        }

        AnimationLimits = animacionAturdido;
        temporizadorAturdido.Update();

        // The aspirator is reset on every stunned tick, so a stunned player cannot keep firing.
        aspirador.Reset(false);

        // Restores the scale in case the stun began during a bounce, which scales the sprite
        // through its spline's Z.
        Scale2D = new Vector2(originalScale.X, originalScale.Y);
    }

    public void ActivarRebote(Vector2 dir)
    {
        // Dead or dying players ignore bounces, so they are not moved or scaled during the death
        // animation.
        if (!MuertoParaPuntuar())
        {
            dBase.Input.NuevaVibracion(0.3f, false, 1.0f);

            dir = Vector2.Normalize(dir);

            // For dir (1,0) the points are (0,0,1), (-15,0,1.55) and (-30,0,1): the player is
            // pushed against dir while the sprite swells to about 1.55 times its size mid-bounce.
            reboteMaximo = 30;
            alturaRebote = 1.05f;
            offsetRebote = new Vector3(-reboteMaximo * dir.X, -reboteMaximo * dir.Y, 1.0f);
            splineRebote.Clear();
            splineRebote.Restart();
            splineRebote.AddPoint(new Vector3(0.0f, 0.0f, 1.0f), false);
            splineRebote.AddPoint((offsetRebote / 2.0f) + new Vector3(0, 0, alturaRebote), false);
            splineRebote.AddPoint(offsetRebote, true);
            reboteActivado = true;
            if (temporizadorAntesDePrimeraActualizacion.GetZero())
            {
                sonido_protagonistaRebotando.Play();
            }

            manejadorOnomatopeyas.NuevaOnomatopeya(Position2D, "boing", cManejadorOnomatopeyas.cSonido.s_onomatopeyaGenerico, 40, 0);

            // Undoes the move that hit the mask before the bounce plays, and drops the rest of
            // this tick's displacement.
            Position2D = PosicionAnterior;
            acumuladoMovimiento = Vector2.Zero;
        }
    }

    private void ControlMovement(cTerrain2D terreno)
    {
        if (!reboteActivado)
        {
            // Animation and looping sounds are chosen in priority order: attack, walk, run,
            // shooting while standing, then idle; each branch stops the loops it does not own.
            if (ataca)
            {
                AnimationLimits = animacionAtacando;
                dBase.Input.NuevaVibracion(0.1f, true, 0.2f);
                if (temporizadorAntesDePrimeraActualizacion.GetZero())
                {                    
                    sonido_protagonistaGolpeando.Play();
                }
                sonido_protagonistaRespirando.Stop();
                sonido_protagonistaAndando.Stop();
                sonido_protagonistaCorriendo.Stop();
            }
            else if(seMueve && !corre)
            {
                if (disparando)
                {
                    AnimationLimits = animacionDispararAndando;
                }
                else
                {
                    AnimationLimits = animacionAndando;
                }
                sonido_protagonistaRespirando.Stop();
                if (temporizadorAntesDePrimeraActualizacion.GetZero())
                {
                    sonido_protagonistaAndando.Play();
                }
                sonido_protagonistaCorriendo.Stop();
            }
            else if(seMueve && corre)
            {
                if (disparando)
                {
                    AnimationLimits = animacionDispararCorriendo;
                }
                else
                {
                    AnimationLimits = animacionCorriendo;
                }
                sonido_protagonistaRespirando.Stop();
                sonido_protagonistaAndando.Stop();
                if (temporizadorAntesDePrimeraActualizacion.GetZero())
                {
                    sonido_protagonistaCorriendo.Play();
                }
            }
            else if(disparando)
            {
                AnimationLimits = animacionParadoDisparando;
                sonido_protagonistaRespirando.Stop();
                sonido_protagonistaAndando.Stop();
                sonido_protagonistaCorriendo.Stop();
            }
            else
            {
                if (temporizadorAntesDePrimeraActualizacion.GetZero())
                {
                    sonido_protagonistaRespirando.Play();
                }
                sonido_protagonistaAndando.Stop();
                sonido_protagonistaCorriendo.Stop();

                AnimationLimits = animacionParado;
            }

            // The move is applied before the collision test, so the mask is checked at the new
            // spot and ActivarRebote can return to PosicionAnterior.
            PosicionAnterior = Position2D;
            PosicionActual = Position2D + acumuladoMovimiento;

            Position2D = PosicionActual;
            

            // Hand-coded areas around the two machine bases that the colour mask does not cover.
            reboteForzadoPorColisionManual = false;
            //Colisiones especificas manuales
            if (terreno.IsInGhostMachineBase(Position2D) || terreno.IsInRayMachineBase(Position2D))
            {
                reboteForzadoPorColisionManual = true;
            }

            // A pixel of red 255 in the terrain mask sends the player back toward the screen
            // centre.
            rebotePorMascaraDeColorHaciaCentro = dBase.Utils.IsColorInCoordsInArrayOfTexture(terreno.MascaraColisionArray,
                    new Vector4(255.0f, 0, 0, -1), Position2D + desfaseColision, terreno.Scale2D);

            // A pixel of red 200 pushes the player back against its last facing, so walking right
            // into it moves the player left.
            rebotePorMascaraDeColorHaciaDireccionpersonaje = dBase.Utils.IsColorInCoordsInArrayOfTexture(terreno.MascaraColisionArray,
                    new Vector4(200.0f, 0, 0, -1), Position2D + desfaseColision, terreno.Scale2D);

            // A circle of radius 240 around (3400,-384) counts as a red 200 hit, whatever the mask
            // says there.
            if (Vector3.Distance(new Vector3(3400.0f, -384, 0), Position) < 240)
            {
                rebotePorMascaraDeColorHaciaDireccionpersonaje = true;
            }

            if (rebotePorMascaraDeColorHaciaCentro || reboteForzadoPorColisionManual || rebotePorMascaraDeColorHaciaDireccionpersonaje)
            {
                if (reboteEnBaseAEscenario && !reboteForzadoPorColisionManual && rebotePorMascaraDeColorHaciaCentro)
                {
                    // The direction runs from the screen centre (512,-384) to the player and
                    // ActivarRebote negates it; at (712,-384) it is (1,0), so the player is pushed
                    // left toward the centre.
                    direccionReboteActual = Vector2.Normalize(Position2D - new Vector2(1024 / 2, -768 / 2));
                }
                else
                {
                    // Manual collisions and red 200 hits reuse the last non-zero facing, so the
                    // bounce reverses the direction of travel.
                    direccionReboteActual = ultimaDireccionPersonaje;
                }
                ActivarRebote(direccionReboteActual);
                return;
            }
        }
        else
        {

            // While a bounce plays, input, animation selection and collision are all skipped.
            if (!splineRebote.EndState)
            {

                Scale2D = splineRebote.GetActualPoint().Z * new Vector2(originalScale.X, originalScale.Y);

                // The spline point is added as a per-tick increment, so the total travel is the
                // sum of the sampled points and not the final offset alone.
                Position2D += splineRebote.GetActualPoint2D();


                splineRebote.UpdateUntilEnd(6);
                return;
            }
            else
            {
                // The bounce ends here, and movement and collision resume on the next tick.
                reboteActivado = false;
            }
        }
    }

    public bool Atacando
    {
        get
        {
            return ataca;
        }
        set
        {
            // Any assignment, even false, starts an attack; only Restore clears it, and only once
            // the attack animation has reached its end.
            ataca = true;
        }
    }

    private void Restore()
    {
        // Runs after every living tick, so a direction or movement flag only lasts for the tick in
        // which its input was read.
        direccionPersonaje = Vector2.Zero;
        acumuladoMovimiento = Vector2.Zero;
        seMueve = false;
        corre = false;
        mantenerDireccion = false;
        // Keeps ataca set until the attack frames finish, so one press plays the whole animation.
        if (GetEndState())
        {
            ataca = false;
        }
        velocidadActual = limitesVelocidad.X;
    }

    public void Reset()
    {
        hudGolpeRecibido.Fading = 0;

        // Full life and stamina, an empty power bar, and the life snapshots set to 100 so no hit
        // is detected and the overlays pin nothing.
        PorcentajeVida = 100;
        PorcentajeResistencia = 100;
        ultimoPorcentajeVida = PorcentajeVida;
        explosionado = false;
        PorcentajePoder = 0;
        PutInPortal();

        aspirador.Reset(true);

        reboteActivado = false;
        splineRebote.Clear();
        splineRebote.Restart();

        // Idle animation set to loop from its first frame; the death handler turns looping off
        // again.
        AnimationLimits = animacionParado;
        RestartAtTheEnd = true;
        Restart();
        // Visibility follows the inherited active flag, so an inactive player stays hidden after a
        // reset.
        if (active)
        {
            Fading = 1;
        }
        else
        {
            Fading = 0;
        }

        fondoLlamaPoder.Fading = 0;
        temporizadorPlayersConLlamaPoder.ActualTime = 0;
        vidaPlayersAntesDeLlamaPoderActivado = PorcentajeVida;

        fondoCampoDeFuerza.Fading = 0;
        temporizadorPlayersConCampoDeFuerza.ActualTime = 0;
        vidaPlayersAntesDeCampoDeFuerzaActivado = PorcentajeVida;

        fondoAvisoHayQueRecargar.Fading = 0;

        // Stops every loop, including walking or dying sounds left over from the previous life.
        ResetSounds();
    }

    private void ResetSounds()
    {
        sonido_protagonistaAndando.Stop();
        sonido_protagonistaCorriendo.Stop();
        sonido_protagonistaAgotado.Stop();
        sonido_protagonistaAPuntoDeMorir.Stop();
        sonido_protagonistaDolorido1.Stop();
        sonido_protagonistaDolorido2.Stop();
        sonido_protagonistaGolpeando.Stop();
        sonido_protagonistaMuerte_1.Stop();
        sonido_protagonistaMuerte_2.Stop();
        sonido_protagonistaRebotando.Stop();
        sonido_protagonistaRespirando.Stop();
        sonido_protagonistaSiendoGolpeado_1.Stop();
        sonido_protagonistaSiendoGolpeado_2.Stop();
    }

    public void PutInPortal()
    {
        Position2D = posicionOriginalPortal;
    }

    private void CalcularDireccion()
    {
        // Opposing keys cancel to (0,0), which matches no branch, so the previous prefix and
        // facing are kept.
        if (mantenerDireccion)
        {
            direccionPersonaje = ultimaDireccionPersonaje;
            prefijoPosicionamiento = ultimoPrefijoPosicionamiento;
        }
        else if (direccionPersonaje == new Vector2(0, 1)) //Arriba
        {
            SetNormalModel();
            prefijoPosicionamiento = "haciaArriba";
        }
        else if (direccionPersonaje == new Vector2(0, -1)) //Abajo
        {
            SetNormalModel();
            prefijoPosicionamiento = "haciaAbajo";
        }
        else if (direccionPersonaje == new Vector2(-1, 0)) //Izquierda
        {
            SetInverseModel();
            prefijoPosicionamiento = "haciaDerecha";
        }
        else if (direccionPersonaje == new Vector2(1, 0)) //Derecha
        {
            SetNormalModel();
            prefijoPosicionamiento = "haciaDerecha";
        }
        else if (direccionPersonaje == new Vector2(1, 1)) //Derecha+arriba
        {
            SetNormalModel();
            prefijoPosicionamiento = "haciaDiagonal1";
        }
        else if (direccionPersonaje == new Vector2(1, -1)) //Derecha+abajo
        {
            SetNormalModel();
            prefijoPosicionamiento = "haciaDiagonal2";
        }
        else if (direccionPersonaje == new Vector2(-1, -1)) //Izquierda+abajo
        {
            SetInverseModel();
            prefijoPosicionamiento = "haciaDiagonal2";
        }
        else if (direccionPersonaje == new Vector2(-1, 1)) //Izquierda+arriba
        {
            SetInverseModel();
            prefijoPosicionamiento = "haciaDiagonal1";
        }

        // A zero direction does not overwrite the last facing, so the aspirator and bounces still
        // aim where the player last moved.
        if (direccionPersonaje != Vector2.Zero)
        {
            ultimaDireccionPersonaje = direccionPersonaje;
        }

        ultimoPrefijoPosicionamiento = prefijoPosicionamiento;
    }

    public Vector2 UltimaDireccionPersonaje
    {
        get
        {
            return ultimaDireccionPersonaje;
        }
    }

    public bool InPortal(cTerrain2D terreno)
    {
        // The portal counts only when fully faded in, and the player must be within half the
        // portal's X scale of its centre.
        return (terreno.PortalPersonaje.Fading >= 1) && Math.Abs(Vector2.Distance(Position2D, terreno.PortalPersonaje.Position2D)) < (terreno.PortalPersonaje.Scale2D.X / 2);
    }

    public void ActualizarLlamaPoder()
    {
        // Dying cancels the flame, so the overlay starts to fade and life is no longer pinned
        // above zero.
        if (PorcentajeVida <= 0)
        {
            temporizadorPlayersConLlamaPoder.ActualTime = 0;
        }

        if (temporizadorPlayersConLlamaPoder.GetZero())
        {
            fondoLlamaPoder.DecrementarFading(1);
        }
        else
        {
            // Pins life to the snapshot on every tick the flame runs, undoing any damage taken
            // meanwhile.
            PorcentajeVida = vidaPlayersAntesDeLlamaPoderActivado;
            temporizadorPlayersConLlamaPoder.Update();
            fondoLlamaPoder.IncrementarFading(1);
        }

        // The overlay follows the player and draws one RQG above it until it has fully faded out.
        if (fondoLlamaPoder.Fading > 0)
        {
            fondoLlamaPoder.Position2D = Position2D;
            fondoLlamaPoder.RQG = RQG + 1;
            fondoLlamaPoder.Play();
            fondoLlamaPoder.Update();
        }
        else
        {
            fondoLlamaPoder.Stop();
        }
    }

    /// <summary>
    /// Same logic as ActualizarLlamaPoder, with the force-field timer, snapshot and overlay.
    /// </summary>
    public void ActualizarCampoDeFuerza()
    {
        if (PorcentajeVida <= 0)
        {
            temporizadorPlayersConCampoDeFuerza.ActualTime = 0;
        }

        if (temporizadorPlayersConCampoDeFuerza.GetZero())
        {
            fondoCampoDeFuerza.DecrementarFading(1);
        }
        else
        {
            PorcentajeVida = vidaPlayersAntesDeCampoDeFuerzaActivado;
            temporizadorPlayersConCampoDeFuerza.Update();
            fondoCampoDeFuerza.IncrementarFading(1);
        }

        if (fondoCampoDeFuerza.Fading > 0)
        {
            fondoCampoDeFuerza.Position2D = Position2D;
            fondoCampoDeFuerza.RQG = RQG + 1;
            fondoCampoDeFuerza.Play();
            fondoCampoDeFuerza.Update();
        }
        else
        {
            fondoCampoDeFuerza.Stop();
        }
    }

    public void GestionarEstadoNormal(cPlayer player, int activePlayers, cTerrain2D terreno, cMovable3D target, cManejadorOndasEnergia manejadorOndasEnergia)
    {
        sonido_protagonistaAgotado.Stop();

        disparando = false;

        // Inside the portal life is restored to the last damage snapshot, so damage taken there is
        // undone.
        personajeEnPortal = InPortal(terreno);
        if (personajeEnPortal)
        {
            PorcentajeVida = ultimoPorcentajeVida;
        }

        bool canShot;

        // The left stick of any of the four gamepads past 0.8 on either axis makes this player
        // run, whatever its control scheme; attacking or empty stamina prevents it.
        if (Math.Abs(dBase.Input.GamepadState1.ThumbSticks.Left.X) >= 0.8f || Math.Abs(dBase.Input.GamepadState1.ThumbSticks.Left.Y) >= 0.8f
            || Math.Abs(dBase.Input.GamepadState2.ThumbSticks.Left.X) >= 0.8f || Math.Abs(dBase.Input.GamepadState2.ThumbSticks.Left.Y) >= 0.8f
            || Math.Abs(dBase.Input.GamepadState3.ThumbSticks.Left.X) >= 0.8f || Math.Abs(dBase.Input.GamepadState3.ThumbSticks.Left.Y) >= 0.8f
            || Math.Abs(dBase.Input.GamepadState4.ThumbSticks.Left.X) >= 0.8f || Math.Abs(dBase.Input.GamepadState4.ThumbSticks.Left.Y) >= 0.8f)
        {
            if (!ataca)
            {
                if (PorcentajeResistencia > 0)
                {
                    velocidadActual = limitesVelocidad.Z;
                    corre = true;
                }
            }
        }

        // Buttons 1 to 4 add up, down, left and right, so opposing buttons cancel and two adjacent
        // ones make a diagonal.
        if (dBase.Basics.GetControlPushedBySkemaIndex(1, controlSkemaType))
        {
            direccionPersonaje += new Vector2(0, 1);
        }

        if (dBase.Basics.GetControlPushedBySkemaIndex(2, controlSkemaType))
        {
            direccionPersonaje += new Vector2(0, -1);
        }

        if (dBase.Basics.GetControlPushedBySkemaIndex(3, controlSkemaType))
        {
            direccionPersonaje += new Vector2(-1, 0);
        }

        if (dBase.Basics.GetControlPushedBySkemaIndex(4, controlSkemaType))
        {
            direccionPersonaje += new Vector2(1, 0);
        }

        if (direccionPersonaje.X != 0 || (direccionPersonaje.Y != 0))
        {
            Move();
        }

        // The aspirator offset depends on this tick's movement flags, so it must be computed after
        // Move.
        offsetAspirador = new Vector2(100, 100);
        if (!corre || !seMueve)
        {
            offsetAspirador = new Vector2(40, 40);
        }
        if (direccionPersonaje.X != 0 && direccionPersonaje.Y != 0)
        {
            offsetAspirador = new Vector2(0, 0);
        }

        #region GESTIONAR DISPARO
        if (!Muerto())
        {
            if (!ataca)
            {
                if (!personajeEnPortal)
                {
                    // Button 5 fires normally; button 6 forces the shot and fires only when a
                    // target exists.
                    if (dBase.Basics.GetControlPushedBySkemaIndex(5, controlSkemaType) || dBase.Basics.GetControlPushedBySkemaIndex(6, controlSkemaType))
                    {
                        force = false;
                        canShot = true;
                        if (dBase.Basics.GetControlPushedBySkemaIndex(6, controlSkemaType))
                        {
                            if (target == null)
                            {
                                canShot = false;
                            }
                            else
                            {
                                force = true;
                            }
                        }

                        if (canShot)
                        {
                            if (aspirador.NewDisparo(this, target, ultimaDireccionPersonaje, offsetAspirador, force))
                            {
                                if (target != null && target.Holdeable)
                                {
                                    // A holdeable target is dragged toward a point in front of the
                                    // player at the ray's maximum length; with FSpeed at 16 it
                                    // covers 16% of the remaining gap on each tick.
                                    tPos = target.Position2D;
                                    destPos = Position2D + ultimaDireccionPersonaje * aspirador.GetEscalaMaximaRayo();
                                    cDir = destPos - tPos;
                                    newPos = tPos + cDir * (dBase.FSpeed / 100) * splineMovimientoViolento.GetActualPoint2D();
                                    target.Position2D = newPos;

                                    target.Holded = true;
                                }
                                else if (target == terreno.RayMachine)
                                {
                                    aspirador.CargaRayos += 0.5f;
                                }

                                disparando = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        // Advanced on every normal tick, even without a shot, so the pull factor keeps moving
        // along its curve.
        splineMovimientoViolento.Update(20);

        // Runs after the direction is built from this tick's input and before ControlMovement,
        // which uses the resulting facing for bounces.
        CalcularDireccion();

        GestionarResistencia();

        if (dBase.Basics.GetControlPushedBySkemaIndex(7, controlSkemaType))
        {
            Atacando = true;
        }
        // Button 8 only works with a full power bar, and using it empties the bar.
        if (dBase.Basics.GetControlPushedBySkemaIndex(8, controlSkemaType) && PorcentajePoder >= 100)
        {
            manejadorOndasEnergia.NuevaOndaEnergia(Position2D, "explosionEnergetica");
            explosionado = true;
            PorcentajePoder = 0;
        }

        // Cleared on every normal tick, so a press of button 11 is only visible to ActivarItem
        // until the next normal tick.
        activarItem = false;
        if (dBase.Basics.GetControlPushedBySkemaIndex(11, controlSkemaType))
        {            
            activarItem = true;
        }

        // Runs last among the input steps so that the attack, movement, running and shooting flags
        // for this tick are all settled.
        ControlMovement(terreno);

        aspirador.UpdateIA(terreno, controlSkemaType);
    }

    private void GestionarResistencia()
    {
        // Running drains FSpeed/300 per tick only when no power-up is active; running with the
        // flame or force field falls to the last branch and regenerates.
        if (corre && seMueve && 
            temporizadorPlayersConCampoDeFuerza.ActualTime == 0 && temporizadorPlayersConLlamaPoder.ActualTime == 0)
        {
            PorcentajeResistencia -= dBase.FSpeed / 300.0f;
        }
        else if (ataca)
        {
            // With FSpeed at 16, attacking costs 0.08, running costs about 0.053, and resting or
            // walking regains 0.32 per tick.
            PorcentajeResistencia -= dBase.FSpeed / 200.0f;
        }
        else
        {
            PorcentajeResistencia += dBase.FSpeed / 50.0f;
        }

        // Running out of stamina stuns for 3 to 6 seconds; stamina is not touched during the stun,
        // and the first normal tick afterwards regenerates it before this check unless the player
        // is attacking.
        if (PorcentajeResistencia <= 0)
        {
            temporizadorAturdido.ActualTime = dBase.Randomizer.GetRandomFloat(3.0f, 6.0f);
        }
    }

    public bool Muerto()
    {
        // Fully dead only after the death animation was chosen and its 2-second timer has run out;
        // zero life alone is not enough.
        return PorcentajeVida <= 0 && AnimationLimits == animacionMuriendoActivadaActual && temporizadorPorMuerte.GetZero();
    }

    public bool MuertoParaPuntuar()
    {
        // True as soon as life reaches zero or a death animation is set, which is what blocks
        // scoring and bounces.
        return PorcentajeVida <= 0 || AnimationLimits == animacionMuriendoActivadaActual;
    }

    private void GestionarMuerte()
    {
        // The first dying tick chooses one of the two death animations at random, with its
        // matching sound, and plays it once without looping.
        if (AnimationLimits != animacionMuriendoDesintegrado && AnimationLimits != animacionMuriendoCayendo)
        {
            RestartAtTheEnd = false;
            if (dBase.Randomizer.GetRandomInt(0, 100) < 50)
            {
                animacionMuriendoActivadaActual = animacionMuriendoDesintegrado;
                if (temporizadorAntesDePrimeraActualizacion.GetZero())
                {
                    sonido_protagonistaMuerte_1.Play();
                }
            }
            else
            {
                animacionMuriendoActivadaActual = animacionMuriendoCayendo;
                if (temporizadorAntesDePrimeraActualizacion.GetZero())
                {
                    sonido_protagonistaMuerte_2.Play();
                }
            }

            AnimationLimits = animacionMuriendoActivadaActual;
            Restart();
            Play();
            temporizadorPorMuerte.ActualTime = 2;
        }
        // Frames advance only until the last one, so the body stays on its final frame while the
        // timer finishes.
        if (!GetEndState())
        {
            Update();
        }

        temporizadorPorMuerte.Update();

        // The aspirator is reset on every dying tick, so no ray remains active on a corpse.
        aspirador.Reset(false);
    }

    private void GestionarHudGolpeRecibido()
    {
        hudGolpeRecibido.DecrementarFading(1);

        // A hit is detected by life falling below the snapshot; hits during the grace period
        // update nothing, so they are compared again once it ends.
        if (ultimoPorcentajeVida > PorcentajeVida && temporizadorAntesDePrimeraActualizacion.GetZero())
        {
            // Taking damage ends any stun at once.
            temporizadorAturdido.ActualTime = 0;
            // Two nested coin flips choose one of the four pain sounds, each with about a quarter
            // of the chance.
            if (dBase.Randomizer.GetRandomFloat(0, 100) < 50)
            {
                if (dBase.Randomizer.GetRandomFloat(0, 100) < 50)
                {
                    sonido_protagonistaDolorido1.Play();
                }
                else
                {
                    sonido_protagonistaDolorido2.Play();
                }
            }
            else
            {
                if (dBase.Randomizer.GetRandomFloat(0, 100) < 50)
                {
                    sonido_protagonistaSiendoGolpeado_1.Play();
                }
                else
                {
                    sonido_protagonistaSiendoGolpeado_2.Play();
                }
            }

            ultimoPorcentajeVida = PorcentajeVida;
            hudGolpeRecibido.Fading = 0.6f;
        }

        // This is the cooldown that spaces out toxic cloud damage; it counts down here on every
        // active tick, alive or dying.
        TemporizadorEntreCambios.Update();
    }

    public void UpdateIA(cPlayer player, int activePlayers, cTerrain2D terreno, cMovable3D target, cManejadorOndasEnergia manejadorOndasEnergia)
    {
        if (activeChar)
        {
            if (PorcentajeVida > 0)
            {
                // Key 9 sets life straight to zero, so the death path begins on the next update.
                if (dBase.Input.GetPushed(cInput.cPushable.KEY_9, true))
                {
                    PorcentajeVida = 0;
                }

                Play();
                Update();
                IncrementarFading(1);

                // The portal and both power-ups cancel any stun and protect from toxic clouds.
                if (InPortal(terreno) || temporizadorPlayersConCampoDeFuerza.ActualTime > 0 || temporizadorPlayersConLlamaPoder.ActualTime > 0)
                {
                    temporizadorAturdido.ActualTime = 0;
                }
                else
                {
                    if (manejadorNubesToxicas.EstaEnAreaDeNubeToxicaActiva(Position2D))
                    {
                        if (TemporizadorEntreCambios.GetZero())
                        {
                            TemporizadorEntreCambios.ActualTime = 0.5f;
                            // At 5 life every half second, a player who stays in a cloud loses
                            // about 10 life per second.
                            PorcentajeVida -= 5;
                        }
                    }
                }

                if (temporizadorAturdido.GetZero())
                {
                    GestionarEstadoNormal(player, activePlayers, terreno, target, manejadorOndasEnergia);
                }
                else
                {
                    GestionarAturdido();
                }

                // The near-death sound plays while life is under 20 and stops once it rises again.
                if (PorcentajeVida < 20 && temporizadorAntesDePrimeraActualizacion.GetZero())
                {
                    sonido_protagonistaAPuntoDeMorir.Play();
                }
                else
                {
                    sonido_protagonistaAPuntoDeMorir.Stop();
                }

                // Must follow the state handlers, which read the per-tick flags that Restore
                // clears.
                Restore();

                // Rebuilt from the prefix CalcularDireccion chose, so the sprite faces the current
                // or last direction.
                BaseTextureName = namePersonaje + "_" + prefijoPosicionamiento;
            }
            else
            {
                GestionarMuerte();
            }

            // Also called while dying, because zero life is what cancels both power-up timers.
            ActualizarLlamaPoder();
            ActualizarCampoDeFuerza();

            GestionarHudGolpeRecibido();

            // Draw order comes from the terrain at the player's position.
            RQG = dBase.Basics.GetRQGInTerrain(Position2D, terreno);

            if (Aspirador.CargaRayos <= 0)
            {
                fondoAvisoHayQueRecargar.IncrementarFading(2);
            }
            else
            {
                fondoAvisoHayQueRecargar.DecrementarFading(2);
            }
        }
        else
        {
            Fading = 0;
        }

        // This check runs even for inactive players, so every sound stays silenced until the grace
        // period ends.
        if (!temporizadorAntesDePrimeraActualizacion.GetZero())
        {
            ResetSounds();
        }
        temporizadorAntesDePrimeraActualizacion.Update();

        // The inherited invincibility timer counts down on every update, active or not.
        temporizadorInvencible.Update();
    }
}
