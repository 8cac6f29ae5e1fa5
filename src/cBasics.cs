/*
 * Gathers small helpers that the game calls through one instance: a draw-order value from a
 * position on the terrain, a thread liveness check, screen resolution and aspect ratio, merge
 * sorts, distance tests and smooth turning toward a target. The input part maps a numeric action
 * index to a physical control. GetControlPushedBySkemaIndex goes through
 * GetControlPushedBySkemaIndexWithValue, which picks the keyboard/mouse method or one of four
 * gamepad methods, and each of those queries dBase.Input. Several fields (pp, inservible, x, y,
 * desiredAngle, difference) are scratch space that each call overwrites, so calls on the same
 * instance share them.
 */
using System;using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

//This class contains some basic function used frequently in the project
//Also in this class there is a list with basic funcionts that xna must have and not provide.
public class cBasics
{
    //variables
    private cBase dBase;//Basic class with frequently used variables in the project
    /// <summary>
    /// Only read and written through DebugCont and DebugContString. No method shown changes it on
    /// its own.
    /// </summary>
    private int debugCont = 0;//used in debugging operations
    /// <summary>
    /// Refilled from the graphics device on every RealResolution read, so it always holds the
    /// latest parameters.
    /// </summary>
    private PresentationParameters pp;//for the aspect ratio
    //inside loop
    private float inservible; //variables usada en GetControlPushedBySkemaIndex
    //inside loop
    private float x, y, desiredAngle, difference;//Variables used in loops
    
    //enum for setting up the basic controls for the player
    public enum cControlSkemaType { eskemaKeyBoard, eskemaPad1, eskemaPad2, eskemaPad3, eskemaPad4, eskemaAll }//este va de este nombre porque el SetControlSkemaType no lo admite.

    /// <summary>
    /// Every input query and the resolution property go through dBase, so it must be non-null
    /// before any of them is used.
    /// </summary>
    public cBasics(cBase baseVariable) { dBase = baseVariable;}//Constructor que necesita el CBase
    
    //This function returns the RQG of the position taking account the input terrain.
    public int GetRQGInTerrain(Vector2 pos, cTerrain2D terrain)
    {
       // A larger Y gives a smaller RQG. With terrain Scale.Y 100 and pos.Y 10, the result is
       // MAX_RQG/2 - 60. The int cast truncates toward zero, so fractional positions give the same
       // value across a unit step.
       return cGenericMovable.MAX_RQG / 2 - (int)(pos.Y + terrain.Scale.Y / 2);
    }

    //State of a thread
    public bool IsAlive(Thread t)
    {
        // Join(0) returns at once: it is true when the thread has finished, so the negation
        // reports whether it is still running. On a thread that was never started, Join throws
        // ThreadStateException.
        return !t.Join(0);
    }

    //Resolution no matter what is changed in presentation parameters
    public Vector2 RealResolution
    {
        // The size is read on each call, so a change to the back buffer shows up at once without
        // extra bookkeeping.
        get {
            pp = dBase.GraphicsDevice.PresentationParameters;
            return new Vector2(pp.BackBufferWidth, pp.BackBufferHeight);
        }
    }

    //Aspect ratio
    public float ResolutionAspectRation{ get{return RealResolution.X / RealResolution.Y;}}

    /*Properties for debbuging*/

    //debugCont
    public int DebugCont{get { return debugCont; }set { debugCont = value; }}
    //debugCont in a string mode
    public string DebugContString{get { return "-> (" + debugCont.ToString() + "): "; }}

    //This method will read the info inside the ctrlSketma variable, detecting if the player is using a keyboard or a control pad. it will not succes if you are using both.
    public bool GetControlPushedBySkemaIndex(int ind, cControlSkemaType skema)
    {
        // The ref output is thrown away here. Only the pressed/not-pressed result reaches the
        // caller.
        inservible = 0;//No more use for this as it is defined above
        return GetControlPushedBySkemaIndexWithValue(ind, skema, ref inservible);
    }

    //For future versions with xna support for more than one controller (currently it doesnt support) for reading the pressed buttons.
    private bool getSkemaKeyBoardResults(int ind, ref float value)
    {
        // Action index layout shared by all schemes: 0 to 9 and 11 are button-like actions, and 10
        // is an analog value. Any other index returns false and leaves value untouched.
        if(ind == 0)return  dBase.Input.GetPushed(cInput.cPushable.KEY_LSHIFT, true); 
        if(ind == 1)return dBase.Input.GetPushed(cInput.cPushable.KEY_W, true);
        if(ind == 2)return dBase.Input.GetPushed(cInput.cPushable.KEY_S, true);
        if(ind == 3)return dBase.Input.GetPushed(cInput.cPushable.KEY_A, true);
        if(ind == 4)return dBase.Input.GetPushed(cInput.cPushable.KEY_D, true);
        if(ind == 5)return dBase.Input.GetPushed(cInput.cPushable.MOUSE_RIGHT, true);
        if(ind == 6)return dBase.Input.GetPushed(cInput.cPushable.MOUSE_LEFT, true);
        if(ind == 7)return dBase.Input.GetPushed(cInput.cPushable.MOUSE_MIDDLE, true);
        if(ind == 8)return dBase.Input.GetPushed(cInput.cPushable.KEY_SPACE, true);
        if(ind == 9)return dBase.Input.GetPushed(cInput.cPushable.KEY_F, true);
        // Index 10 always returns true whether or not anything moved. value becomes ten times the
        // wheel delta, so it is 0 when the wheel is still.
        if(ind == 10){value = 10 * dBase.Input.RelativeScrollWheelValue; return true;}
        if(ind == 11)return dBase.Input.GetPushed(cInput.cPushable.KEY_E, true);
        return false;
    }

    //For GetControlPushedBySkemaIndexWithValue plus the XBOX 360 pad control 1.
    private bool GetSkemaPad1State(int ind, ref float value)
    {
        // Same index layout as the keyboard. Both index 9 and index 11 read the A button, so those
        // two actions cannot be told apart on a pad.
        if(ind == 0)return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_RIGHT_TRIGGER, true);
        if (ind == 1) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_SETA1_UP, true);
        if (ind == 2) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_SETA1_DOWN, true);
        if (ind == 3) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_SETA1_LEFT, true);
        if (ind == 4) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_SETA1_RIGHT, true);
        if (ind == 5) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_X, true);
        if (ind == 6) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_Y, true);
        if (ind == 7) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_B, true);
        if (ind == 8) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_RIGHT_SHOULDER, true);
        if (ind == 9) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true);
        if(ind == 10)
        {
            // Up or the left trigger sets +1, and down or the left shoulder sets -1. The down test
            // runs second, so it wins when both are held. If neither is held, value keeps whatever
            // the caller passed in.
            if (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_DPAD_UP, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_LEFT_TRIGGER, true)) value = 1;
            if (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_DPAD_DOWN, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_LEFT_SHOULDER, true)) value = -1;
            return true;
        }
        if(ind == 11)return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD1_A, true);

        return false;
    }

    //For GetControlPushedBySkemaIndexWithValue plus the control pad 2.
    private bool GetSkemaPad2State(int ind, ref float value)
    {
        // Same mapping as pad 1, read from the second pad's inputs.
        if (ind == 0) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_RIGHT_TRIGGER, true);
        if (ind == 1) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_SETA1_UP, true);
        if (ind == 2) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_SETA1_DOWN, true);
        if (ind == 3) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_SETA1_LEFT, true);
        if (ind == 4) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_SETA1_RIGHT, true);
        if (ind == 5) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_X, true);
        if (ind == 6) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_Y, true);
        if (ind == 7) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_B, true);
        if (ind == 8) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_RIGHT_SHOULDER, true);
        if (ind == 9) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true);
        if (ind == 10) 
        {
            // As on pad 1: down wins over up, nothing held leaves value as passed in, and the
            // branch always returns true.
            if (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_DPAD_UP, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_LEFT_TRIGGER, true)) value = 1;
            if (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_DPAD_DOWN, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_LEFT_SHOULDER, true)) value = -1;
            return true;
        }
        if (ind == 11) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD2_A, true);

        return false;
    }

    //For GetControlPushedBySkemaIndexWithValue plus the control pad 3.
    private bool GetSkemaPad3State(int ind, ref float value)
    {
        // Same mapping as pad 1, read from the third pad's inputs.
        if (ind == 0) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_RIGHT_TRIGGER, true);
        if (ind == 1) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_SETA1_UP, true);
        if (ind == 2) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_SETA1_DOWN, true);
        if (ind == 3) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_SETA1_LEFT, true);
        if (ind == 4) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_SETA1_RIGHT, true);
        if (ind == 5) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_X, true);
        if (ind == 6) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_Y, true);
        if (ind == 7) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_B, true);
        if (ind == 8) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_RIGHT_SHOULDER, true);
        if (ind == 9) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true);
        if (ind == 10) 
        {
            if (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_DPAD_UP, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_LEFT_TRIGGER, true)) value = 1;
            if (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_DPAD_DOWN, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_LEFT_SHOULDER, true)) value = -1;
            return true;
        }
        if (ind == 11) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD3_A, true);

        return false;
    }

    //For GetControlPushedBySkemaIndexWithValue plus the control pad 4.
    private bool GetSkemaPad4State(int ind, ref float value)
    {
        // Same mapping as pad 1, read from the fourth pad's inputs.
        if (ind == 0) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_RIGHT_TRIGGER, true);
        if (ind == 1) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_SETA1_UP, true);
        if (ind == 2) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_SETA1_DOWN, true);
        if (ind == 3) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_SETA1_LEFT, true);
        if (ind == 4) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_SETA1_RIGHT, true);
        if (ind == 5) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_X, true);
        if (ind == 6) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_Y, true);
        if (ind == 7) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_B, true);
        if (ind == 8) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_RIGHT_SHOULDER, true);
        if (ind == 9) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true);
        if (ind == 10) 
        {
            if (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_DPAD_UP, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_LEFT_TRIGGER, true)) value = 1;
            if (dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_DPAD_DOWN, true) || dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_LEFT_SHOULDER, true)) value = -1;
            return true;
        }
        if (ind == 11) return dBase.Input.GetPushed(cInput.cPushable.GAMEPAD4_A, true);

        return false;
    }

    //Implementation of GetControlPushedBySkemaIndex but plus it gets a value. GetSkemaxxx methods are used here.
    public bool GetControlPushedBySkemaIndexWithValue(int ind, cControlSkemaType skema, ref float value)
    {

        // Each scheme writes into the caller's value only through its own method, so single-scheme
        // calls keep the caller's value when no control sets it.
        switch (skema)
        {
            case cControlSkemaType.eskemaKeyBoard: return getSkemaKeyBoardResults(ind, ref value);
            case cControlSkemaType.eskemaPad1: return GetSkemaPad1State(ind, ref value);
            case cControlSkemaType.eskemaPad2: return GetSkemaPad2State(ind, ref value);
            case cControlSkemaType.eskemaPad3: return GetSkemaPad3State(ind, ref value);
            case cControlSkemaType.eskemaPad4: return GetSkemaPad4State(ind, ref value);
            case cControlSkemaType.eskemaAll:
                {
                    // Each source gets its own zeroed slot, so one source cannot overwrite what
                    // another reported before the priority pick below.
                    float val0 = 0, val1 = 0, val2 = 0, val3 = 0, val4 = 0;

                    // The non-short-circuit | makes all four pads get polled even after one
                    // returns true. Each of them must run so that its val slot is filled for index
                    // 10.
                    bool succes = GetSkemaPad1State(ind, ref val1) | GetSkemaPad2State(ind, ref val2) | GetSkemaPad3State(ind, ref val3) | GetSkemaPad4State(ind, ref val4);
                    // The keyboard call sits left of ||, so it always runs too. For index 10 every
                    // source returns true, so the combined result is always true.
                    succes = getSkemaKeyBoardResults(ind, ref val0) || succes;

                    // The first non-zero value wins, in the order keyboard, pad 1, pad 2, pad 3,
                    // pad 4. For example, a wheel delta of 1 gives val0 = 10, and that hides a
                    // pad's -1.
                    value = 0;
                    if (val0 != 0) value = val0;
                    else if (val1 != 0) value = val1;
                    else if (val2 != 0) value = val2;
                    else if (val3 != 0) value = val3;
                    else if (val4 != 0) value = val4;

                    return succes;
                }
            // An enum value outside the defined names gives false and leaves value unchanged.
            default: return false;
        }
    }

    //Circle
    public bool InRadius2D(Vector2 pos1, Vector2 pos2, float radius 
    )
    {
        // The test is inclusive: a point exactly radius away counts as inside.
        return Vector2.Distance(pos1, pos2) <= radius;
    }

    //Sphere
    public bool InRadius(Vector3 pos1, Vector3 pos2, float radius
    )
    {
        return Vector3.Distance(pos1, pos2) <= radius;
    }

    //MergeSort for the generic movable list (not used very often but it is available)
    public void MergeSortMovable(List<cGenericMovable> x,List<cGenericMovable> xTemp, int izq, int der)
    {
        // Sorts the inclusive range x[izq..der] by RQG, lowest first. xTemp must hold at least
        // der+1 entries because merges write to the same indices. A range of zero or one element
        // returns at once. For izq 0 and der 3, the split is [0..1] and [2..3].
        if (izq < der)
        {
            int centro = (izq + der) / 2;
            MergeSortMovable(x, xTemp, izq, centro);
            MergeSortMovable(x, xTemp, centro + 1, der);
            MergeMovable(x, xTemp, izq, centro + 1, der);
        }
    }
    //Merge for MergeSortMovable
    private void MergeMovable(List<cGenericMovable> x, List<cGenericMovable> xAux, int posIzq, int posDer, int posFin)
    {
        // Merges the adjacent sorted runs [posIzq..posDer-1] and [posDer..posFin]. nElementos is
        // taken before posIzq moves, because the copy-back needs the original span.
        int finIzq = posDer - 1;
        int pos = posIzq;
        int nElementos = posFin - posIzq + 1;
        while (posIzq <= finIzq && posDer <= posFin)
        {
            // With strict <, an element from the right run goes first when RQG values tie, so
            // items with equal keys can swap order.
            if (x[posIzq].RQG < x[posDer].RQG)
            {
                xAux[pos++] = x[posIzq++];
            }
            else
            {
                xAux[pos++] = x[posDer++];
            }
        }
        while (posIzq <= finIzq)
        {
            xAux[pos++] = x[posIzq++];
        }
        while (posDer <= posFin)
        {
            xAux[pos++] = x[posDer++];
        }

        // posIzq has advanced by this point, so the copy runs backward from posFin over exactly
        // nElementos slots.
        for (int i = 0; i < nElementos; i++)
        {
            x[posFin] = xAux[posFin];
            posFin--;
        }
    }
    
    //MergeSort for an int list
    public static  void MergeSortInt(int[] x, int[] xTemp, int izq, int der)
    {
        // Same scheme as MergeSortMovable, comparing the ints directly. xTemp needs at least der+1
        // slots.
        if (izq < der)
        {
            int centro = (izq + der) / 2;
            MergeSortInt(x, xTemp, izq, centro);
            MergeSortInt(x, xTemp, centro + 1, der);
            MergeInt(x, xTemp, izq, centro + 1, der);
        }
    }
    //Merge for MergeSortInt
    public static void MergeInt(int[] x, int[] xAux, int posIzq, int posDer, int posFin)
    {
        int finIzq = posDer - 1;
        int pos = posIzq;
        int nElementos = posFin - posIzq + 1;
        while (posIzq <= finIzq && posDer <= posFin)
        {
            // Ties take the right-run element first, as in MergeMovable.
            if (x[posIzq] < x[posDer])
            {
                xAux[pos++] = x[posIzq++];
            }
            else
            {
                xAux[pos++] = x[posDer++];
            }
        }
        while (posIzq <= finIzq)
        {
            xAux[pos++] = x[posIzq++];
        }
        while (posDer <= posFin)
        {
            xAux[pos++] = x[posDer++];
        }

        // Copies the merged span back, walking down from posFin for nElementos entries.
        for (int i = 0; i < nElementos; i++)
        {
            x[posFin] = xAux[posFin];
            posFin--;
        }
    }

    //This function makes that one guy faces the other one with an sliding rotation speed given by turnSpeed
    public float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
    {
        // Shared scratch fields, overwritten on every call.
        x = faceThis.X - position.X;
        y = faceThis.Y - position.Y;

        // Atan2 gives the direction to the target in radians, within [-π, π].
        desiredAngle = (float)Math.Atan2(y, x);

        // Wrapping picks the shorter way round. With a current angle of 3.0 and a desired angle of
        // -3.0, the raw -6.0 wraps to about 0.283, so the turn goes forward across π instead of
        // almost a full circle back.
        difference = WrapAngle(desiredAngle - currentAngle);

        // This caps the turn per call. With turnSpeed 0.1, the 0.283 above becomes 0.1, so the
        // step returns 3.1, and the target is reached over several calls.
        difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

        // The sum can pass π, so it is wrapped again to keep the stored angle within [-π, π].
        return WrapAngle(currentAngle + difference);
    }

    //wrapper for TurnToFace
    private float WrapAngle(float radians)
    {
        // Adds or subtracts 2π until the angle is in range. 7.0 becomes about 0.717. Very large
        // inputs take one loop pass per 2π.
        while (radians < -MathHelper.Pi)
        {
            radians += MathHelper.TwoPi;
        }
        while (radians > MathHelper.Pi)
        {
            radians -= MathHelper.TwoPi;
        }
        return radians;
    }
    
}
