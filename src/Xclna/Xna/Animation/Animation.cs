/*
 * Holds read-only keyframe data for skeletal animation. Each bone's keyframes form a time-ordered
 * list with a duration and a lookup from time to keyframe index. Channels group those lists and
 * index them by bone name, and a sorted collection of animation infos is read back from a model's
 * Tag dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xclna.Xna.Animation
{
    #region Estructura para guardar los fotogramas clave
    #region BoneKheyFrameCollection (Hereda de la interfaz ReadOnlyCollection...Para proporcionarnos Read)
    public class BoneKeyframeCollection : ReadOnlyCollection<BoneKeyframe>
    {
        private string boneName;
        private long duration;

        internal BoneKeyframeCollection(string boneName, IList<BoneKeyframe> list)
            : base(list)
        {
            this.boneName = boneName;
            // The duration is the last keyframe's time, so the list must be sorted by time and
            // non-empty; an empty list throws ArgumentOutOfRangeException here.
            this.duration = list[list.Count - 1].Time;
        }//Fin de Constructor

        public long Duration
        {
            get { return this.duration; }
        }//Fin de Duration

        public string BoneName
        {
            get { return boneName; }
        }//Fin de BoneName

        public int GetIndexByTime(long ticks)
        {
            // Starts from a guess that assumes one keyframe per 60 fps step, then walks forward
            // while the next time is below ticks. On an exact match with the next keyframe it
            // keeps the earlier one: with times 0, 10 and 20, a guess of 0 and ticks 10, the
            // result is 0.
            int index = (int)(ticks / Util.TICKS_PER_60FPS);

            // Bounding
            if (index >= base.Count)
                index = base.Count - 1;
            else while (index < base.Count - 1 && base[index + 1].Time < ticks)
                    index++;

            // Walks back until the keyframe's time is not after ticks, so the result is at or
            // before ticks, or -1 when ticks precedes the first keyframe.
            while (index >= 0 && base[index].Time > ticks)
                index--;

            return index;
        }//Fin de GetIndexByTime...Nos devuelve el índice en base a la duración de la animación
    }
    #endregion

    #region BoneKheyframe
    //almacenará keyframes individuales
    public struct BoneKeyframe
    {
        /// <summary>
        /// The fields are readonly, so a keyframe cannot change once it is built.
        /// </summary>
        public readonly Matrix Transform;
        public readonly long Time;

        public BoneKeyframe(Matrix transform, long time)
        {
            this.Transform = transform;
            this.Time = time;
        }//Fin de Constructor

    }
    #endregion

    #region AnimationChannelCollection (Acceso de sólo lectura a los datos de la animación)
    public class AnimationChannelCollection : ReadOnlyCollection<BoneKeyframeCollection>
    {
        private ReadOnlyCollection<string> affectedBones;
        private Dictionary<string, BoneKeyframeCollection> dict = new Dictionary<string, BoneKeyframeCollection>();

        internal AnimationChannelCollection(IList<BoneKeyframeCollection> channels)
            : base(channels)
        {
            List<string> names = new List<string>();
            foreach (BoneKeyframeCollection channel in channels)
            {
                // Dictionary.Add throws ArgumentException if two channels share a bone name, so
                // names must be unique.
                dict.Add(channel.BoneName, channel);
                names.Add(channel.BoneName);
            }//Fin de ForEach
            // The names keep the channel order given to the constructor.
            affectedBones = new ReadOnlyCollection<string>(names);
        }//Fin de Constructor

        #region Propiedad para devolver los fotogramas clave utilizando el nombre del hueso como clave
        public BoneKeyframeCollection this[string boneName]
        {
            // An unknown name throws KeyNotFoundException; AffectsBone checks for the name without
            // throwing.
            get { return dict[boneName]; }
        }//Fin de BoneKeyframeCollection
        #endregion

        internal bool AffectsBone(string boneName)
        {
            return dict.ContainsKey(boneName);
        }//Fin de AffectsBone...verifica si existe un hueso en el diseccionario

        internal ReadOnlyCollection<string> AffectedBones
        {
            get { return affectedBones; }//Es sólo de lectura
        }//Fin de AffectedBones
    }
    #endregion
    #endregion

    #region Array de animaciones asociado con un modelo, lugar donde almacenamos AnimationInfoCollection
    public class AnimationInfoCollection : SortedList<string, AnimationInfo>//SortedList en una matriz genérica que permite los índices nominales
    {
        internal AnimationInfoCollection()
        {
        }//Fin de Constructor

        #region AnimationInfoCollection.FromModel
        //comprueba el campo D_Tag del array para verificar que está asociado con un ID_Model creado con XNA
        public static AnimationInfoCollection FromModel(Model model)
        {
            // Coge la Matriz del Modelo
            Dictionary<string, object> dict = (Dictionary<string, object>)model.Tag;

            // Si se obtiene el modelo correcto
            if (dict == null || !dict.ContainsKey("Animations"))
                return new AnimationInfoCollection();//Modelo Blanco

            // Crea Matriz
            AnimationInfoCollection animations = (AnimationInfoCollection)dict["Animations"];
            // A Tag of another type makes the cast throw InvalidCastException. A null Tag, or one
            // without "Animations", yields a new empty collection; otherwise the stored instance
            // itself is returned.
            return animations;
        }//Fin de FromModel
        #endregion

        #region AnimationInfoCollection...Se crea a parit de una indexación númerica
        public AnimationInfo this[int index]
        {
            // Values follow sorted key order, so index 0 is the first name in sort order, not the
            // first one added.
            get { return Values[index]; }
        }//La propiedad de SortedList usa un compuesto que incluye index numerico y indice de tipo string para indexar el array
        #endregion
    }//Fin de Clase AnimationInfoCollection
    #endregion
}
