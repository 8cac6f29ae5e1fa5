/*
 * Wraps one static Random shared by all instances; each construction reseeds it from the current
 * millisecond, replacing the generator for every user.
 */
using System;
//Necesaria para realizar el útil random

/// <summary> 
/// Contiene los métodos de obtención y blanqueo de las variables static.
/// Randomizer Class.
/// </summary>
public class cRandomizer
{
    #region Campos
    static private Random random;
    #endregion

    #region Constructor
    public cRandomizer() { random = new Random(DateTime.Now.Millisecond); }
    #endregion

    #region Métodos
    #region int
    public int GetRandomInt(int range1, int range2) { return random.Next(range1, range2); }
    #endregion

    #region float
    /// <summary>
    /// For example, (0.5, 2.0) draws 500 to 1999 thousandths, giving 0.5 to 1.999.
    /// </summary>
    public float GetRandomFloat(float range1, float range2) { return random.Next((int)(1000.0f * range1), (int)(1000.0f * range2))/1000.0f; }
    #endregion

    #endregion
}
