/*
 * Builds a smooth curve through a list of key points, samples it into a dense point list and walks
 * along that list by an index. Points go in through AddPoint or AddPoint2D, and passing close =
 * true rebuilds the samples from every key point added so far. Build solves for the tangent at
 * each key point with zero second derivative at both ends, turns each pair of key points into a
 * cubic segment, and samples each segment intermediateSteps times. UpdateUntilEnd or Update moves
 * actualLength forward by dBase.FSpeed each call, and GetActualPoint reads the sample at that
 * index.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

//Clase spline generico
public class cSpline {
    //Variables
    private cBase dBase;
    private List<Vector3> keyPoints;
    /// <summary>
    /// Sampled curve points, written only by Build; its last index becomes totalLength.
    /// </summary>
    private List<Vector3> path;
    private int intermediateSteps;
    private float actualLength;
    private int totalLength;
    private bool endState;
    private Vector3 lastValue;    
    private bool debugActive;

    //Contructor
    public cSpline(cBase baseVariable) {
        dBase = baseVariable;

        keyPoints = new List<Vector3>();
        path =  new List<Vector3>();
                
        actualLength = 0;
        // Default used until Build runs; afterwards it is always path.Count - 1.
        totalLength = 1000;
        // Samples per segment, so three key points give 2 segments, 2000 points and a totalLength
        // of 1999.
        intermediateSteps = 1000;
        endState = false;        
        debugActive = false;
        lastValue = Vector3.Zero;
    }

    //Debug activado
    public bool DebugON {
        set { debugActive = value;} 
    }

    //Estado de se final de recorrido
    public bool EndState {
        get { return endState; }
    }

    //Longitud Total
    public int TotalLength {
        get { return totalLength; }
        set { totalLength = value; }
    }

    //Longitud actual
    public float ActualLength {
        get { return actualLength; }
        set { actualLength = value; }
    }
    #region Funciones
    //Funcion para añadir un nuevo punto
    public void AddPoint(Vector3 point, bool close) {
        keyPoints.Add(point);
        // Points added with close = false are not in path until a later call passes true.
        if (close) Build();
    }

    //Otra funcion para añadir un nuevo punto
    public void AddPoint2D(Vector2 point, bool close) {
        keyPoints.Add(new Vector3(point.X, point.Y, 0));
        if (close) Build();
    }

    //Limpiado de los puntos de la curva
    public void Clear() {
        // The path and totalLength stay as they were, so the old curve can still be sampled until
        // the next Build.
        keyPoints.Clear();
    }

    //Reinicir la longitud lineal utilizada
    public void Restart() {
        actualLength = 0;             
        endState = false;
    }

    //Obtenemos el punto en la longitud del recorrido indicado
    public Vector3 GetPoint(float length) {
        // Truncates with no blending between samples: 12.7 reads sample 12.
        int key = (int)length;

        // Out-of-range lengths return the last point read, not the nearest end of the curve; this
        // is Vector3.Zero before any read.
        if (key < 0 || key > TotalLength) return lastValue;
        if (key < path.Count) {            
            lastValue = path[key];                        
            return path[key];
        }

        return  lastValue;
    }

    //Obtenemos un 2D del punto en el recorrido indicado
    public Vector2 GetPoint2D(float length) {
        Vector3 point3D = GetPoint(length);
        return new Vector2(point3D.X, point3D.Y);
    }

    //Obtenemos el punto actual
    public Vector3 GetActualPoint() {
        return GetPoint(ActualLength);
    }

    //obtenemos el punto acual 2D
    public Vector2 GetActualPoint2D() {
        Vector3 point3D = GetActualPoint();
        return new Vector2(point3D.X, point3D.Y);
    }

    //Se obtiene la proporcion que hemos recorrido en la spline
    public float GetLengthProportion() {
        // Fraction travelled, from 0 to 1; for example 999.5 of 1999 gives about 0.5.
        return actualLength / totalLength;
    }
    #endregion

    #region Updates
    //Update de la longitusd recorrida por la spline
    public void UpdateUntilEnd(float multiplier) {
        //Comprobamos si ha llegado hasta su fin
        if (!endState) {
            // The distance per call scales with dBase.FSpeed, so movement follows the frame speed.
            float len = multiplier * dBase.FSpeed;
            actualLength += len;

            //Comprobamos que no suba de la longitud maxima de la spline
            if (actualLength > totalLength) {
                // Clamped at the end; later calls add nothing until Restart runs or ActualLength
                // is set back to 0.
                actualLength = totalLength;
                endState = true;
            }            
        }
        //En caso de que la longitud este a 0 siginimos que estamos en principio otra vez
        if (actualLength == 0) endState = false;
    }

    //Update que nunca termina
    public void Update(float multiplier) {
        actualLength += multiplier * dBase.FSpeed;
        // Wraps to the start once past totalLength - 1: with totalLength 1999, 1998.5 restarts, so
        // the final sample may be skipped.
        if (actualLength > totalLength - 1) Restart();
    }
    #endregion

    #region Construccion de la Curva
    //Constructor de la curva en base a los puntos enviados. Se utiliza un algoritmo para crear una spline cubica                 
    private void Build() {
        //No se puede crear una curva con menos de 2 puntos
        if (keyPoints.Count > 1) {
            path.Clear();

            //Generamos el array necesario para la creacion de la curva
            Vector3[] v = new Vector3[keyPoints.Count];

            //copiamos a v todo el contenido de la lista de puntos
            for (int i = 0; i < keyPoints.Count; i++) {
                v[i] = keyPoints[i];
            }

            //Creamos la curva que es un array de puntos necesarios para el spline    
            Cubic[] cubics = CalculateCubicSpline(keyPoints.Count - 1, v);
            for (int i = 0; i < keyPoints.Count - 1; i++) { //Cada punto de la curva lo dividimos en intermedios
                for (int j = 0; j < intermediateSteps; j++) {
                    // j runs to intermediateSteps - 1, so the fraction reaches exactly 1 and each
                    // inner key point appears twice, once at the end of a segment and once at the
                    // start of the next.
                    float fraction = j / (float)(intermediateSteps - 1);
                    path.Add(cubics[i].GetPointOnSpline(fraction));
                }
            }
        }

        //Calculamos la longitud total de la curva
        totalLength = path.Count - 1;
    }

    //Calculo de la curva, se prepara un array y se le pasan las estructuras de datos necesarias para los puntos de intereses
    private Cubic[] CalculateCubicSpline(int n, Vector3[] v) {
        //Array de datos a utilizar para la generacion de la curva
        Vector3[] gamma = new Vector3[n + 1];
        Vector3[] delta = new Vector3[n + 1];
        Vector3[] D = new Vector3[n + 1];

        // The first row of the tridiagonal system is 2·D0 + D1 = 3(v1 − v0), which gives the 0.5
        // pivot on every axis.
        gamma[0] = Vector3.Zero;
        gamma[0].X = 0.5f;
        gamma[0].Y = 0.5f;
        gamma[0].Z = 0.5f;

        // Forward elimination for the inner rows Di−1 + 4Di + Di+1 = 3(vi+1 − vi−1), run per axis
        // through component-wise Vector3 division.
        for (int i = 1; i < n; i++) {
            gamma[i] = Vector3.One / (4 * Vector3.One - gamma[i - 1]);
        }

        // The last row has diagonal 2, which keeps the second derivative zero at the final point.
        gamma[n] = Vector3.One / (2 * Vector3.One - gamma[n - 1]);

        delta[0] = 3 * (v[1] - v[0]) * gamma[0];
        for (int i = 1; i < n; i++) {
            delta[i] = (3 * (v[i + 1] - v[i - 1]) - delta[i - 1]) * gamma[i];
        }

        delta[n] = (3 * (v[n] - v[n - 1]) - delta[n - 1]) * gamma[n];

        D[n] = delta[n];
        // Back substitution gives the tangent D at every key point; with n = 1, gamma[1] is 1/(2 −
        // 0.5) = 2/3.
        for (int i = n - 1; i >= 0; i--) {
            D[i] = delta[i] - gamma[i] * D[i + 1];
        }

        //Generacion de los tramos cubicos de la spline
        Cubic[] C = new Cubic[n];
        for (int i = 0; i < n; i++) {
            // Coefficients chosen so that segment i leaves v[i] with tangent D[i] at s = 0 and
            // reaches v[i+1] with tangent D[i+1] at s = 1.
            C[i] = new Cubic(v[i], D[i],
                3 * (v[i + 1] - v[i]) - 2 * D[i] - D[i + 1],
                2 * (v[i] - v[i + 1]) + D[i] + D[i + 1]);
        }

        return C;
    }

    //Internal class to aid in the creating of cubic splines
    internal class Cubic {
        Vector3 a, b, c, d;

        public Cubic(Vector3 a, Vector3 b, Vector3 c, Vector3 d) {
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
        }

        public Vector3 GetPointOnSpline(float s) {
            // Horner form of a + b·s + c·s² + d·s³; s = 0 returns a, which is the segment's start
            // point.
            return a + (s * (b + (s * (c + (s * d)))));
        }
    }
    #endregion
}
