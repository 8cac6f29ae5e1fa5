/*
 * Loads a content-pipeline Model when constructed and draws it in the way picked by the cDrawMode
 * passed to Draw. The modes are an unlit textured plane, a lit pass through one shared
 * BasicEffect, and passes that put a caller-supplied Effect on every mesh part for depth maps or
 * shadow receiving. Position and Scale come from the parent node, not from the entity. The texture
 * is looked up in a shared dictionary or loaded through the ContentManager with a prefix, as the
 * constructor flag chooses. Each pass writes its effect into the mesh parts, and it stays there
 * until another pass replaces it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content; 
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class Entity : cMovable3D
{
	//Texturing control
	private Model model;
	private bool alphaON;
	private bool variableAlphaMode;
	private bool simplePlane; 
	private bool textured;
	private bool manualTexture;
	private string manualTextureName;
	private Texture2D texture; 

	//Shadow control
	private bool castShadows;
	private bool receiveShadows;
	private bool smoothShadows;

	//Culling control
	private CullMode cullMode;

	//Optimize control
	private bool cameraDependantForDrawing;
	private float drawingDistance;
	private bool doDraw;
	private Vector2 posCamara;
	private Vector2 posEntity;

	private bool textureDictionary; // false: load texture independently : true: load form texture dictionary
	
	/// <summary>
	/// Set to true when ManualTextureName misses the texture dictionary; this class never sets it
	/// back to false.
	/// </summary>
	private bool falloEnTextura;

	private BasicEffect basicEffect; // created once, for BasicDraw

	/// <summary>
	/// The model loads at once from dBase.ContentManager, so path must be a content asset name and
	/// the inherited dBase must already be usable when the base constructor returns.
	/// </summary>
	public Entity(cBase baseVariable, string path, string entName, bool dictionary)
		: base(baseVariable, 0, entName, true)
	{
		textured = true;
		alphaON = false;
		variableAlphaMode = false;
		simplePlane = false;
		manualTexture = false;
		textureDictionary = dictionary;
		manualTextureName = "default_texture";

		castShadows = true;
		receiveShadows = true;
		smoothShadows = false;

		// Used only by DrawPlane, and only while cameraDependantForDrawing is true.
		drawingDistance = 13000.0f;

		cameraDependantForDrawing = false;

		LoadModel(dBase.ContentManager, path);
	}

	//Basic entity methods
	public bool CameraDependantForDrawing
	{
		get { return cameraDependantForDrawing; }
		set { cameraDependantForDrawing = value; }
	}

	public float DrawingDistance
	{
		get { return drawingDistance; }
		set { drawingDistance = value; }
	}

	/// <summary>
	/// There is no setter here; the entity follows its parent and reports the origin when it has
	/// none.
	/// </summary>
	public override Vector3 Position
	{
		get
		{
			if (parent != null) return parent.Position;
			else return Vector3.Zero;
		}

	}

	/// <summary>
	/// With no parent the scale reads as zero on every axis, not as one.
	/// </summary>
	public override Vector3 Scale
	{
		get
		{
			if (parent != null) return parent.Scale;
			else return Vector3.Zero;
		}
	}

	// Texturing methods

	public CullMode CullMode { get { return cullMode; }
		set { cullMode = value; }
	}

	public bool AlphaON
	{
		get { return alphaON; }
		set { alphaON = value; }
	}

	public bool VariableAlphaMode
	{
		get { return variableAlphaMode; }
		set { variableAlphaMode = value; }
	}

	public bool SimplePlane
	{
		get { return simplePlane; }
		set { simplePlane = value; }
	}

	public bool ManualTexture
	{
		get { return manualTexture; }
		set { manualTexture = value; }
	}

	public string ManualTextureName
	{
		get { return manualTextureName; }
		// In dictionary mode the name is kept as given and the texture comes from
		// dBase.TextureDictionary. Otherwise dBase.TexturePrefix is put in front and the asset is
		// loaded; with a prefix of "tex/", the value "grass" loads "tex/grass". Either way the
		// name is published to dBase.LoadingTextureName first. Setting this does not turn on
		// ManualTexture.
		set
		{
			if (textureDictionary)
			{
				manualTextureName = value;
				dBase.LoadingTextureName = manualTextureName;

				if (!dBase.TextureDictionary.TryGetValue(manualTextureName, out texture))
				{ falloEnTextura = true; }
			}
			else
			{
				manualTextureName = dBase.TexturePrefix + value;
				dBase.LoadingTextureName = manualTextureName;
				texture = dBase.ContentManager.Load<Texture2D>(manualTextureName);
			}
		}
	}

	public Texture2D Texture
	{
		get { return texture; }
		set { texture = value; }
	}

	public bool Textured
	{
		get { return textured; }
		set { textured = value; }
	}

	// Shadow methods

	public override bool CastShadows
	{
		get { return castShadows; }
		set { castShadows = value; }
	}

	public bool ReceiveShadows
	{
		get { return receiveShadows; }
		// Setting this also overwrites CastShadows with the same value, so set CastShadows after
		// it if the two should differ.
		set { receiveShadows = value; castShadows = value; }
	}

	public bool SmoothShadows
	{
		get { return smoothShadows; }
		set { smoothShadows = value; }
	}

	//About model
	public override Model Model
	{
		get { return model; }
		set { model = value; }
	}

	public void LoadModel(ContentManager content, string path)
	{
		model = content.Load<Model>(path);
	}

	//Draw methods
	public override void Draw(cDrawMode mode, Effect effect)
	{
		// Normal mode picks the plane pass for simple planes, then the shadow-receiving pass using
		// the given effect, and otherwise the basic lit pass. A mode not listed here draws
		// nothing.
		switch (mode)
		{
			case cDrawMode.normal:
				{
					if (simplePlane)
						DrawPlane();
					else
						if (receiveShadows)
							DrawShadows(effect);
						else
							BasicDraw();
					break;
				}
			case cDrawMode.simple:
				{
					SimpleDraw();
					break;
				}
			case cDrawMode.plane:
				{
					DrawPlane();
					break;
				}
			case cDrawMode.basic:
				{
					BasicDraw();
					break;
				}
			case cDrawMode.depthmap:
				{
					DrawDepthMap(effect);
					break;
				}
			case cDrawMode.shadows:
				{
					DrawShadows(effect);
					break;
				}
		}
	}

	private void SimpleDraw()
	{
		if (simplePlane)
		{
			DrawPlane();
		}
		else
		{
			BasicDraw();
		}
	}

	//Used to benefit. Draw distance
	public float Distance2DFromCamera
	{
		// Only X and Y count and Z is ignored: a camera at (0,0,500) and an entity at (300,400,0)
		// are 500 apart. The fields posCamara and posEntity are overwritten on each read.
		get
		{
			posCamara = new Vector2(dBase.SceneManager3D.ActualCamera.Position.X, dBase.SceneManager3D.ActualCamera.Position.Y);
			posEntity = new Vector2(this.Position.X, this.Position.Y);
			return Math.Abs(Vector2.Distance(posCamara, posEntity));
		}
	}

	private void DrawPlane()
	{
		// Reset on each call so that a cull from an earlier frame does not carry over.
		doDraw = true;
		if(cameraDependantForDrawing)
			if (Distance2DFromCamera > drawingDistance) { doDraw = false; }
		// This requires simplePlane, so asking for plane mode on an entity that is not a plane
		// draws nothing.
		if (doDraw && simplePlane && Visible && Fading > 0.0f)
		{
			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (BasicEffect effect in mesh.Effects)
				{
					// diffuseColor and fading are inherited fields; the plane is drawn unlit with
					// the entity's own texture.
					effect.DiffuseColor = diffuseColor;
					effect.Alpha = fading;
					effect.LightingEnabled = false;
					effect.World = (localWorld);
					effect.View = dBase.SceneManager3D.ActualCamera.View;
					effect.Projection = dBase.SceneManager3D.ActualCamera.Projection;
					effect.TextureEnabled = true;
					effect.Texture = texture;
				}
				mesh.Draw();
			}
		}
	}

	/// <summary>
	/// Every part of every mesh gets the same BasicEffect, which is created on the first call and
	/// reused after that. Its matrices and alpha are set again for each mesh just before that mesh
	/// draws.
	/// </summary>
	private void BasicDraw()
	{
		if (!simplePlane && Visible && Fading > 0.0f)
		{
			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					part.Effect = basicEffect ?? (basicEffect = new BasicEffect(dBase.GraphicsDevice));
				}
				foreach (BasicEffect effect in mesh.Effects)
				{
					effect.Alpha = fading;
					effect.EnableDefaultLighting();
					effect.World = localWorld;
					effect.View = dBase.SceneManager3D.ActualCamera.View;
					effect.Projection = dBase.SceneManager3D.ActualCamera.Projection;
					effect.TextureEnabled = true;
				}
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					BasicEffect effect = (BasicEffect)part.Effect;
					// The texture is set through each part because all of them share the one
					// BasicEffect.
					effect.Texture = texture;
				}
				mesh.Draw();
			}
		}
	}

	/// <summary>
	/// Puts the caller's effect on every part and sets none of its parameters, so the caller must
	/// set matrices and technique before calling.
	/// </summary>
	private void DrawDepthMap(Effect effect)
	{
		if (!simplePlane && Visible && Fading > 0.0f)
		{
			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					part.Effect = effect;
				}
				mesh.Draw();
			}
		}
	}

	/// <summary>
	/// Only World and, when textured, Texture are set here, so the effect must declare parameters
	/// with those names. The caller sets view, projection and light values. LocalWorld is read
	/// through the property, not through the field the other passes use.
	/// </summary>
	private void DrawShadows(Effect effect)
	{
		if (!simplePlane && Visible && Fading > 0.0f)
		{
			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					part.Effect = effect;
					effect.Parameters["World"].SetValue(LocalWorld);
					
					if (textured)
					{
						effect.Parameters["Texture"].SetValue((Texture)texture);
					}
					
				}
				mesh.Draw();
			}
		}
	}
}
