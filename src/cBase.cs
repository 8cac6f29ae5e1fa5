/*
 * Holds the shared game context: the window, graphics device manager, sprite batch, 3D and 2D
 * scene managers, sound, content managers and helper objects. It also stores the per-frame elapsed
 * time that other classes read as FSpeed. The constructor creates the GraphicsDeviceManager, so it
 * must run before the game sets up graphics. Initialize then needs that device to build the sprite
 * batch and managers, and LoadContent initializes the scene managers. Each frame, Update refreshes
 * the elapsed time and drives input, managers and sound, and Draw prepares and draws both scenes.
 * Setting Locked suspends both.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

public class cBase
{
	private Game dGame;
	
	private SceneManager3D dManager3D;
	private SceneManager2D dManager2D;

	private SoundManager dSoundManager;
	
	private GraphicsDeviceManager dGraphicsDeviceManager;
	private SpriteBatch dSpriteBatch;

	private int activeContentManager;

	private float framespeed;

	private bool locked;
	
	/// <summary>
	/// ActiveContentManager selects the entry that the ContentManager property returns, so that
	/// index must stay within this list.
	/// </summary>
	private List<ContentManager> ContentManagerList = new List<ContentManager>();

	private cTexto2D debugText;
	
	private cInput input;
	private cUtils utils;
	private cRandomizer randomizer;
	private cBasics basics;

	private bool manualAspectRatioActive;
	private float manualAspectRatioValue; 

	private string texturePrefix;
	private string meshPrefix;
	private string effectPrefix;

	/// <summary>
	/// Static, so every cBase instance shares one texture table.
	/// </summary>
	private static Dictionary<string, Texture2D> textureDictionary = new Dictionary<string, Texture2D>(); 

	private List<cGenericMovable> genericMovableList = new List<cGenericMovable>();

	private string loadingText = "";
	private string loadingTextureName = "";
	
	public cBase(Game game, List<ContentManager> ContentManagerList)
	{
		dGame = game;
		
		this.ContentManagerList = ContentManagerList;
		
		// Every content manager passed in gets the same root directory, so asset paths built from
		// the prefixes below are relative to it.
		for(int i=0; i<ContentManagerList.Count; i++)
		{
			ContentManagerList[i].RootDirectory="Content/Recursos/";
		}

		dGame.Window.Title = "PNG!";
		
		dGraphicsDeviceManager = new GraphicsDeviceManager(game);
		
		manualAspectRatioActive = false;
		manualAspectRatioValue = 1.33f; 
		
		texturePrefix = "texturas/";
		meshPrefix = "mallas/";
		effectPrefix = "efectos/";
		
		locked = false;
		
		input = new cInput(this);
		utils = new cUtils(this);
		randomizer = new cRandomizer();
		basics = new cBasics(this); 
	}
	
	public void Initialize()
	{
		// Needs the device created by the GraphicsDeviceManager, so this must run after the game
		// has set up graphics.
		dSpriteBatch = new SpriteBatch(dGraphicsDeviceManager.GraphicsDevice);
		
		dManager3D = new SceneManager3D(this);
		dManager2D = new SceneManager2D(this);
		
		dSoundManager = new SoundManager();
		
		dGraphicsDeviceManager.GraphicsDevice.DepthStencilState = DepthStencilState.None;
		
		dGraphicsDeviceManager.SynchronizeWithVerticalRetrace = true;
		dGraphicsDeviceManager.PreferMultiSampling = false;
		
		int targetWidth = dGame.Window.ClientBounds.Width;
		int targetHeight = dGame.Window.ClientBounds.Height;
		
		// The back buffer is capped at 1280x720 and a smaller window keeps its size; for example,
		// 1024x768 becomes 1024x720.
		if (targetWidth > 1280) targetWidth = 1280;
		if (targetHeight > 720) targetHeight = 720;	
		
		dGraphicsDeviceManager.IsFullScreen = true;
		dGraphicsDeviceManager.PreferredBackBufferHeight = targetHeight;
		dGraphicsDeviceManager.PreferredBackBufferWidth = targetWidth;
		
		// The device settings above take effect only when this call is made.
		dGraphicsDeviceManager.ApplyChanges();
		
		debugText = new cTexto2D(this, cGenericMovable.MAX_RQG);
		
		DebugText.DiffuseColor = new Vector3(0,0,0);
	}

	public int ActiveContentManager
	{
		get{return activeContentManager;}
		set{activeContentManager = value;}
	}

	public bool ManualAspectRatioActive
	{
		get{return manualAspectRatioActive;}
		set{manualAspectRatioActive = value;}
	}

	public float ManualAspectRatioValue
	{
		get{return manualAspectRatioValue;}
		set{manualAspectRatioValue = value;}
	}

	public float FSpeed
	{
		get{return framespeed;}
	}

	public Dictionary<string, Texture2D> TextureDictionary
	{
		get{return textureDictionary;}
	}

	public string LoadingText
	{
		get{return loadingText;}
		set{loadingText = value;}
	}

	public string LoadingTextureName
	{
		get{return loadingTextureName;}
		set{loadingTextureName = value;}
	}


	public void AddGenericMovable(cGenericMovable genericMovable)
	{
		genericMovableList.Add(genericMovable);
	}
	
	public int NumActualGenericMovables
	{
		get{return genericMovableList.Count;}
	}

	public cGenericMovable GetGenericMovable(int index)
	{
		return genericMovableList[index];
	}
	
	public bool Locked
	{
		get{return locked;}
		set{locked = value;}
	}
	
	public SoundManager SoundManager
	{
		get{return dSoundManager;}
	}

	public cTexto2D DebugText
	{
		get{return debugText;}
	}
	
	public Game Game
	{
		get{return dGame;}
	}
	
	
	public cBasics Basics
	{
		get{return basics;}
	}

	public cRandomizer Randomizer
	{
		get{return randomizer;}
	}

	public cUtils Utils
	{
		get{return utils;}
	}

	public string TexturePrefix
	{
		get{return texturePrefix;}
	}

	public string MeshPrefix
	{
		get{return meshPrefix;}
	}
	
	public string EffectPrefix
	{
		get{return effectPrefix;}
	}
	
	public SceneManager3D SceneManager3D
	{
		get{return dManager3D;}
	}
	
	public SceneManager2D SceneManager2D
	{
		get{return dManager2D;}
	}
	
	public GraphicsDeviceManager GraphicsDeviceManager
	{
		get{return dGraphicsDeviceManager;}
	}
	
	public GraphicsDevice GraphicsDevice
	{
		get{return dGraphicsDeviceManager.GraphicsDevice;}
	}
	
	public SpriteBatch SpriteBatch
	{
		get{return dSpriteBatch;}
	}
	
	public ContentManager ContentManager
	{
		get{return ContentManagerList[activeContentManager];}
	}
	
	public cInput Input
	{
		get{return input;}
	}

	
	public void LoadContent()
	{
		dManager3D.Initialize();
		dManager2D.Initialize();
		DebugText.Active = true;
	}
	
	public void Update(GameTime gameTime)
	{
		// Milliseconds is only the millisecond component of the elapsed span, so a 16.6 ms frame
		// gives 16. Timers and animations scale their steps by this value.
		framespeed = gameTime.ElapsedGameTime.Milliseconds;
		
		if(!locked)
		{
			input.Update();
			
			if(ManualAspectRatioActive && Input.GetPushed(cInput.cPushable.KEY_F6, false))
			{
				// The exact compare holds because the toggle writes the same 16f / 9f expression.
				// From the starting 1.33, the first F6 press picks 16:9 and the next picks 4:3.
				if(ManualAspectRatioValue == 16f / 9f)
				{
					ManualAspectRatioValue = 4f / 3f;
				}
				else
				{
					ManualAspectRatioValue = 16f / 9f;
				}
			}
			
			// Escape is read straight from the keyboard, not through cInput, and exits the game
			// only while unlocked.
			if (Keyboard.GetState().IsKeyDown(Keys.Escape))
				dGame.Exit();
			
			// None of this runs while Locked is set. Elapsed time is still refreshed above, but no
			// managed state advances.
			dManager3D.Update();
			dManager2D.Update();
			SoundManager.Update(gameTime);
		}
	}
	
	public void Draw(GameTime gameTime)
	{
		if(!locked)
		{
			// Both scenes are prepared before either one draws, and the 2D pass is drawn after the
			// 3D one.
			dManager3D.PrepareForDraw();
			dManager2D.PrepareForDraw();

			dManager3D.Draw();
			dManager2D.Draw();
		}
	}
}
