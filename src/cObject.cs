/*
 * Wraps a mesh entity attached to its own child node under a given scene node. It exposes the
 * entity's material colours, fading, render group and draw settings, and the node's transform and
 * visibility, through overridable properties. It also holds gameplay values clamped to 0..100
 * (life, resistance and power) and two timers. Each Position assignment records the previous node
 * position, so Direction reports the movement made by the last assignment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

public class cObject : cMovable3D
{

	/// <summary>
	/// Mesh names relative to MeshPrefix. cObject2D loads the normal and inverted planes from
	/// these.
	/// </summary>
	public const string defaultMalla = "Otras/planoNormal";
	public const string defaultMallaInvertida = "Otras/planoNormal_invertido";

	public const string distorterMalla = "Otras/planoNormalDistorter";
	
	protected SceneNode dMainNode;
	protected Vector3 originalPosition;
	protected Vector3 originalScale;
	/// <summary>
	/// The node position before the most recent Position set. Only that setter updates it.
	/// </summary>
	private Vector3 lastPosition;
	
	private Entity dEntity;
	private SceneNode dNode;

	private cTimer temporizadorEntreCambios;

	private float porcentajeVida;
	private float porcentajeResistencia;

	private float porcentajePoder;

	private Vector3 dirActual;

	protected cTimer temporizadorInvencible;

	public cObject(cBase baseVariable, SceneNode mainNode, string malla, Vector3 position, Vector3 scale, bool dictionary):base(baseVariable, 0, "object_", false)
	{
		dMainNode = mainNode;
		// The mesh path combines MeshPrefix with the mesh name, and the dictionary flag is passed
		// on to the entity.
		dEntity = new Entity(dBase, dBase.MeshPrefix + malla, malla, dictionary);
		dNode = dMainNode.CreateChildSceneNode();
		dNode.Position = position;
		dNode.Scale = scale;
		dNode.AttachObject(dEntity);
		
		// The initial transform is kept in protected fields for subclasses.
		originalPosition = position;
		originalScale = scale;

		// Objects start with full life and resistance and no power.
		porcentajeVida = 100;
		porcentajeResistencia = 100;
		porcentajePoder = 0;
		
		// Equal to the start position, so Direction is zero until the first Position set.
		lastPosition = dNode.Position;

		temporizadorEntreCambios = new cTimer(dBase);

		temporizadorInvencible = new cTimer(dBase);	
	}

	public cTimer TemporizadorInvencible
	{
		get{return temporizadorInvencible;}
	}
	
	public Model EntityModel
	{
		get { return dEntity.Model; }
		set{ dEntity.Model = value; }
	}
	
	public override int DictIndex
	{
		get { return dEntity.DictIndex; }
		set{ dEntity.DictIndex = value; }
	}

	public override Vector3 DiffuseColor
	{
		get
		{
			 return this.Entity.DiffuseColor;
		}
		set
		{
			this.Entity.DiffuseColor = value;
		}

	}

	public override Vector3 AmbientColor
	{
		get
		{
			 return this.Entity.AmbientColor;
		}
		set
		{
			this.Entity.AmbientColor = value;
		}

	}

	public override Vector3 SpecularColor
	{
		get
		{
			 return this.Entity.SpecularColor;
		}
		set
		{
			this.Entity.SpecularColor = value;
		}

	}


	public float DrawingDistance
	{
		get
		{
			return this.Entity.DrawingDistance;
		}
		set
		{
			this.Entity.DrawingDistance = value;
		}
	}

	public bool CameraDependantForDrawing
	{
		get
		{
			return this.Entity.CameraDependantForDrawing;
		}
		set
		{
			this.Entity.CameraDependantForDrawing = value;
		}
	}

	public float PorcentajePoder
	{
		get
		{
			return porcentajePoder;

		}
		set
		{
			porcentajePoder = value;
			// Clamped into 0..100: -5 becomes 0 and 130 becomes 100. Life and resistance clamp the
			// same way.
			if(porcentajePoder <= 0)
			{
				porcentajePoder = 0;
			}
			if(porcentajePoder >= 100)
			{
				porcentajePoder = 100;
			}

		}
	}

	public float PorcentajeVida
	{
		get
		{
			return porcentajeVida;

		}
		set
		{
			porcentajeVida = value;
			if(porcentajeVida < 0)
			{
				porcentajeVida = 0;
			}
			if(porcentajeVida > 100)
			{
				porcentajeVida = 100;
			}

		}
	}
	

	public float PorcentajeResistencia
	{
		get
		{
			return porcentajeResistencia;

		}
		set
		{
			porcentajeResistencia = value;
			if(porcentajeResistencia < 0)
			{
				porcentajeResistencia = 0;
			}
			if(porcentajeResistencia > 100)
			{
				porcentajeResistencia = 100;
			}

		}
	}
	

	public cTimer TemporizadorEntreCambios
	{
		get
		{
			return temporizadorEntreCambios; 
		}
	}
	
	public SceneNode Node
	{
		get{return dNode;}
	}
	
	public Entity Entity
	{
		get{return dEntity;}
	}

	public override float Fading
	{
		get {return dEntity.Fading;}
		set { dEntity.Fading = value; }
	}

	public override bool Visible
	{
		get{return dNode.Visible;}
		set{ dNode.Visible = value; }
	}
	
	public override Vector3 Position
    {
    	get{return dNode.Position;}
    	// Example: setting (0,0,0) then (3,4,0) makes Direction (3,4,0). It keeps that value until
    	// the next set, even if the object stays still.
    	set{lastPosition = dNode.Position; dNode.Position = value;}
    }
    
    public Vector3 Direction
    {
    	get{return dNode.Position-lastPosition;}
    }

    public Vector2 Direction2D
    {
    	// Drops Z, using the dirActual field as scratch space.
    	get{dirActual  = Direction; return new Vector2(dirActual.X, dirActual.Y);}
    }


	public override Vector3 WorldPosition
	{
		get{return Node.WorldPosition;}
	}
	
	public override Vector2 WorldPosition2D
	{
		get{return Node.WorldPosition2D;}
	}
	
	public override Vector3 Scale
    {
    	get{return dNode.Scale;}
    	set{dNode.Scale = value;}
    }
    

	public override int RQG
	{
		get{return dEntity.RQG;}
		set{dEntity.RQG = value;}
	}
}
