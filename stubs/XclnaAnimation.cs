/*
 * Stand-in for the part of the Xclna animation library that the files in src/Xclna use and do
 * not hold: ModelAnimator (the base that EffectInstancedAnimator derives from), the names
 * BonePose and AnimationInfo, and Util.TICKS_PER_60FPS.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xclna.Xna.Animation
{
    public class ModelAnimator
    {
        private Model model;

        public ModelAnimator(Game game, Model model)
        {
            this.model = model;

            // The list from CreateEffectList holds one effect a mesh part, mesh by mesh and part
            // by part in model order; each part takes its own.
            IList<Effect> effects = CreateEffectList();
            int index = 0;
            foreach (ModelMesh mesh in model.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)
                    part.Effect = effects[index++];
        }

        public Model Model
        {
            get { return model; }
        }

        protected virtual IList<Effect> CreateEffectList()
        {
            List<Effect> effects = new List<Effect>();
            foreach (ModelMesh mesh in model.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)
                    effects.Add(part.Effect);
            return effects;
        }
    }

    public class BonePose
    {
    }

    public class AnimationInfo
    {
    }

    public static class Util
    {
        // TimeSpan ticks in one frame at 60 frames a second.
        public const long TICKS_PER_60FPS = TimeSpan.TicksPerSecond / 60;
    }
}
