/*
 * Wraps one named XACT cue from the sound manager's sound bank and registers itself with
 * SoundManager on construction. An XACT Cue can be played only once, so Play asks the bank for a
 * fresh cue whenever the current one is not playing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace EctoplasmicWars360
{
    public class cSound
    {
        
        public enum cSoundState { playing, paused, stopped };

        private cBase dBase;
        /// <summary>
        /// Play, Stop and Pause update this field, and outside code can also set it. IsPlaying,
        /// IsStopped and IsPaused query the cue itself, so the two can disagree.
        /// </summary>
        private cSoundState soundState;
        private Cue soundCue;
        private string soundName;


        public cSound(cBase baseVariable, string name)
        {
            dBase = baseVariable;
            soundName = name;
            soundCue = dBase.SoundManager.SoundBank.GetCue(soundName); 
            soundState = cSoundState.stopped;
            dBase.SoundManager.AddSound(this);
            this.Stop();
        }

        public void Play()
        {
            if (!soundCue.IsPlaying)
            {
                soundCue = dBase.SoundManager.SoundBank.GetCue(soundName); ;
                soundCue.Play();
                soundState = cSoundState.playing;
            }
        }

        public void RestartAndPlay()
        {
            this.Stop();
            this.Play();
        }

        /// <summary>
        /// Called every frame, this starts a new cue as soon as the current one stops playing.
        /// </summary>
        public void DoLoop()
        {
            if (!soundCue.IsPlaying)
            {
                this.RestartAndPlay();
            }
        }

        public void Stop()
        {
            if (!soundCue.IsStopped)
            {
                
                soundCue.Stop(AudioStopOptions.Immediate);
                soundState = cSoundState.stopped;
            }
        }

        public void Pause()
        {
            if (!soundCue.IsPaused)
            {
                soundCue.Pause();
                soundState = cSoundState.paused;
            }
        }

        public bool IsPlaying()
        {
            return soundCue.IsPlaying;
        }

        public bool IsStopped()
        {
            return soundCue.IsStopped;
        }

        public bool IsPaused()
        {
            return soundCue.IsPaused;
        }

        public cSoundState SoundState
        {
            get { return soundState; }
            set { soundState = value; }
        }
        
    }
}
