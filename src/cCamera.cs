/*
 * Keeps a camera's viewport, view and projection, and registers the camera with
 * dBase.SceneManager3D when it is built. InitViewport rebuilds view and a 60-degree perspective
 * projection from the current fields. The constructor and the NearPlane, FarPlane and AspectRatio
 * setters call it. Update rebuilds only the view, and only while the viewport is active, after
 * UpdateAutoTrack may have pointed lookAt at a node. Setting Position or LookAt has no effect on
 * View until one of those runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cCamera
{
	public enum cAutoTrack
	{
		none,
		autoTrack2D,
		autoTrack3D
	}

	public const float AR_16_9 = 1.7777778f;
	public const float AR_4_3 = 1.3333334f;
	private bool locked;
	protected cBase dBase;
	protected Vector3 position;
	protected Matrix localWorld;
	protected Matrix view;
	protected Matrix projection;
	private string cameraName;
	private Viewport viewport;
	private bool viewportActive;
	private Vector3 lookAt;
	private float aspectRatio;
	private float nearPlane;
	private float farPlane;
	private SceneNode cameraBaseNode;
	private SceneNode cameraTargetNode;
	private cAutoTrack autoTrack;

	/// <summary>
	/// The camera registers itself before its fields are set. The aspect ratio is the real
	/// resolution's width over height, so 1280 by 720 gives about 1.778.
	/// </summary>
	public cCamera(cBase baseVariable, Vector3 position, Vector3 lookAt, bool viewActive, string name)
	{
		this.dBase = baseVariable;
		this.dBase.SceneManager3D.AddCamera(this);
		this.localWorld = Matrix.Identity; 
		this.position = position;
		viewportActive = viewActive;
		cameraName = name;
		locked = false;
		this.lookAt = lookAt;

		aspectRatio = dBase.Basics.RealResolution.X / dBase.Basics.RealResolution.Y;
		nearPlane = 1.0f;
		farPlane = 10000.0f;
		autoTrack = cAutoTrack.none;
		InitViewport();
	}

	private void InitViewport()
	{
		// A fresh copy of the device viewport is taken each time, so ViewportPosition and
		// ViewportSize values are lost on the next near, far or aspect change.
		viewport = this.dBase.GraphicsDevice.Viewport;
		viewport.MinDepth = 0.0f;
		viewport.MaxDepth = 1.0f;
		if (viewportActive)
		{
			this.dBase.GraphicsDevice.Viewport = viewport;
		}
		this.view = Matrix.CreateLookAt(position, lookAt, Vector3.Up);
		// Pi/3 is a vertical field of view of 60 degrees.
		this.projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3.0f, aspectRatio, nearPlane, farPlane);
		this.localWorld = Matrix.Identity;
	}

	public bool ViewportActive
	{
		get { return viewportActive; }
		set { viewportActive = value; }
	}

	public Vector2 ViewportPosition
	{
		get { return new Vector2(viewport.X, viewport.Y); }
		// Fractions are truncated, and only the stored copy changes; the device viewport is not
		// touched.
		set { viewport.X = (int)value.X; viewport.Y = (int)value.Y; }
	}

	public Vector2 ViewportSize
	{
		get { return new Vector2(viewport.Width, viewport.Height); }
		set { viewport.Width = (int)value.X; viewport.Height = (int)value.Y; }
	}

	public Viewport Viewport
	{
		get { return viewport; }
		set { viewport = value; }
	}

	public virtual Vector3 Position
	{
		get { return position; }
		set { position = value; }
	}

	public void CreateCameraNode()
	{	
		// Clears the tracking target but leaves the autoTrack mode as it is.
		cameraTargetNode = null;
	}

	public void SetAutoTrack(SceneNode autoTrackNode, cAutoTrack type)
	{
		autoTrack = type;
		cameraTargetNode = autoTrackNode;
	}

	public SceneNode CameraBaseNode
	{
		get { return cameraBaseNode; }
	}

	public bool Locked
	{
		get { return locked; }
		set { locked = value; }
	}

	public float FarPlane
	{
		get { return farPlane; }
		set { farPlane = value; InitViewport(); }
	}

	public float NearPlane
	{
		get { return nearPlane; }
		set { nearPlane = value; InitViewport(); }
	}

	public float AspectRatio
	{
		get { return aspectRatio; }
		set
		{
			// While a manual aspect ratio is active on dBase, the value passed in is ignored.
			if (dBase.ManualAspectRatioActive)
			{
				aspectRatio = dBase.ManualAspectRatioValue;
			}
			else
			{
				aspectRatio = value;
			}
			InitViewport();
		}
	}

	public Vector3 LookAt
	{
		get { return lookAt; }
		set { lookAt = value; }
	}



	public Matrix Projection
	{
		get { return projection; }
		set { projection = value; }
	}

	public Matrix View
	{
		get { return view; }
		set { view = value; }
	}

	public Matrix WoldViewProj
	{
		// XNA uses row vectors, so the world matrix is applied first and projection last.
		get { return localWorld * view * projection; }
	}

	public void UpdateAutoTrack()
	{
		switch (autoTrack)
		{
			case cAutoTrack.none:
				break;
			case cAutoTrack.autoTrack2D:
				// In 2D tracking the camera looks at the node's 2D position on the Z = 0 plane.
				lookAt = new Vector3(cameraTargetNode.Position2D.X, cameraTargetNode.Position2D.Y, 0);
				break;
			case cAutoTrack.autoTrack3D:
				lookAt = cameraTargetNode.Position;
				break;
			default:
				break;
		}
	}

	public void Update()
	{
		if (viewportActive)
		{
			UpdateAutoTrack();
			View = Matrix.CreateLookAt(position, lookAt, Vector3.Up);
		}
	}
}
