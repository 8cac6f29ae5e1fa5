/*
 * Turns the mesh object into a flat, textured plane at Z 0 with Z scale 1. Its alpha is switched
 * on or off by a constructor flag, and its texture is chosen by name. The normal and inverted
 * plane meshes are loaded once, so callers can swap between them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cObject2D : cObject
{
	private Model normalModel;
	private Model inverseModel;
	public cObject2D(cBase baseVariable, SceneNode mainNode, string malla, Vector2 position, Vector2 scale, bool alpha, int RQG, bool dictionary):base(baseVariable, mainNode, malla, new Vector3(position.X, position.Y, 0), new Vector3(scale.X, scale.Y, 1f), dictionary)
	{
		this.Entity.CastShadows = false;
		this.Entity.Textured = true;
		this.Entity.ManualTexture = true;
		this.Entity.SimplePlane = true;
		this.Entity.AlphaON = alpha;
		this.Entity.RQG = RQG;
		// Both meshes come from whichever content manager is active at construction time.
		normalModel = dBase.ContentManager.Load<Model>(dBase.MeshPrefix + defaultMalla);
		inverseModel = dBase.ContentManager.Load<Model>(dBase.MeshPrefix + defaultMallaInvertida);

	}

	public void SetNormalModel()
	{
		EntityModel = normalModel;
	}

	public void SetInverseModel()
	{
		EntityModel = inverseModel;
	}

	public Texture2D Texture
	{
		get
		{
			return this.Entity.Texture;
		}
		set
		{
			this.Entity.Texture = value;
		}
	}
	
	/// <summary>
	/// cAnimation2D writes its frame names through this property.
	/// </summary>
	public string TextureName
	{
		get
		{
			return this.Entity.ManualTextureName;
		}
		set
		{
			this.Entity.ManualTextureName = value;
		}
	}
    
    public override Vector2 Position2D
    {
    	get{return new Vector2(Position.X, Position.Y);}
    	// Keeps the current Z.
    	set{Position = new Vector3(value.X, value.Y, Position.Z);}
    }
	
	public override Vector2 Scale2D
    {
    	get{return new Vector2(Scale.X, Scale.Y);}
    	// The Z scale is always reset to 1.
    	set{Scale = new Vector3(value.X, value.Y, 1);}
    }
}
