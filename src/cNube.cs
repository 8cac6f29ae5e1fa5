/*
 * Moves a background cloud rightward at a random speed and wraps it back to -5000 once it passes
 * +5000. Activate gives it a random place and mirroring, and Desactivate parks it hidden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cNube : cFondo2D
{
    private float velocidad;
    private Vector2 posicionActual;
    private int rangoPosiciones;

    private bool cloudActive = true;

    public cNube(cBase baseVariable, SceneNode mainNode, int index)
        : base(baseVariable, mainNode, "Otras/planoNormal", "invisible", Vector2.Zero, Vector2.One, MAX_RQG + 1 + index, true)
    {
        velocidad = dBase.Randomizer.GetRandomFloat(0.02f, 0.2f);
        // The invisible texture from the base constructor is replaced at once by a randomly
        // numbered nube texture.
        TextureName = "nube" + baseVariable.Randomizer.GetRandomInt(1, 6);

        rangoPosiciones = 5000;

        //  Escalado standard
        float escalarNube = dBase.Randomizer.GetRandomFloat(4, 8);
        // Gives a square cloud between 600 and 1200 units wide.
        Scale2D = escalarNube * new Vector2(150, 150);

        this.Activate();
    }

    public void SetVelocidad(float v)
    {
        this.velocidad = v;
    }

    public void Activate()
    {        
        Position2D = new Vector2(dBase.Randomizer.GetRandomFloat(-rangoPosiciones, rangoPosiciones),
                              dBase.Randomizer.GetRandomFloat(-rangoPosiciones, rangoPosiciones));

        // The shift can put X as high as 5512, past the wrap limit, so such a cloud jumps to -5000
        // on its first update.
        Position2D += new Vector2(512, -384);

        if(dBase.Randomizer.GetRandomInt(0, 100) < 50)
        {
            SetInverseModel();
        }
        else
        {
            SetNormalModel();
        }


        cloudActive = true;
        Fading = 1;
    }

    public void Desactivate()
    {
        this.Position2D = POSICIONATOMARPORCULO2D;
        cloudActive = false;
        Fading = 0;
    }

    public void UpdateIA()
    {
        if (cloudActive)
        {
            posicionActual = this.Position2D;

            posicionActual.X = posicionActual.X + velocidad * dBase.FSpeed;

            if (posicionActual.X > rangoPosiciones)
                posicionActual.X = -rangoPosiciones;

            Position2D = posicionActual;
        }
    }
}
