/*
 * Supplies model world, view and projection matrices, refreshed by Update with game time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xclna.Xna.Animation
{
	public interface IModelViewerCamera
	{
		Matrix ModelWorld { get; }
		Matrix View { get; }
		Matrix Projection { get; }
		void Update(GameTime gameTime);
	}
}
