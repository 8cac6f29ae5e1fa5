/*
 * Loads the XACT audio engine, wave bank and sound bank from fixed content paths and keeps a list
 * of cSound objects that callers fill and read by index; Update does nothing.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

public class SoundManager
{
    #region Variables
    private AudioEngine audioEngine;//1
    private WaveBank waveBank;//2
    private SoundBank soundBank;//3

    /// <summary>
    /// Only AddSound fills this list, and nothing here ever removes entries.
    /// </summary>
    private List<cSound> soundList = new List<cSound>();//lista de sonidos(Sólo muestra los de la escena)
    #endregion

    public SoundManager()
    {
        // The engine must exist first because both banks are built against it; a missing or
        // invalid file makes these constructors throw.
        audioEngine = new AudioEngine(@"Content/Recursos/sonidos/bancoSonido.xgs");//1
        waveBank = new WaveBank(audioEngine, @"Content/Recursos/sonidos/bancoWave.xwb");//2
        soundBank = new SoundBank(audioEngine, @"Content/Recursos/sonidos/bancoSonido.xsb");//con el banco de sonido antes creado con XACT, instancio cada uno de los sonidos
    }//Fin de Constructor

    /*********************
    *****METODOS PUBLICOS*
    **********************/
    #region
    public AudioEngine AudioEngine { get { return audioEngine; } }
    public WaveBank WaveBank { get { return waveBank; } }
    public SoundBank SoundBank { get { return soundBank; } }//Getters

    public void AddSound(cSound sound) { this.soundList.Add(sound); }//Setter

    public int NumActualSounds { get { return soundList.Count; } }//Getter

    /// <summary>
    /// Indexes in insertion order from 0 to NumActualSounds - 1; an index outside that range throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public cSound GetSound(int index) { return soundList[index]; }//Getter con index

    /***************************************************************************
    * Se llama al update de la implementación
    ****************************************************************************/
    public void Update(GameTime gameTime)
    {
    }//Fin de Update
    #endregion
}//Fin de la clase SoundManager
