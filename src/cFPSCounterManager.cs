using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/**
 * Class which contains methods to count the frame rate of the game scene
 * and displays it an a title bar.
 */
public class cFPSCounterManager : DrawableGameComponent
{
    cBase dBase;

    TimeSpan elapsedTime = TimeSpan.Zero;
    int frameRate;
    int frameCounter;
    string gameName;

    cTexto2D marcadorFPS;
    bool active;

    /**
     * Constructor which takes title as param
     */
    public cFPSCounterManager(cBase baseVariable, string name)
        : base(baseVariable.Game)
    {
        dBase = baseVariable;
        gameName = name;
        marcadorFPS = new cTexto2D(dBase, 1000 * 10);
        marcadorFPS.Position2D = new Vector2(0, -700);
        marcadorFPS.RQG = cGenericMovable.MAX_RQG;
    } // constructor

    /**
     * Override initialize
     */
    public override void Initialize()
    {
        base.Initialize();
    } // Initialize()

    public bool Active
    {
        get { return active; }
        set { active = value; }
    }

    /**
     * Override update to count frame rate and show average in title bar
     */
    public override void Update(GameTime gameTime)
    {
        // Count frames and seconds from gametime's elapsed time
        elapsedTime += gameTime.ElapsedGameTime;
        if (elapsedTime > TimeSpan.FromSeconds(1))
        {
            elapsedTime -= TimeSpan.FromSeconds(1);
            frameRate = frameCounter;
            frameCounter = 0;
        }

        if (active)
        {
            string debugString;
            if (gameTime.ElapsedGameTime.Milliseconds != 0 && gameTime.ElapsedGameTime.Milliseconds != 0)
            {
                debugString = "Render: " + (1000.0 / gameTime.ElapsedGameTime.Milliseconds) + " // " + (1000.0 / gameTime.ElapsedGameTime.Milliseconds);
                marcadorFPS.Texto = debugString;
                // Display the FPS rate in the title bar
                string varfps = frameRate.ToString();
                dBase.Game.Window.Title = gameName + "   " + varfps + "fps";
            }
        }
        // Count Frames
        frameCounter++;
    } // update()

    public float FrameRate
    {
        get { return frameRate; } // getter
    }

    public string Text
    {
        get { return gameName + "   " + frameRate + "fps"; }
    }
} // KLASS
