/*
 * Plays a frame sequence on a 2D object by swapping its texture name instead of moving it. Update
 * advances a timer scaled by the global frame-speed factor and steps the frame index whenever the
 * timer passes 1000. At the upper limit it wraps, or stops if looping is off, and it always sets
 * the texture to the base name plus a four-digit index. Play, Stop and Pause set mutually
 * exclusive flags that choose which branch Update takes; with none of them set, Update only
 * reapplies the current frame.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

#region Cinemática animada con un textura.Se modifica la textura en vez de la posición o rotación. Se actualiza en el Update basado en los frames del juego
/*************************************
* Clase AnimationReal2D    ******
*************************************/
public class cAnimationReal2D : cBasic2DObject//Ya no es abstracto, ya que un cAnimation2D nos permitirá usar cada textura en relación a un index.
{
    /*************
     * CAMPOS   *
     ************/
    #region Variables de Instancia
    private int animationPlayOffset;//Validación del incremento/decremento de los índices de las texturas en función de el sentido en el que se recorran, cada 4 frames cambiamos la textura en la que nos quedamos.(Por ejemplo)
    /// <summary>
    /// X is the first frame, Y is exclusive because reaching it wraps, and Z is the timer rate;
    /// limits (0, 25, 25) show frames 0 to 24.
    /// </summary>
    private animLimits animationLimits;
    /// <summary>
    /// Starts at 0, not at X; it moves to X only through Stop, a wrap, or assigning different
    /// limits.
    /// </summary>
    private int actualAnimation;
    private string baseTextureName;
    private float speed;//Nos proporcionará una visión de la rapidez con l aque se usa secuencialmente cada textura de nuestra cinemática
    private float timeController;

    private bool play;
    private bool stop;
    private bool pause;
    private bool loop;
    /// <summary>
    /// True only from the update that wrapped until the next playing update, which clears it again.
    /// </summary>
    private bool ended;

    private string prefijo;//Base para luego poder insertar los numeros de textura de la secuencia(Suma de tres números)
    private string numTexString;
    #endregion


    /********************
     * CONSTRUCTORES   *
     *******************/
    #region Constructor
    public cAnimationReal2D
        (cBase baseVariable,
        string name,
        animLimits limits,
        Vector2 pos,
        Vector2 sca,
        int RQG,
        bool dictionary)
        : base(baseVariable,
        name,
        pos,
        sca,
        RQG,
        dictionary)
    {
        this.baseTextureName = name;
        this.animationLimits = limits;
        this.speed = animationLimits.Z;
        this.animationPlayOffset = 1;
    }//Fin de Constructor
    #endregion


    /************************************************
     * GETTERS Y SETTERS DEL PUENTE PARA EL ALUMNO  *
     ************************************************/
    #region Getters y Setters
    public int ActualAnimation
    {
        get { return actualAnimation; }
        set { actualAnimation = value; }
    }//Fin de ActualAnimation

    public int AnimationPlayOffset
    {
        get { return animationPlayOffset; }
        set { animationPlayOffset = value; }
    }//Fin de AnimationPlayOffset

    public string BaseTextureName
    {
        get { return baseTextureName; }
        set { baseTextureName = value; }
    }//Fin de baseTextureName
    #endregion


    /**************
     * PRIVATES   *
     **************/
    #region Métodos Private
    #region actualiza la textura
    void UpdateTexture()
    {
        if (play)
        {
            ended = false;
            // Dividing by the step keeps the average pace. With speed 25 and FSpeed 1, a step of 1
            // advances one frame every 40 calls, while a step of 2 advances two frames every 80
            // calls.
            timeController += speed * dBase.FSpeed / animationPlayOffset;//Se actualiza el cronometro que faculta los saltos de imagen en el "tiempo real", dBase.fSpeed==Procedimiento de actualización del movimiento de todos los movibles, éste factor redondea diferencias de tiempos entre frames, si los frames son posteriores o anteriores temporalmente los movimientos se ajustarán en el tiempo.
            if (timeController >= 1000)//Cada segundo, 1000 milésimas (RECORDEMOS QUE USAMOS MILIGHTS POR SEGUNDO COMO UNIDAD BASE DEL TIEMPO)
            {
                // The timer restarts at 0 instead of keeping the excess, so any overshoot past
                // 1000 is dropped.
                timeController = 0;
                actualAnimation += animationPlayOffset;
                if (actualAnimation >= animationLimits.Y)//Ciclo de +animationPlayOffset
                {
                    // With looping off, the wrap to X is shown and Stop then holds it there, so a
                    // one-shot sequence ends on its first frame.
                    actualAnimation = animationLimits.X;
                    ended = true;
                    if (!loop)
                    {
                        Stop();
                    }//Fin de Cond
                }//Fin de Cond
            }//Fin de Cond
        }//Fin de Cond
        else if (stop)
        {
            timeController = 0;
            actualAnimation = animationLimits.X;//La posición del objeto donde se encontrase, será ocupada por la posición de imagen=0/al minX=0
        }//Fin de Cond
        else if (pause)
        {
            // Pause keeps the current frame but discards partial progress, so after Play the next
            // step needs a full 1000 again.
            timeController = 0;//Se resetea el controlador por lo que reiniciamos los ciclos de los frames
        }//Fin de Cond
        SetTextureByIndex(actualAnimation);//Las texturas de nuestra secuencia animada estarán nombradas por porciones
    }//Fin de UpdateTexture
    #endregion

    #region establece la textura por indice
    void SetTextureByIndex(int index)
    {
        prefijo = "_";
        // Zero-pads the index to four digits: base "fx" with index 7 gives "fx_0007", 42 gives
        // "fx_0042", and 1234 gives "fx_1234".
        if (index < 10)//Probando grandes secuencias de animación
        {
            prefijo = "_000";
        }//Fin de Cond
        else if (index < 100)//Probando grandes secuencias de animación
        {
            prefijo = "_00";
        }//Fin de Cond
        else if (index < 1000)//Probando grandes secuencias de animación
        {
            prefijo = "_0";
        }//Fin de Cond
        /*Else filtra superiores a 1000, no hay prefijo*/
        numTexString = Convert.ToString(index);
        prefijo = baseTextureName + prefijo + numTexString;
        TextureName = prefijo;
    }//Fin de SetTextureByIndex
    #endregion
    #endregion


    /***********
     * PUBLICS *
     ***********/
    #region Métodos Public
    #region AnimationLimits (Getters y Setters)
    public animLimits AnimationLimits
    {
        get { return animationLimits; }
        set
        {
            // Assigning equal limits is ignored, so the current frame and speed survive; different
            // limits restart from the new X at the new speed.
            if (animationLimits != value)
            {
                animationLimits = value;
                actualAnimation = animationLimits.X;
                speed = animationLimits.Z;
            }//Fin de Cond
        }
    }//Fin de AnimationLimits
    #endregion

    #region play a la animacion
    public void Play()
    {
        // Does not reset the frame, so Play after Pause continues from the held frame and Play
        // after Stop starts from X.
        play = true;
        stop = false;
        pause = false;
    }//Fin de Play
    #endregion

    #region Stop a la animacion
    public void Stop()
    {
        play = false;
        stop = true;
        pause = false;
    }//Fin de Stop
    #endregion

    #region Pausa a la animación 
    public void Pause()
    {
        play = false;
        stop = false;
        pause = true;
    }
    #endregion

    #region pone la animacion en loop
    public void SetLoop(bool l)
    {
        loop = l;
    }
    #endregion

    #region el estado se actualiza
    public bool GetEndState()
    {
        return ended;
    }
    #endregion

    #region si la animacion se a empezado o no
    public bool IsPlaying()
    {
        return play;
    }
    #endregion

    /// <summary>
    /// Call once per game update for the timer to advance; every call also rewrites TextureName.
    /// </summary>
    public void Update() { UpdateTexture(); }
    #endregion
}//Fin de la clase
#endregion
