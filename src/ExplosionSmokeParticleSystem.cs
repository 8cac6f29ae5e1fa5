/*
 * Smoke puff for explosions; it only fills in the base ParticleSystem tuning values: texture,
 * speed, acceleration, lifetime, scale, particle count, spin range and alpha blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

// A subclass of ParticleSystem used for the explosion smoke effect.
public class ExplosionSmokeParticleSystem : ParticleSystem {
    //Constructor
    public ExplosionSmokeParticleSystem(cBase baseVariable, int howManyEffects)
        : base(baseVariable, howManyEffects) {
    }

    //Pone todas la constant necesarias
    protected override void InitializeConstants() {
        textureFilename = "smoke";

        minInitialSpeed = 20;
        maxInitialSpeed = 200;

        minAcceleration = -10;
        maxAcceleration = -50;

        minLifetime = 1.0f;
        maxLifetime = 2.5f;

        minScale = 1.0f;
        maxScale = 2.0f;

        // Each effect emits between 10 and 20 particles.
        minNumParticles = 10;
        maxNumParticles = 20;

        // Spin may go either way, up to π/4 in size.
        minRotationSpeed = -MathHelper.PiOver4;
        maxRotationSpeed = MathHelper.PiOver4;

        spriteBlendMode = BlendState.NonPremultiplied;
    }
}
