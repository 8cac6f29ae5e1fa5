/*
 * A free-fly camera that UpdateIA steers each frame. When locked, it rebuilds view and projection
 * from Position and LookAt. Otherwise it reads gamepad one, or the mouse and keyboard if no pad is
 * connected. It adds pitch and yaw into angle in radians and moves position along the derived
 * forward and left vectors, scaled by speed and dBase.FSpeed. It then builds the view from a
 * translation and three rotations.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

public class cFreeCamera : cCamera
{
	private Vector3 angle;
	private float speed;
	private float turnSpeed;
	private GamePadState gamePad;
	private Vector3 forward;
	private Vector3 left;
	private KeyboardState keyboard;
	private MouseState mouse;
	private int center;
	private float delta;
	private int centerX;
	private int centerY;


	public cFreeCamera(cBase baseVariable, Vector3 position, Vector3 lookAt, bool viewActive, string name)
		:
		base(baseVariable, position, lookAt, viewActive, name)
	{
		speed = 200.0f;
		turnSpeed = 30.0f;
		lookAt = Vector3.Zero;
		// Each setter calls InitViewport, so view and projection are rebuilt twice here and end
		// with a far plane of 1000.
		this.NearPlane = 1.0f;
		this.FarPlane = 1000.0f;
	}

	public float TurnSpeed
	{
		get { return turnSpeed; }
		set { turnSpeed = value; }
	}

	public float Speed
	{
		get { return speed; }
		set { speed = value; }
	}

	public Vector3 Angle
	{
		get { return angle; }
		set { angle = value; }
	}

	public void UpdateIA(int Width)
	{
		if (ViewportActive)
		{
			this.UpdateAutoTrack();
			if (this.Locked)
			{
				this.view = Matrix.CreateLookAt(this.Position, this.LookAt, Vector3.Up);
				this.projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3.0f, this.AspectRatio, this.NearPlane, this.FarPlane);
				this.localWorld = Matrix.Identity;
			}
			else
			{
				// Half the width is used for both mouse axes, so a width of 1280 recentres the
				// cursor at (640,640).
				center = Width / 2;

				delta = this.dBase.FSpeed;
				gamePad = GamePad.GetState(PlayerIndex.One);
				if (gamePad.IsConnected)
				{

					// Turning is not scaled by delta: a full right-stick push with turnSpeed 30
					// adds 0.03 radians per call.
					angle.X -= gamePad.ThumbSticks.Right.Y * turnSpeed * 0.001f;
					angle.Y += gamePad.ThumbSticks.Right.X * turnSpeed * 0.001f;

					forward = Vector3.Normalize(new Vector3(
					(float)Math.Sin(angle.Y * -1), (float)Math.Sin(angle.X), (float)Math.Cos(angle.Y * -1)));

					left = Vector3.Normalize(new Vector3(
					(float)Math.Cos(angle.Y), 0, (float)Math.Sin(angle.Y)));

					// Moving forward subtracts forward, the same sign convention the W key uses
					// below.
					position -= forward * speed * gamePad.ThumbSticks.Left.Y * delta;
					position += left * speed * gamePad.ThumbSticks.Left.X * delta;
				}
				else
				{
					keyboard = Keyboard.GetState();
					mouse = Mouse.GetState();

					centerX = center;
					centerY = center;
					// The state was read before recentring, so the offset is measured from the
					// previous recentre.
					Mouse.SetPosition(centerX, centerY);


					// With turnSpeed 30, a 10-pixel offset adds ToRadians(3), about 0.052 radians.
					angle.X += MathHelper.ToRadians((mouse.Y - centerY) * turnSpeed * 0.01f);
					angle.Y += MathHelper.ToRadians((mouse.X - centerX) * turnSpeed * 0.01f);

					forward = Vector3.Normalize(new Vector3(
						(float)Math.Sin(angle.Y * -1), (float)Math.Sin(angle.X), (float)Math.Cos(angle.Y * -1)));

					left = Vector3.Normalize(new Vector3(
						(float)Math.Cos(angle.Y), 0, (float)Math.Sin(angle.Y)));

					if (keyboard.IsKeyDown(Keys.W))
					{
						position -= forward * speed * delta;
					}
					if (keyboard.IsKeyDown(Keys.S))
					{
						position += forward * speed * delta;
					}
					if (keyboard.IsKeyDown(Keys.A))
					{
						position -= left * speed * delta;
					}
					if (keyboard.IsKeyDown(Keys.D))
					{
						position += left * speed * delta;
					}
					if (keyboard.IsKeyDown(Keys.Z))
					{
						position += Vector3.Down * speed * delta;
					}
					if (keyboard.IsKeyDown(Keys.X))
					{
						position += Vector3.Up * speed * delta;
					}
				}
				// Unlocked, the view comes only from position and angle, so LookAt and any
				// auto-track result are ignored; angle.Z changes only through the Angle setter.
				View = Matrix.Identity;
				View *= Matrix.CreateTranslation(-position);
				View *= Matrix.CreateRotationZ(angle.Z);
				View *= Matrix.CreateRotationY(angle.Y);
				View *= Matrix.CreateRotationX(angle.X);
			}
		}
	}
}
