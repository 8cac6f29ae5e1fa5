/*
 * Counts down in milliseconds by the frame time from cBase and stops at zero. ActualTime reads and
 * writes the count in seconds, so 5 becomes 5000 ms.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

public class cTimer
{

	private cBase dBase;
	private float actualTime;
	
	public cTimer(cBase baseVariable)
	{
		dBase = baseVariable;
		actualTime = 0;
	}

	public float ActualTime
	{
		get{return actualTime/1000;}
		set{actualTime = value * 1000;}
	}

	public bool GetZero()
	{
		return actualTime == 0;
	}

	public void Update()
	{
		actualTime -= dBase.FSpeed;
		// Clamping to exactly 0 lets GetZero use an equality test.
		if(actualTime <= 0)
		{
			actualTime = 0;
		}
	}
}
