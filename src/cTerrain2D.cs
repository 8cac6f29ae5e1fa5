/*
 * Builds and runs one level's 2D terrain: a background texture, two hidden mask textures whose
 * pixels are read into color arrays, a portal, two animated machines, a pool of 90 clouds and a
 * pool of 103 decoration slots. The constructor creates every object once. Reset then reconfigures
 * them for a cDefinicionNivel: it swaps the terrain and mask textures, activates a random number
 * of clouds, places or parks the machines, sets the portal's Fading and scatters decorations by
 * scanning the positioning mask. UpdateIA advances the clouds, portal and machines, and
 * ActivarGhostMachine and ActivarRayMachine start their animations from outside.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


public class cTerrain2D : cFondo2D
{
    #region CONSTANTES
    public const int NUM_ESCENARIOS = 7;
    
    /// <summary>
    /// Cloud presets read by SetTipoClima; each one selects how many of the pooled clouds are
    /// activated.
    /// </summary>
    public const int SIN_NUBES = 0;
    public const int ALGUNA_NUBE = 1;
    public const int MUCHAS_NUBES = 2;
    public const int TOTALMENTE_NUBLADO = 3;
    public const int NUBES_TORMENTOSAS = 4;

    public const int DE_DIA = 0;
    public const int DE_NOCHE = 1;
    public const int DE_DIA_LLOVIENDO = 2;
    public const int DE_NOCHE_LLOVIENDO = 3;
    public const int DE_DIA_NEVANDO = 4;
    public const int DE_NOCHE_NEVANDO = 5;


    /// <summary>
    /// Spacing per size tier for Positionate: a decoration goes on every (value + 1)th qualifying
    /// mask pixel, so 60 means one per 61 matching pixels.
    /// </summary>
    private const int ESPACIADO_DECO_MUYGRANDES = 60;
    private const int ESPACIADO_DECO_GRANDES = 30;
    private const int ESPACIADO_DECO_MEDIANOS = 25;
    private const int ESPACIADO_DECO_PEQUENOS = 20;

    /// <summary>
    /// Added to the terrain-derived RQG of each placed decoration of that tier; only the very large
    /// tier gets a non-zero offset.
    /// </summary>
    private const int OFFSET_DECO_MUYGRANDES = 100;
    private const int OFFSET_DECO_GRANDES = 0;
    private const int OFFSET_DECO_MEDIANOS = 0;
    private const int OFFSET_DECO_PEQUENOS = 0;

    /// <summary>
    /// Size of the decoration pool; Positionate places nothing once the slot index reaches
    /// MAX_DECO_OBJECTS - 1.
    /// </summary>
    private const int MAX_DECO_OBJECTS = 103;

    #endregion

    private cAnimation2D fondoPortal;
    private animLimits animacionPortalNormal;
    private animLimits animacionPortalRespawn;

    private cAnimation2D ghostMachineBase;
    private cAnimation2D ghostMachineContenedor;

    /// <summary>
    /// One-shot trigger: ActivarRayMachine sets it and the next UpdateRayMachine consumes it.
    /// </summary>
    private bool rayMachineActivada = false;
    private cAnimation2D rayMachineBase;
    private cAnimation2D rayMachineSuperior;

    /// <summary>
    /// LoadNubes fills this with 90 clouds; SetTipoClima activates the first densidadActualNubes of
    /// them.
    /// </summary>
    private List<cNube> listaNubes = new List<cNube>();
    private int densidadActualNubes = 0;
    private float velocidadActualNubes = 0.02f;

    /// <summary>
    /// Next free slot in decoObjectList during PutDecoElements. It is shared by all four size
    /// tiers, so each later tier fills the slots after the earlier ones.
    /// </summary>
    private int actualTotalElements = 0;
    /// <summary>
    /// Per-tier counters of qualifying mask pixels since the last placement; PutDecoElements resets
    /// them at its start.
    /// </summary>
    private int espaciadoActualMuyGrandes = 0;
    private int espaciadoActualGrandes = 0;
    private int espaciadoActualMedianos = 0;
    private int espaciadoActualPequenos = 0;

    /// <summary>
    /// The slots are created once in LoadDecoObjects and reused by every Reset.
    /// </summary>
    private cFondo2D[] decoObjectList = new cFondo2D[MAX_DECO_OBJECTS];

    private cFondo2D fondoNegro; //para mosaicos o tiled terrains

    private cFondo2D mascaraPosicionamientoFondo;
    private string mascaraPosicionamientoName;
    /// <summary>
    /// Indexed [x, y] by mask pixel. LoadMask replaces this allocated array with the one read from
    /// the texture, and each terrain change replaces it again.
    /// </summary>
    private Color[,] mascaraPosicionamientoArray = new Color[128, 128]; //128 por la textura real

    private cFondo2D mascaraColisionFondo;
    private string mascaraColisionName;
    private Color[,] mascaraColisionArray = new Color[128, 128];//128 por la textura real

    //variables constantes y reutilizables
    private float scaleX;
    private float scaleY;
    private Vector2 baseScale;
    private Vector2 posicionRayMachine;
    private Vector2 escalaRayMachine;
    private Vector2 posicionGhostMachineBase;
    private Vector2 posicionGhostMachineContenedor;
    private Vector2 posicionPortal;
    private Vector2 escalaPortal;
    /// <summary>
    /// Scratch position that Positionate computes and then copies into the chosen slot.
    /// </summary>
    private Vector2 posicionParaDecoElement;

    // Konstruktor
    public cTerrain2D(cBase baseVariable, SceneNode mainNode, cDefinicionNivel definicionNivel, Vector2 pos, Vector2 sca, int RQG, bool dictionary)
        : base(baseVariable, mainNode, "Otras/planoNormal", "_PNG/Escenarios/escenario_invisible", pos, sca, RQG, false)
    {
        // Order matters: the masks, portal, machines, decoration slots and clouds must all exist
        // before Reset. Reset reads the mask array, indexes the cloud list and checks decoration
        // positions against the portal and machines.
        LoadMask();
        LoadPortal();
        LoadGhostMachine();
        LoadRayMachine();
        LoadDecoObjects();
        LoadNubes();

        Reset(definicionNivel);
    } // constructor

    #region WEATHER STUFF

    /// <summary>
    /// Sets cloud density and speed, then sets the speed of the first densidadActualNubes clouds
    /// and activates them. Reset deactivates every cloud beforehand, so the rest stay off. A tipo
    /// outside the five presets leaves densidadActualNubes at its previous value.
    /// </summary>
    private void SetTipoClima(int tipo, int velocidad)
    {
        switch (tipo)
        {
            case SIN_NUBES:
                densidadActualNubes = 0;
                break;

            case ALGUNA_NUBE:
                densidadActualNubes = dBase.Randomizer.GetRandomInt(5, 10);
                break;
            case MUCHAS_NUBES:
                densidadActualNubes = dBase.Randomizer.GetRandomInt(10, 30);
                break;
            case TOTALMENTE_NUBLADO:
                densidadActualNubes = dBase.Randomizer.GetRandomInt(30, 60);
                break;
            case NUBES_TORMENTOSAS:
                // Uses the whole pool, because LoadNubes creates exactly 90 clouds; a larger
                // density would index past the end of the list.
                densidadActualNubes = 90;
                break;
        }

        // Example: velocidad 2 gives a speed between 0.04 and 0.4, and velocidad 0 gives 0
        // whatever the random draw.
        velocidadActualNubes = velocidad * dBase.Randomizer.GetRandomFloat(0.02f, 0.2f);

        for (int i = 0; i < densidadActualNubes; i++)
        {
            listaNubes[i].SetVelocidad(velocidadActualNubes);
            listaNubes[i].Activate();
        }
    }

    public void LoadNubes()
    {
        // Called once from the constructor; these 90 clouds are the pool that SetTipoClima draws
        // from.
        for (int i = 0; i < 90; i++)
        {
            listaNubes.Add(new cNube(dBase, dMainNode, i));
        }
    }
    public void UpdateNubes()
    {
        // Updates every pooled cloud, whether active or not.
        for (int i = 0; i < listaNubes.Count; i++)
        {
            listaNubes[i].UpdateIA();
        }

    }
    #endregion

    #region COLISION STUFF
    public Color[,] MascaraColisionArray
    {
        // Returns the current array; read it after Reset, since a terrain change reassigns the
        // field.
        get { return mascaraColisionArray; }
    }
    #endregion


    #region MASK STUFF
    /// <summary>
    /// Maps mask pixel (i, j) to world space by stretching the mask over Scale2D around (512,
    /// -384), then adds the object's Y scale. Example with Scale2D (2048, 1536) and a 128 by 128
    /// mask: pixel (0, 0) gives x -512 and y objSca.Y + 384, and pixel (64, 64) gives x 512 and y
    /// objSca.Y - 384.
    /// </summary>
    private Vector2 GetNewPosition(int i, int j, Vector2 objSca)
    {
        float nuevax = 512f - (Scale2D.X / 2f) + i * Scale2D.X / mascaraPosicionamientoFondo.Texture.Width;
        float nuevay = objSca.Y - 384f + (Scale2D.Y / 2f) - j * Scale2D.Y / mascaraPosicionamientoFondo.Texture.Height;

        return new Vector2(nuevax, nuevay);
    }
    /// <summary>
    /// Returns true only when all of these hold: pixel (i, j) has a green value of exactly
    /// colorComp, it lies more than 240 units from the portal and each machine part, its X is at
    /// most 3000, and the tier counter has passed maxSpaciate while a slot is still free. On
    /// success it positions slot actualElementIndex and sets its Fading to 1, leaving texture,
    /// scale and RQG to the caller.
    /// </summary>
    private bool Positionate(int actualElementIndex, int colorComp, ref int actualSpaciate, int maxSpaciate, int i, int j, bool addColision)
    {
        if (mascaraPosicionamientoArray[i, j].G == colorComp)
        {
            posicionParaDecoElement = GetNewPosition(i, j, decoObjectList[actualElementIndex].Scale2D);
            // Adds 0 to 20 units of random vertical jitter to the mapped position.
            posicionParaDecoElement.Y += dBase.Randomizer.GetRandomFloat(0, 20);

            #region CONTROL DE NO SE SOLAPAN NI SE COMEN CIERTOS SPAWNS
            // Reset positions the machines and portal before this runs, so a parked machine sits
            // at POSICIONATOMARPORCULO2D and only excludes pixels near that point.
            if (dBase.Basics.InRadius2D(posicionParaDecoElement, ghostMachineBase.Position2D, 240))
                return false;
            if (dBase.Basics.InRadius2D(posicionParaDecoElement, ghostMachineContenedor.Position2D, 240))
                return false;
            if (dBase.Basics.InRadius2D(posicionParaDecoElement, fondoPortal.Position2D, 240))
                return false;
            if (dBase.Basics.InRadius2D(posicionParaDecoElement, rayMachineBase.Position2D, 240))
                return false;
            if (dBase.Basics.InRadius2D(posicionParaDecoElement, rayMachineSuperior.Position2D, 240))
                return false;

            if (posicionParaDecoElement.X > 3000)
                return false;
            #endregion

            // Counts only pixels that passed every check above. With maxSpaciate 60, the 61st such
            // pixel is used and the counter restarts at 0.
            actualSpaciate++;
            // Once actualElementIndex reaches MAX_DECO_OBJECTS - 1, every further pixel is
            // rejected, but the counter still advances.
            if ((actualElementIndex < MAX_DECO_OBJECTS - 1) && (actualSpaciate > maxSpaciate))
            {
                actualSpaciate = 0;
                decoObjectList[actualElementIndex].Position2D = posicionParaDecoElement;
                decoObjectList[actualElementIndex].Fading = 1f;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Resets every slot, then scans the positioning mask four times, one pass per size tier: very
    /// large, large, medium, then small. Each tier claims pixels whose green value is 255, 230, 205
    /// or 190 respectively and takes the next free slots.
    /// </summary>
    private void PutDecoElements(cDefinicionNivel definicionNivel)
    {
        //reseteamos los valores
        actualTotalElements = 0;
        espaciadoActualMuyGrandes = 0;
        espaciadoActualGrandes = 0;
        espaciadoActualMedianos = 0;
        espaciadoActualPequenos = 0;

        #region RESET DE LOS DECO OBJECTS
        for (int i = 0; i < MAX_DECO_OBJECTS; i++)
        {
            // The slot is mirrored when the draw from 0 to 100 is below 50.
            if (dBase.Randomizer.GetRandomInt(0, 100) < 50)
                decoObjectList[i].SetInverseModel();
            else
                decoObjectList[i].SetNormalModel();

            // Each slot is parked at POSICIONATOMARPORCULO2D with Fading 0, the same state Reset
            // gives an absent machine; slots that no tier claims stay this way.
            decoObjectList[i].Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
            decoObjectList[i].Fading = 0;
        }
        #endregion

        #region POSICIONAR ELEMENTOS
        #region MUY GRANDES
        // The level's count is only tested for being positive; how many objects appear depends on
        // the mask and the spacing, not on this value.
        if (definicionNivel.defElementos.objetosMuyGrandes > 0)
        {
            for (int i = 0; i < mascaraPosicionamientoFondo.Texture.Width; i++)
            {
                for (int j = 0; j < mascaraPosicionamientoFondo.Texture.Height; j++)
                {
                    if (Positionate(actualTotalElements, 255, ref espaciadoActualMuyGrandes, ESPACIADO_DECO_MUYGRANDES, i, j, true))
                    {
                        // Example: tipoEscenario 0 and a random draw of 2 give
                        // objetosMuyGrandes_escenario_1_2.
                        decoObjectList[actualTotalElements].TextureName = "objetosMuyGrandes_escenario_" + ((definicionNivel.defNivel.tipoEscenario) + 1) + "_" + (dBase.Randomizer.GetRandomInt(1, 3));
                        decoObjectList[actualTotalElements].Scale2D = new Vector2(660, 660);
                        // Positionate has just set Position2D, so the RQG comes from where the
                        // object landed, raised by the tier offset.
                        decoObjectList[actualTotalElements].RQG = dBase.Basics.GetRQGInTerrain(decoObjectList[actualTotalElements].Position2D, this) + OFFSET_DECO_MUYGRANDES;
                        actualTotalElements++;
                    }
                }
            }
        }
        #endregion
        #region GRANDES
        if (definicionNivel.defElementos.objetosGrandes > 0)
        {
            for (int i = 0; i < mascaraPosicionamientoFondo.Texture.Width; i++)
            {
                for (int j = 0; j < mascaraPosicionamientoFondo.Texture.Height; j++)
                {
                    if (Positionate(actualTotalElements, 230, ref espaciadoActualGrandes, ESPACIADO_DECO_GRANDES, i, j, true))
                    {
                        decoObjectList[actualTotalElements].TextureName = "objetosGrandes_escenario_" + ((definicionNivel.defNivel.tipoEscenario) + 1) + "_" + (dBase.Randomizer.GetRandomInt(1, 3));
                        decoObjectList[actualTotalElements].Scale2D = new Vector2(360, 360);
                        decoObjectList[actualTotalElements].RQG = dBase.Basics.GetRQGInTerrain(decoObjectList[actualTotalElements].Position2D, this) + OFFSET_DECO_GRANDES;
                        actualTotalElements++;
                    }
                }
            }
        }
        #endregion
        #region MEDIANO
        if (definicionNivel.defElementos.objetosMedianos > 0)
        {
            for (int i = 0; i < mascaraPosicionamientoFondo.Texture.Width; i++)
            {
                for (int j = 0; j < mascaraPosicionamientoFondo.Texture.Height; j++)
                {
                    if (Positionate(actualTotalElements, 205, ref espaciadoActualMedianos, ESPACIADO_DECO_MEDIANOS, i, j, true))
                    {
                        decoObjectList[actualTotalElements].TextureName = "objetosMedianos_escenario_" + ((definicionNivel.defNivel.tipoEscenario) + 1) + "_" + (dBase.Randomizer.GetRandomInt(1, 3));
                        decoObjectList[actualTotalElements].Scale2D = new Vector2(130, 130);
                        decoObjectList[actualTotalElements].RQG = dBase.Basics.GetRQGInTerrain(decoObjectList[actualTotalElements].Position2D, this) + OFFSET_DECO_MEDIANOS;
                        actualTotalElements++;
                    }
                }
            }
        }
        #endregion
        #region PEQUENO
        if (definicionNivel.defElementos.objetosPequenos > 0)
        {
            for (int i = 0; i < mascaraPosicionamientoFondo.Texture.Width; i++)
            {
                for (int j = 0; j < mascaraPosicionamientoFondo.Texture.Height; j++)
                {
                    if (Positionate(actualTotalElements, 190, ref espaciadoActualPequenos, ESPACIADO_DECO_PEQUENOS, i, j, false))
                    {
                        decoObjectList[actualTotalElements].TextureName = "objetosPequenos_escenario_" + ((definicionNivel.defNivel.tipoEscenario) + 1) + "_" + (dBase.Randomizer.GetRandomInt(1, 3));
                        decoObjectList[actualTotalElements].Scale2D = new Vector2(90, 90);
                        // Small objects get a fixed RQG of 2 instead of one derived from their
                        // terrain position.
                        decoObjectList[actualTotalElements].RQG = 2 + OFFSET_DECO_PEQUENOS;
                        actualTotalElements++;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region ASIGNAR ESCALA RELATIVA 2.5D
        // Reassigns each slot's scale from its texture name alone, across all 103 slots. A slot
        // whose name matches none of the twelve current-scenario names keeps its current scale.
        for (int i = 0; i < MAX_DECO_OBJECTS; i++)
        {
            if (decoObjectList[i].TextureName == "objetosMuyGrandes_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_1")
                decoObjectList[i].Scale2D = new Vector2(660, 660);
            else if (decoObjectList[i].TextureName == "objetosMuyGrandes_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_2")
                decoObjectList[i].Scale2D = new Vector2(660, 660);
            else if (decoObjectList[i].TextureName == "objetosMuyGrandes_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_3")
                decoObjectList[i].Scale2D = new Vector2(660, 660);
            else if (decoObjectList[i].TextureName == "objetosGrandes_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_1")
                decoObjectList[i].Scale2D = new Vector2(360, 360);
            else if (decoObjectList[i].TextureName == "objetosGrandes_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_2")
                decoObjectList[i].Scale2D = new Vector2(360, 360);
            else if (decoObjectList[i].TextureName == "objetosGrandes_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_3")
                decoObjectList[i].Scale2D = new Vector2(360, 360);
            else if (decoObjectList[i].TextureName == "objetosMedianos_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_1")
                decoObjectList[i].Scale2D = new Vector2(130, 130);
            else if (decoObjectList[i].TextureName == "objetosMedianos_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_2")
                decoObjectList[i].Scale2D = new Vector2(130, 130);
            else if (decoObjectList[i].TextureName == "objetosMedianos_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_3")
                decoObjectList[i].Scale2D = new Vector2(130, 130);
            else if (decoObjectList[i].TextureName == "objetosPequenos_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_1")
                decoObjectList[i].Scale2D = new Vector2(90, 90);
            else if (decoObjectList[i].TextureName == "objetosPequenos_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_2")
                decoObjectList[i].Scale2D = new Vector2(90, 90);
            else if (decoObjectList[i].TextureName == "objetosPequenos_escenario_" + (definicionNivel.defNivel.tipoEscenario + 1) + "_3")
                decoObjectList[i].Scale2D = new Vector2(90, 90);
        }
        #endregion
    }

    #endregion


    #region EXTERNAL VIEW OF MASK OBJECTS
    /// <summary>
    /// Exposes the hidden mask objects' textures and names; all of them change on each Reset.
    /// </summary>
    public Texture2D MascaraPosicionamientoTexture
    {
        get
        {
            return mascaraPosicionamientoFondo.Texture;
        }
    }
    public string MascaraPosicionamientoName
    {
        get
        {
            return mascaraPosicionamientoName;
        }
    }
    public Texture2D MascaraColisionTexture
    {
        get
        {
            return mascaraColisionFondo.Texture;
        }
    }
    public string MascaraColisionName
    {
        get
        {
            return mascaraColisionName;
        }
    }
    #endregion

    #region LOADING OBJECTS
    private void LoadMask()
    {
        // A 20000 by 20000 black plane at RQG 0 centered at (512, -384), with its drawing distance
        // raised to 40000.
        fondoNegro = new cFondo2D(dBase, dMainNode, defaultMalla, "negro", new Vector2(512, -384), new Vector2(20000, 20000), 0, true);
        fondoNegro.Entity.DrawingDistance = 40000;

        // Both masks start with scenario 1 names; Reset replaces them through
        // NewTerrainTextureName before any placement happens.
        mascaraPosicionamientoName = "_PNG/Escenarios/escenario1_mascara_posicionamiento";
        mascaraPosicionamientoFondo = new cFondo2D(dBase, dMainNode, defaultMalla, mascaraPosicionamientoName, Position2D, Scale2D, 3, false);
        // The masks are set invisible; only their pixel colors are used, read into arrays right
        // after loading.
        mascaraPosicionamientoFondo.Visible = false;
        mascaraPosicionamientoArray = dBase.Utils.TextureTo2DArrayByTexture(mascaraPosicionamientoFondo.Texture);

        mascaraColisionName = "_PNG/Escenarios/escenario1_mascara_colision";
        mascaraColisionFondo = new cFondo2D(dBase, dMainNode, defaultMalla, mascaraColisionName, Position2D, Scale2D, 3, false);
        mascaraColisionFondo.Visible = false;
        mascaraColisionArray = dBase.Utils.TextureTo2DArrayByTexture(mascaraColisionFondo.Texture);
    }
    private void LoadPortal()
    {
        // The portal keeps this fixed position and size; Reset only changes its Fading.
        posicionPortal = new Vector2(-350, -1000);
        escalaPortal = new Vector2(400, 400);
        animacionPortalNormal = new animLimits(00, 20, 20);
        animacionPortalRespawn = new animLimits(21, 40, 20);
        fondoPortal = new cAnimation2D(dBase, dMainNode, defaultMalla, "portal", animacionPortalNormal, posicionPortal, escalaPortal, 3, true);
    }
    public cGenericMovable PortalPersonaje
    {
        get
        {
            return fondoPortal;
        }
    }
    /// <summary>
    /// Advances and plays the portal animation on every call.
    /// </summary>
    private void UpdatePortal()
    {
        fondoPortal.Update();
        fondoPortal.Play();
    }



    //GHOST MACHINE
    private void LoadGhostMachine()
    {
        // The container sits 350 units along Y from the base, at (-500, 850).
        posicionGhostMachineBase = new Vector2(-500, 500);
        posicionGhostMachineContenedor = posicionGhostMachineBase + new Vector2(0, 350);
        ghostMachineBase = new cAnimation2D(dBase, dMainNode, defaultMalla, "ghostMachineBase", new animLimits(00, 25, 25), posicionGhostMachineBase, new Vector2(400, 400), RQG, true);
        // The RQG passed to the constructors is overwritten: the base gets a fixed 2, and the
        // container gets the terrain-derived value at the base's position minus 200.
        ghostMachineBase.RQG = 2;
        ghostMachineContenedor = new cAnimation2D(dBase, dMainNode, defaultMalla, "ghostMachineContenedor", new animLimits(00, 25, 25), posicionGhostMachineContenedor, new Vector2(600, 600), RQG, true);
        ghostMachineContenedor.RQG = dBase.Basics.GetRQGInTerrain(ghostMachineBase.Position2D, this) - 200;
    }
    public void ActivarGhostMachine()
    {
        // Only the base's playback is started from outside; the container plays on every
        // UpdateGhostMachine.
        ghostMachineBase.Play();
    }
    private void UpdateGhostMachine()
    {
        ghostMachineBase.Update();
        ghostMachineContenedor.Play();
        ghostMachineContenedor.Update();
    }
    public cMovable3D GhostMachine
    {
        get
        {
            return ghostMachineBase;
        }
    }
    /// <summary>
    /// Tests against ghostMachineContenedor, not the base. A point is inside when it is closer than
    /// half the container's X scale, which is 300 units for the 600 scale set in LoadGhostMachine.
    /// </summary>
    public bool IsInGhostMachineBase(Vector2 tPos)
    {
        return Math.Abs(Vector2.Distance(tPos, ghostMachineContenedor.Position2D)) < (ghostMachineContenedor.Scale2D.X / 2);
    }


    //RAY MACHINE
    private void LoadRayMachine()
    {
        // The base and the top part share one position and one scale, and Reset moves them
        // together.
        posicionRayMachine = new Vector2(1500, -800);
        escalaRayMachine = new Vector2(600, 600);
        rayMachineBase = new cAnimation2D(dBase, dMainNode, defaultMalla, "rayMachineBase", new animLimits(0, 4, 4), posicionRayMachine, escalaRayMachine, 2, true);
        rayMachineBase.Holdeable = false;
        rayMachineSuperior = new cAnimation2D(dBase, dMainNode, defaultMalla, "rayMachineSuperior", new animLimits(0, 20, 20), posicionRayMachine, escalaRayMachine, RQG, true);
        rayMachineSuperior.Holdeable = false;
        // The top part's RQG is the terrain-derived value at the base's position minus 200, the
        // same rule as the ghost machine container.
        rayMachineSuperior.RQG = dBase.Basics.GetRQGInTerrain(rayMachineBase.Position2D, this) - 200;     
    }
    public void ActivarRayMachine()
    {
        rayMachineActivada = true;
    }
    /// <summary>
    /// The radius is half the top part's X scale minus 75: 600 / 2 - 75 = 225.
    /// </summary>
    public bool IsInRayMachineBase(Vector2 tPos)
    {
        return Math.Abs(Vector2.Distance(tPos, rayMachineSuperior.Position2D)) < (rayMachineSuperior.Scale2D.X / 2)-75;
    }
    private void UpdateRayMachine()
    {
        // Plays the top animation once per activation and then clears the flag, so several
        // ActivarRayMachine calls before one update lead to a single Play.
        if (rayMachineActivada)
        {
            rayMachineActivada = false;
            rayMachineSuperior.Play();
        }

        // The base plays on every update, whether or not the machine was activated.
        rayMachineBase.Play();
        rayMachineBase.Update();
        rayMachineSuperior.Update();
    }
    public cMovable3D RayMachine
    {
        get
        {
            return rayMachineSuperior;
        }
    }

    //DECO OBJECTS
    private void LoadDecoObjects()
    {
        // Placeholder texture and unit scale; PutDecoElements sets the real texture, scale and
        // position on each Reset.
        for (int i = 0; i < MAX_DECO_OBJECTS; i++)
        {
            decoObjectList[i] = new cFondo2D(dBase, dMainNode, defaultMalla, "objetosGrandes_escenario_1_1", cGenericMovable.POSICIONATOMARPORCULO2D, Vector2.One, 2, true);
            decoObjectList[i].CameraDependantForDrawing = true;
        }       
    }

    #endregion

    #region TERRAIN STUFF

    public Vector2 GetRandomPosition()
    {
        // Picks a point in the central 80% of Scale2D, centered on the origin rather than on
        // Position2D. Example: Scale2D (2000, 1500) gives X from -800 to 800 and Y from -600 to
        // 600.
        baseScale = Scale2D * new Vector2(0.8f, 0.8f);
        float NuevaPosX = -(baseScale.X / 2) + dBase.Randomizer.GetRandomFloat(0, baseScale.X);
        float NuevaPosY = (baseScale.Y / 2) - dBase.Randomizer.GetRandomFloat(0, baseScale.Y);
        return new Vector2(NuevaPosX, NuevaPosY);
    }

    public Vector2 GetRandomScale(Vector2 range, bool cuadrada)
    {
        // Both values are drawn on every call; with cuadrada the Y draw is discarded and X is used
        // for both.
        scaleX = dBase.Randomizer.GetRandomFloat(range.X, range.Y);
        scaleY = dBase.Randomizer.GetRandomFloat(range.X, range.Y);
        if (cuadrada)
            return new Vector2(scaleX, scaleX);
        else
            return new Vector2(scaleX, scaleY);
    }



    /// <summary>
    /// Write-only. It switches to content manager 1, unloads it, sets the terrain texture and both
    /// mask textures derived from value, rereads both mask arrays, and switches back to manager 0.
    /// Example: escenario3 yields escenario3_mascara_posicionamiento and
    /// escenario3_mascara_colision.
    /// </summary>
    private string NewTerrainTextureName
    {
        set
        {
            dBase.ActiveContentManager = 1;
            dBase.ContentManager.Unload();

            TextureName = value;

            mascaraPosicionamientoName = value + "_mascara_posicionamiento";
            mascaraPosicionamientoFondo.TextureName = mascaraPosicionamientoName;
            mascaraColisionName = value + "_mascara_colision";
            mascaraColisionFondo.TextureName = mascaraColisionName;

            // The arrays must be reread after the texture swap, because placement and collision
            // read the arrays, not the textures.
            mascaraPosicionamientoArray = dBase.Utils.TextureTo2DArrayByTexture(mascaraPosicionamientoFondo.Texture);
            mascaraColisionArray = dBase.Utils.TextureTo2DArrayByTexture(mascaraColisionFondo.Texture);

            dBase.ActiveContentManager = 0;
        }
    }

    /// <param name="definicionNivel"></param>
    public void Reset(cDefinicionNivel definicionNivel)
    {
        // tipoEscenario is zero-based: 2 loads _PNG/Escenarios/escenario3.
        NewTerrainTextureName = "_PNG/Escenarios/escenario" + ((definicionNivel.defNivel.tipoEscenario) + 1);

        #region RESETEO DEL CIELO -> NUBES
        // Every cloud is deactivated first, so only the subset that SetTipoClima reactivates stays
        // on.
        for (int i = 0; i < listaNubes.Count; i++)
        {
            listaNubes[i].Desactivate();
        }
        SetTipoClima(definicionNivel.defNivel.tipoClima, definicionNivel.defNivel.velocidad);
        #endregion

        #region ASIGNACION DE ELEMENTOS
        #region estacionCarga, rayMachine
        //la estacion de carga ray machine
        if (definicionNivel.defElementos.estacionCarga > 0)
        {
            // A present machine returns to its fixed position from LoadRayMachine and gets Fading
            // 1. An absent one is parked at POSICIONATOMARPORCULO2D with Fading 0.
            rayMachineBase.Position2D = posicionRayMachine;
            rayMachineSuperior.Position2D = posicionRayMachine;
            // Random mirroring applies only to the top part.
            if (dBase.Randomizer.GetRandomInt(0, 100) < 50)
                rayMachineSuperior.SetInverseModel();
            else
                rayMachineSuperior.SetNormalModel();

            rayMachineBase.Fading = 1;
            rayMachineSuperior.Fading = 1;
        }
        else
        {
            rayMachineBase.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
            rayMachineSuperior.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
            rayMachineBase.Fading = 0;
            rayMachineSuperior.Fading = 0;
        }
        #endregion
        #region ghostMachine
        // The ghost machine follows the same place-or-park pattern; only the container is randomly
        // mirrored.
        if (definicionNivel.defElementos.ghostMachine > 0)
        {
            ghostMachineBase.Position2D = posicionGhostMachineBase;
            ghostMachineContenedor.Position2D = posicionGhostMachineContenedor;
            if (dBase.Randomizer.GetRandomInt(0, 100) < 50)
                ghostMachineContenedor.SetInverseModel();
            else
                ghostMachineContenedor.SetNormalModel();

            ghostMachineBase.Fading = 1;
            ghostMachineContenedor.Fading = 1;
        }
        else
        {
            ghostMachineBase.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
            ghostMachineContenedor.Position2D = cGenericMovable.POSICIONATOMARPORCULO2D;
            ghostMachineBase.Fading = 0;
            ghostMachineContenedor.Fading = 0;
        }
        #endregion
        #region PORTAL
        // Only NIVEL_SURVIVOR sets the portal's Fading to 0. A tipoNivel outside these cases
        // leaves the Fading from the previous level.
        switch (definicionNivel.defNivel.tipoNivel)
        {
            case cDefNivel.NIVEL_NORMAL:
                fondoPortal.Fading = 1;
                break;

            case cDefNivel.NIVEL_SURVIVOR:
                fondoPortal.Fading = 0;
                break;

            case cDefNivel.NIVEL_DEFENDER_ZONA:
                fondoPortal.Fading = 1;
                break;

            case cDefNivel.NIVEL_METEORITOS:
                fondoPortal.Fading = 1;
                break;

            case cDefNivel.NIVEL_ELIMINAR_BOSS:
                fondoPortal.Fading = 1;
                break;

            case cDefNivel.NIVEL_CARRERA:
                fondoPortal.Fading = 1;
                break;
        }
        #endregion
        #endregion


        // This must run last, because Positionate excludes pixels near the portal and machines
        // using the positions set just above.
        PutDecoElements(definicionNivel);

    }


    
    
    /// <summary>
    /// Updates the clouds, the portal, the ray machine and then the ghost machine, in that order.
    /// </summary>
    public void UpdateIA(cPlayer player )
    {
        UpdateNubes();
        UpdatePortal();

        UpdateRayMachine();
        UpdateGhostMachine();
    }
    #endregion
} // KLASS
