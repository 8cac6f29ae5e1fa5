/*
 * Sets ParticleSystem up as an explosion: 20 to 24 fast, slowly spinning sprites per burst,
 * additive blending, lifetimes of 0.5 to 1 second, and an acceleration that brakes each particle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class ExplosionParticleSystem : ParticleSystem
{

    public ExplosionParticleSystem(cBase baseVariable, int howManyEffects) : base(baseVariable, howManyEffects) { }

    protected override void InitializeConstants()
    {
        textureFilename = "explosion";
        minInitialSpeed = 40;
        maxInitialSpeed = 500;
        minAcceleration = 0;
        maxAcceleration = 0;
        minLifetime = 0.5f;
        maxLifetime = 1.0f;
        minScale = 0.3f;
        maxScale = 1.0f;
        minNumParticles = 20;
        maxNumParticles = 25;
        minRotationSpeed = -MathHelper.PiOver4;
        maxRotationSpeed = MathHelper.PiOver4;
        spriteBlendMode = BlendState.Additive;
    }

    protected override void InitializeParticle(Particle p, Vector2 where)
    {
        base.InitializeParticle(p, where);
        // Replaces the zero acceleration with one opposite to the velocity that cancels it over
        // the lifetime. Speed 300 with lifetime 0.75 gives 400 of deceleration.
        p.Acceleration = -p.Velocity / p.Lifetime;
    }

}
