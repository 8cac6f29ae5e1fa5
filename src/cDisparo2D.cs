/*
 * Base type for 2D shots: it keeps the shared cBase and scene node, an on/off flag and firing-rate
 * settings with a cTimer, while its virtual methods do nothing. Subclasses supply the real firing,
 * reset and per-frame logic by overriding NewDisparo, Reset and UpdateIA.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

//Misiles básicos 2D
public class cDisparo2D {
    //Variables
    protected cBase dBase;
    protected SceneNode dMainNode;
    protected int indiceDisparoActual;
    protected float tiempoEntreDisparos;
    protected cTimer temporizadorEntreDisparos;
    protected float escalaMaximaDisparo;
    private bool active;

    //Constructor
    public cDisparo2D(cBase baseVariable, SceneNode mainNode) {
        dBase = baseVariable;
        dMainNode = mainNode;

        //Atributos del disparo
        active = false;

        //Variables de ayuda
        indiceDisparoActual = 0;
        // Starting gap between shots, read by subclasses together with temporizadorEntreDisparos.
        tiempoEntreDisparos = 0.5f;
        this.escalaMaximaDisparo = 20.0f;

        //Inicializando el temporizador
        temporizadorEntreDisparos = new cTimer(dBase);
    }

    //Si esta on o off
    public bool Active {
        get { return active; }
        set { active = value; }
    }

    //Disparo basico
    public virtual bool NewDisparo(Vector2 origin, Vector2 target, Vector2 direction, bool force) {
        // Reports that no shot was fired, so a subclass that doesn't override this never fires.
        return false;
    }

    //reset
    public virtual void Reset() {
    }

    //UPdate solo para diferenciar si es el usuario o el PC
    public virtual void UpdateIA(cTerrain2D terreno, cBasics.cControlSkemaType skema) {      
    }
}
