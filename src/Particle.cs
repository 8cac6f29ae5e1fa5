/*
 * One particle of a ParticleSystem: where it is, how it moves, and how long it has lived. It is
 * active while its age is below its lifetime, so a new particle, with no lifetime yet, is free.
 */
using Microsoft.Xna.Framework;

public class Particle
{
    private Vector2 position;
    private Vector2 velocity;
    private Vector2 acceleration;
    private float lifetime;
    private float timeSinceStart;

    public Particle()
    {
    }

    public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration, float lifetime, float scale, float rotationSpeed)
    {
        this.position = position;
        this.velocity = velocity;
        this.acceleration = acceleration;
        this.lifetime = lifetime;
        this.timeSinceStart = 0;
    }

    public void Update(float seconds)
    {
        velocity += acceleration * seconds;
        position += velocity * seconds;
        timeSinceStart += seconds;
    }

    public bool Active
    {
        get { return timeSinceStart < lifetime; }
    }

    public float TimeSinceStart
    {
        get { return timeSinceStart; }
    }

    public float Lifetime
    {
        get { return lifetime; }
    }

    public Vector2 Velocity
    {
        get { return velocity; }
    }

    public Vector2 Acceleration
    {
        get { return acceleration; }
        set { acceleration = value; }
    }
}
