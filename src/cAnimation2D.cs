/*
 * Plays a numbered sequence of textures on a 2D plane. It builds each frame name from a base name
 * and a zero-padded index, then assigns it as the plane's texture name. The caller picks a state
 * with Play, Stop or Pause and calls Update once per frame. Update adds a millisecond-scaled
 * amount to an accumulator, steps the frame index within the limits, and at the end of the
 * sequence either wraps to the first frame or holds the last. Assigning new limits or calling
 * Restart rewinds to the first frame and clears the end flag.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

public class cAnimation2D : cObject2D
{
	/// <summary>
	/// Frames advanced per step. It also divides the accumulator growth, so 2 skips every other
	/// frame and steps at half the rate.
	/// </summary>
	private int animationPlayOffset;
	/// <summary>
	/// X is the first frame, Y the last, and Z the speed added to the accumulator per elapsed
	/// millisecond.
	/// </summary>
	private animLimits animationLimits;

	private int actualAnimation ;


	private string baseTextureName;

	private float speed; private float timeController;

	private bool play; private bool stop; private bool pause; private bool loop; private bool ended;

	private string prefijo; private string numTexString;

	private bool restartAtTheEnd;

	public cAnimation2D(cBase baseVariable, SceneNode mainNode, string malla, string name, animLimits limits, Vector2 pos, Vector2 sca, int RQG, bool dictionary):base(baseVariable, mainNode, malla, pos, sca, true, RQG, dictionary)
	{
	    baseTextureName = name; 
		animationLimits = limits;
		speed = animationLimits.Z; 
		animationPlayOffset = 1;

		restartAtTheEnd = true;

		// Without the dictionary, each frame name from X to Y is assigned once. The name of frame
		// Y stays set until the first update.
		if(!dictionary)
		{
			for(int i=animationLimits.X; i<= animationLimits.Y;i++)
			{
				SetTextureByIndex(i);
			}
		}
	}
	
	public bool RestartAtTheEnd
	{
		get{return restartAtTheEnd;}
		set{restartAtTheEnd = value;}
	}
	
	public int ActualAnimation
	{
		get{return actualAnimation;}
		set{actualAnimation = value;}
	}
	
	public int AnimationPlayOffset
	{
		get{return animationPlayOffset;}
		set{animationPlayOffset = value;}
	}

	public string BaseTextureName
	{
		get{return baseTextureName;}
		set{baseTextureName = value;}
	}

	private void UpdateTexture()
	{
		if(play)
		{
			ended = false;
			// Example: speed 15, a 16 ms frame and offset 1 add 240 per update. The accumulator
			// passes 1000 on the fifth update, and the reset drops the excess.
			timeController += speed * dBase.FSpeed  / animationPlayOffset;
			
			if(timeController >= 1000f)
			{
				timeController = 0;
				
				actualAnimation += animationPlayOffset;
				
				// Reaching Y counts as the end. With limits 0..15 and restart on, the step from 14
				// to 15 shows frame 0 instead.
				if(actualAnimation>= animationLimits.Y)
				{
					if(restartAtTheEnd)
					{
						actualAnimation= animationLimits.X;
					}
					else
					{
						actualAnimation= animationLimits.Y;
					}
					ended = true;
					// ended stays true after this Stop. It is cleared only when Play puts the
					// update back into the play branch, or by Restart.
					if(!loop)
					{
						Stop();
					}
				}

			}
			
		}
		else
		if(stop)
		{
			timeController = 0;
			// Stop rewinds only when restartAtTheEnd is set; otherwise the current frame is held.
			if(restartAtTheEnd)
			{
				actualAnimation= animationLimits.X;
			}
		}
		else
		if(pause)
		{
			timeController = 0;
		}
		
		// Runs in every state, so the current frame name is reassigned on each update even when
		// nothing is playing.
		SetTextureByIndex(actualAnimation);
		
	}

	protected void SetActualTexture()
	{
		SetTextureByIndex(actualAnimation);
	}
	
	private void SetTextureByIndex(int index)
	{
		prefijo = "_";
		
		// Pads to four digits: 7 gives Name_0007, 42 gives Name_0042, and 1234 keeps only the
		// underscore, giving Name_1234.
		if(index < 10) prefijo = "_000";
		else
		if(index < 100) prefijo = "_00";
		else
		if(index < 1000) prefijo = "_0";
		
		numTexString = Convert.ToString(index);
		
		prefijo = baseTextureName + prefijo + numTexString;
		
		TextureName = prefijo;
	}

	public void Restart()
	{
		actualAnimation= animationLimits.X;
		SetTextureByIndex(actualAnimation);
		ended = false;
	}
	
	public animLimits AnimationLimits
	{
		get{return animationLimits;}
		// A new value rewinds to frame X, takes its speed and clears the end flag.
		set
		{
			if((object)animationLimits != (object)value)
			{
				animationLimits = value;
				actualAnimation = animationLimits.X;
				speed = animationLimits.Z;
				ended = false;
			}
		}
	}

	public void Play()
	{
		play = true;
		stop = false;
		pause = false;
	}
	
	public void Stop()
	{
		play = false;
		stop = true;
		pause = false;
	}
	
	public void Pause()
	{
		play = false;
		stop = false;
		pause = true;
	}
	
	public void SetLoop(bool l)
	{
		loop = l;
	}

	public bool GetEndState()
	{
		return ended;
	}

	public bool IsPlaying()
	{
		return play;
	}
	
	public void SetAleatFrame()
	{
		ActualAnimation = dBase.Randomizer.GetRandomInt(AnimationLimits.X, AnimationLimits.Y);
	}

	public void Update()
	{
		UpdateTexture();
	}

}
