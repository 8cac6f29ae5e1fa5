using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace Xclna.Xna.Animation
{
	/// <summary>
	/// The base animation CONTROLLER exposes a series of methods that derived classes must override. 
	/// These methods are required for proper animation, and all animation controllers must 
	/// implement them.
	/// </summary>
	public interface IAnimationController
	{
        /// <summary>
        /// Should return the transform for the requested bone. 
        /// The animator uses this method to determine the transform of bones per each frame of animation. 
        /// Given a BonePose instance, it should use the bone name to get the transform.
        /// </summary>
        Matrix GetCurrentBoneTransform(BonePose pose);

        /// <summary>
        /// Should return whether a track is available for the given bone. 
        /// Given a BonePose instance, it should use the bone name to determine if a track is available for that bone.
        /// </summary>
        bool ContainsAnimationTrack(BonePose pose);

		/// <summary>
		/// A controller must fire this event when its animation tracks change.
		/// </summary>
		event EventHandler AnimationTracksChanged;
	}
}
