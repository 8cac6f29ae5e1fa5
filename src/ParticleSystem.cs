/*
 * Keeps a fixed pool of Particle objects, sized once at construction, and hands free ones out when
 * an effect is spawned. The constructor runs the base chain, which registers the system with the
 * 2D scene manager, and then Initialize. Initialize calls the overridable InitializeConstants
 * before it sizes the pool. LoadContent runs last and needs the textureFilename that override
 * sets. AddParticles dequeues free particles and lets InitializeParticle give each a random speed,
 * acceleration, lifetime, scale and spin within the min and max fields. Update advances the active
 * particles and re-queues those that stop being active.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

public abstract class ParticleSystem : cMovable2D
{
    static Random random = new Random();
    /// <summary>
    /// The number of particles that can be spawned right now.
    /// </summary>
    public int FreeParticleCount { get { return freeParticles.Count; } }
    #region Identificadores de prioridad de renderizado
    public const int AlphaBlendDrawOrder = 100;
    public const int AdditiveDrawOrder = 200;
    #endregion
    Texture2D texture;
    Vector2 origin;

    /// <summary>
    /// The number of full-size bursts the pool is sized to hold at once.
    /// </summary>
    int howManyEffects;

    Particle[] particles;
    /// <summary>
    /// Holds particles available for spawning; AddParticles removes them and Update returns them.
    /// </summary>
    Queue<Particle> freeParticles;

    protected int minNumParticles;
    protected int maxNumParticles;
    protected string textureFilename;
    protected float minInitialSpeed;
    protected float maxInitialSpeed;
    protected float minAcceleration;
    protected float maxAcceleration;
    protected float minRotationSpeed;
    protected float maxRotationSpeed;
    protected float minLifetime;
    protected float maxLifetime;
    protected float minScale;
    protected float maxScale;
    protected BlendState spriteBlendMode;

    protected ParticleSystem(cBase baseVariable, int howManyEffects) : base(baseVariable, MAX_RQG, "Particle_")
    {
        this.howManyEffects = howManyEffects;
        Initialize();
        LoadContent();
    }

    /// <summary>
    /// Initializes the particle system by setting up the array of particles.
    /// </summary>
    public void Initialize()
    {
        // Must run before the array is built, because the pool size uses maxNumParticles. For
        // example, ExplosionParticleSystem with howManyEffects = 4 gets 4 × 25 = 100 particles.
        InitializeConstants();

        //calculo el máximo de partículas que se pueden dibujar a la vez
        particles = new
            Particle[howManyEffects * maxNumParticles];

        //cola que almacena las partículas libres
        freeParticles = new Queue<Particle>
            (howManyEffects * maxNumParticles);

        //Inicializo las partículas
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i] = new Particle();
            // Every particle begins in the free queue.
            freeParticles.Enqueue(particles[i]);
        }
    }

    /// <summary>
    /// Sets up the constants that govern how the particle system behaves.
    /// </summary>
    protected virtual void InitializeConstants() { }

    /// <summary>
    /// Loads the particle texture and computes its origin.
    /// </summary>
    protected void LoadContent()
    {
        //Si no incializan el nombre falla la carga
        if (string.IsNullOrEmpty(textureFilename))
        {
            string message = "textureFilename wasn't set properly, so the particle system " +
                "doesn't know what texture to load. Make sure your particle system's " +
                "InitializeConstants function properly sets textureFilename.";
            // Thrown from inside the constructor, so the system is never built without a texture
            // name.
            throw new InvalidOperationException(message);
        }
        texture = dBase.ContentManager.Load<Texture2D>(textureFilename);

        // Integer division puts the origin at the texture's centre, rounded down: a width of 65
        // gives 32.
        origin.X = texture.Width / 2;
        origin.Y = texture.Height / 2;
    }

    /// <summary>
    /// Generador de números aleatorios compartido
    /// </summary>
    public static Random Random
    {
        get { return random; }
    }

    /// <summary>
    /// Dados dos damos un número randomico ubicado entre ellos 
    /// </summary>
    /// <param name="min">min</param>
    /// <param name="max">max</param>
    /// <returns>float randomico</returns>
    public static float RandomBetween(float min, float max)
    {
        // Multiplies a value in [0, 1) by the span: with min 40, max 500 and a draw of 0.5, the
        // result is 270. The result never reaches max.
        return min + (float)random.NextDouble() * (max - min);
    }

    public void AddParticles(Vector2 where)
    {
        // figure out how many particles we want to spawn, and spawn them
        int numParticles = ParticleSystem.Random.Next(minNumParticles, maxNumParticles);

        // Random.Next excludes its upper bound, so the count lies between minNumParticles and
        // maxNumParticles - 1, which is 20 to 24 for explosions. The loop also stops when the pool
        // runs out, so a burst can be partial or empty.
        for (int i = 0; i < numParticles && freeParticles.Count > 0; i++)
        {
            //sacamos una partícula libre de la lista
            Particle p = freeParticles.Dequeue();

            //y la inicializamos con los valores necesarios
            InitializeParticle(p, where);
        }
    }

    /// <summary>
    /// Velocity and acceleration share one direction; an override can adjust the particle after
    /// calling this.
    /// </summary>
    protected virtual void InitializeParticle(Particle p, Vector2
    where)
    {
        //Elige un dirección aleatoria para el movimieto de la partícula
        Vector2 direction = PickRandomDirection();

        #region PickRandomValues

        //elige un velocidad aleatoria
        float velocity = RandomBetween(minInitialSpeed,
        maxInitialSpeed);

        //elige una aceleración aleatoria
        float acceleration = RandomBetween(minAcceleration,
        maxAcceleration);

        //a lifetime for the particle
        float lifetime = RandomBetween(minLifetime, maxLifetime);

        //a scale for the particle
        float scale = RandomBetween(minScale, maxScale);

        //a rotation speed for the particle
        float rotationSpeed = RandomBetween(minRotationSpeed,
        maxRotationSpeed);
        #endregion
        //Inicializa la partícula
        p.Initialize(where, velocity * direction, acceleration *
        direction, lifetime, scale, rotationSpeed);
    }

    protected virtual Vector2 PickRandomDirection()
    {
        // The angle is drawn from [0, 2π), and cos and sin give a length-1 vector, so the
        // velocity's length equals the chosen speed.
        float angle = RandomBetween(0, MathHelper.TwoPi);
        return new Vector2((float)Math.Cos(angle),
        (float)Math.Sin(angle));
    }

    /// <summary>
    /// Advances each active particle by the seconds elapsed since the previous update. Only the
    /// change from active to inactive enqueues a particle, so each expired particle returns to the
    /// pool once.
    /// </summary>
    public void Update(GameTime gameTime)
    {
        //Calculamos el tiempo total
        float totalSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

        //recorremos el array con las particulas
        foreach (Particle p in particles)
        {
            //si la particula está activa
            if (p.Active)
            {
                //Le llamamos a su funcion para que actualice su posicion 
                p.Update(totalSeconds);

                //y si la partícula ya no está activa
                if (!p.Active)
                {
                    //lo metemos en la lista de libres
                    freeParticles.Enqueue(p);
                }
            }
        }
    }

    /// <summary>
    /// An empty hook that subclasses may override.
    /// </summary>
    public virtual void UpdateIA()
    {

    }

    public override void Draw(cGenericMovable.cDrawMode mode, Effect effect)
    {
        float normalizedLifetime, alpha;

        //para cada partícula activa
        foreach (Particle p in particles)
        {
            Console.WriteLine("aqui");
            if (p.Active)
            {
                //Calculamos el tiempo normalizado multiplicado por 4 (la constante está puesta por cuestiones de efecto visual)
                normalizedLifetime = p.TimeSinceStart / p.Lifetime;
                // The alpha is 0 at the start and end of a particle's life, 1 at its midpoint, and
                // 0.75 at a quarter of its life, so each particle fades in and then out.
                alpha = 4 * normalizedLifetime * (1 - normalizedLifetime);

                Color c = new Color(new Vector4(1, 1, 1, alpha));
            }
        }
    }
}
