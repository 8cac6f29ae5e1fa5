/*
 * Gives an object's local and combined transforms and its attached bone.
 */
using Microsoft.Xna.Framework;

namespace Xclna.Xna.Animation
{
	public interface IAttachable
	{
		Matrix LocalTransform { get; }
		Matrix CombinedTransform { get; set; }
		BonePose AttachedBone { get; }
	}
}
