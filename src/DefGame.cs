/* Definiciones del juego:
 * DefinicionNivel: objeto que contiene las definiciones de la creación del nivel actual
 * DefinicionNivel.DefNivel: tipo de nivel, escenario, objetivo, hora del día, tipo de tiempo, velocidad y tiempo del nivel.
 * DefinicionNivel.DefElementos: estaciones de recarga, ghostmachines, objetos gigantes, grandes, medianos y pequeños.
 * DefinicionNivel.DefFantasmas: cantidad de fantasmas de cada tipo que aparecerán en el nivel.
 */

/// <summary>Creamos la primera definición de nivel, que será de tipo descriptivo.</summary>
public class cDefinicionNivel
{
    /// <summary>
    /// The fields are public and mutable, and the constructor stores the references it receives, so
    /// every holder of this object or its parts sees and can change the same level data.
    /// </summary>
    public cDefNivel defNivel;
    public cDefElementos defElementos;
    public cDefFantasmas defFantasmas;
    public cDefItems defItems;
    /// <summary>Inicializamos los elementos de la definición del nivel alojándolos en la ram.</summary>
    public cDefinicionNivel(cDefNivel defNivel,
        cDefElementos defElementos,
        cDefFantasmas defFantasmas,
        cDefItems defItems)
    {
        this.defNivel = defNivel;
        this.defElementos = defElementos;
        this.defFantasmas = defFantasmas;
        this.defItems = defItems;
    }//Fin de Constructor
}//Fin de la clase cDefinicionNivel

/// <summary>Creamos la segunda definición de nivel, que será de tipo descriptivo.</summary>
public class cDefNivel
{
    /// <summary>
    /// These are fixed codes for level kinds; nothing in this class restricts tipoNivel to them.
    /// </summary>
    public const int NIVEL_NORMAL = 0;//objetivo: destruir todos los fantasmas del nivel
    public const int NIVEL_SURVIVOR = 1;//objetivo: sobrevivir el tiempo especificado
    public const int NIVEL_DEFENDER_ZONA = 2;//objetivo: Defender la zona de los misiles el tiempo especificado
    public const int NIVEL_METEORITOS = 3;//objetivo: No morir por la lluvia de meteoritos
    public const int NIVEL_ELIMINAR_BOSS = 4;//objetivo: Eliminar al Boss de Fantasía (Ghost)
    public const int NIVEL_CARRERA = 5;//Hay que llegar a cierto punto antes de que salgan de galaxia

    /// <summary>
    /// Plain ints with no range checks; nothing here gives their units or limits.
    /// </summary>
    public int tipoNivel;
    public int tipoEscenario;
    public int objetivoNivel;
    public int tipoClima;
    public int horaDelDia;
    public int velocidad;
    public int tiempo;
    /// <summary>
    /// Stored as given, like every count in these classes, so zero and negative values are not
    /// rejected.
    /// </summary>
    public int numFantasmasInterioresEnJefeFinal;//Se puede mostrar la interacción entre más de un enjambre en un nivel

    /// <summary>Inicializamos los elementos de la segunda definición de nivel alojándolos en la ram.</summary>
    public cDefNivel(int tipoNivel, int tipoEscenario, int objetivoNivel,
        int horaDelDia, int tipoClima, int velocidad, int tiempo, int numFantasmasInterioresEnJefeFinal)
    {
        this.tipoNivel = tipoNivel;
        this.tipoEscenario = tipoEscenario;
        this.objetivoNivel = objetivoNivel;
        // The constructor takes horaDelDia fourth and tipoClima fifth, the reverse of the field
        // order. Swapping them at a call site compiles silently, since both are int.
        this.horaDelDia = horaDelDia;
        this.tipoClima = tipoClima;
        this.velocidad = velocidad;
        this.tiempo = tiempo;
        this.numFantasmasInterioresEnJefeFinal = numFantasmasInterioresEnJefeFinal;
    }//Fin de Constructor
}//Fin de la clase cDefNivel

/// <summary>Creamos la tercera definición de nivel, que será de tipo descriptivo.</summary>
public class cDefElementos
{
    /// <summary>
    /// Int fields set once by the constructor and never checked; 0 is accepted.
    /// </summary>
    public int estacionCarga;
    public int ghostMachine;
    public int objetosMuyGrandes;
    public int objetosGrandes;
    public int objetosMedianos;
    public int objetosPequenos;

    /// <summary>Inicializamos los elementos de la tercera definición de nivel alojándolos en la ram.</summary>
    public cDefElementos(int estacionCarga, int ghostMachine,
        int objetosMuyGrandes, int objetosGrandes, int objetosMedianos, int objetosPequenos)
    {
        this.estacionCarga = estacionCarga;
        this.ghostMachine = ghostMachine;
        this.objetosMuyGrandes = objetosMuyGrandes;
        // The order of assignment differs from the parameter order, which changes nothing because
        // each field is set by name. Callers still pass objetosMuyGrandes, objetosGrandes,
        // objetosMedianos and objetosPequenos in that order.
        this.objetosMedianos = objetosMedianos;
        this.objetosGrandes = objetosGrandes;
        this.objetosPequenos = objetosPequenos;
    }//Fin de Constructor
}//Fin de la clase cDefElementos

/// <summary>Creamos la cuarta definición de nivel, que será de tipo descriptivo.</summary>
public class cDefFantasmas
{
    /// <summary>
    /// One count per ghost kind, passed in this same order; a wrong order is not caught because all
    /// of them are int.
    /// </summary>
    public int numFantasmasRojos;
    public int numFantasmasAzules;
    public int numFantasmasVerdes;
    public int numFantasmasToxicos;
    public int numFantasmasGordos;
    public int numFantasmaskamikazes;

    /// <summary>Inicializamos los elementos de la cuarta definición de nivel alojándolos en la ram.</summary>
    public cDefFantasmas(int numFantasmasRojos, int numFantasmasAzules,
        int numFantasmasVerdes, int numFantasmasToxicos,
        int numFantasmasGordos, int numFantasmaskamikazes)
    {
        this.numFantasmasRojos = numFantasmasRojos;
        this.numFantasmasAzules = numFantasmasAzules;
        this.numFantasmasVerdes = numFantasmasVerdes;
        this.numFantasmasToxicos = numFantasmasToxicos;
        this.numFantasmasGordos = numFantasmasGordos;
        this.numFantasmaskamikazes = numFantasmaskamikazes;
    }//Fin de Constructor
}//Fin de la clase cDefFantasmas

/// <summary>
/// Ten int slots, item1 to item10, each set from the argument in the same position.
/// </summary>
public class cDefItems
{
    public int item1;
    public int item2;
    public int item3;
    public int item4;
    public int item5;
    public int item6;
    public int item7;
    public int item8;
    public int item9;
    public int item10;

    public cDefItems(
        int item1,
        int item2,
        int item3,
        int item4,
        int item5,
        int item6,
        int item7,
        int item8,
        int item9,
        int item10)
    {
        // Every slot must be supplied, because this class has no shorter constructor and no
        // defaults.
        this.item1 = item1;
        this.item2 = item2;
        this.item3 = item3;
        this.item4 = item4;
        this.item5 = item5;
        this.item6 = item6;
        this.item7 = item7;
        this.item8 = item8;
        this.item9 = item9;
        this.item10 = item10;
    }
}
