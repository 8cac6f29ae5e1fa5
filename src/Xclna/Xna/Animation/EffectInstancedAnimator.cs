/*
 * Animates a model by giving every mesh part its own copy of its effect, so bone parameters are
 * set per part and are never shared between instances.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xclna.Xna.Animation
{
    public class EffectInstancedAnimator : ModelAnimator
    {
        public EffectInstancedAnimator(Game game, Model model) :
            base(game, model)
        { }

        /// <summary>
        /// Since the animation in controlled via the effect parameters, we need to
        /// clone and intialize the effect for each part of each mesh. This guarantees that
        /// each instance of the effect uses the original bone transforms.
        /// </summary>
        protected override IList<Effect> CreateEffectList()
        {
            List<Effect> effects = new List<Effect>();
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // One clone per part, added mesh by mesh and then part by part in model order,
                    // so positions in the list follow that same order.
                    effects.Add(part.Effect.Clone());
                }
            }
            return effects;
        }
    }
}
