using System;using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xclna.Xna.Animation;


namespace Xclna.Xna.Animation
{
    //This class stores the skin information for one bone
    public struct SkinInfo
    {
        public readonly string BoneName;//Name
        public readonly Matrix InverseBindPoseTransform;//Bind transformation
        public readonly int PaletteIndex;
        public readonly int BoneIndex;//The index of the bone in the model

        /// <summary>
        /// Creates a new SkinInfo
        /// </summary>
        /// <param name="name">Name of the bone</param>
        /// <param name="inverseBindPoseTransform">The inverse bind pose transform in absolute coordinates</param>
        /// <param name="paletteIndex">The position of the bone to be updated in the palette, from 0 up to the amount of bones skinned in
        /// the model ( <see cref="Model.Tag"/> )</param>
        /// <param name="boneIndex">The index of the bone in the model's <see cref="ModelBoneCollection"/></param>
        public SkinInfo(string name, Matrix inverseBindPoseTransform, int paletteIndex, int boneIndex)
        {
            BoneName = name;
            InverseBindPoseTransform = inverseBindPoseTransform;
            PaletteIndex = paletteIndex;
            BoneIndex = boneIndex;
        }
    }

    /// <summary>
    /// A collection of <see cref="SkinInfo"/>, readonly and for usage by animation
    /// </summary>
    public class SkinInfoCollection : System.Collections.ObjectModel.ReadOnlyCollection<SkinInfo>
    {
        private SkinInfoCollection(Model model, SkinInfo[] info) : base(info) { }

        internal SkinInfoCollection(IList<SkinInfo> info)
            : base(info)
        {
        }

        /// <summary>
        /// Retrieves the SkinInfoCollection from a model
        /// </summary>
        /// <param name="model">Model to retrieve it from</param>
        /// <returns>The SkinInfoCollection associated with the model</returns>
        public static SkinInfoCollection FromModel(Model model)
        {
            Dictionary<string,object> dict = (Dictionary<string,object>)model.Tag;
            SkinInfoCollection[] infoArr = (SkinInfoCollection[])dict["SkinInfo"];
            return infoArr[0];
        }
    }
}
