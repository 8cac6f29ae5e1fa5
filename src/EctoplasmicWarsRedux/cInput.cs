/*
 * Polls the keyboard, mouse and four gamepads on each Update and turns their current state into a
 * flat table of boolean flags indexed by the cPushable enum. It also drives gamepad vibration.
 * Update clears the table, reads fresh device states and works out the scroll-wheel change since
 * the previous call. processPushed then sets a flag for every input currently held and restarts an
 * activity timer for each pad that showed any input. Callers read flags through GetPushed, which a
 * repeating 0.2 push timer gates unless forced, while NuevaVibracion arms a shared vibration timer
 * and ceiling that Update ramps toward and sends only to recently used pads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace EctoplasmicWarsRedux
{
    /// <summary>
    /// One instance holds all device snapshots and flags; every cTimer it creates is built on the
    /// same cBase, whose FSpeed also scales the vibration ramp.
    /// </summary>
    public class cInput
    {
        cBase dBase;

        /// <summary>
        /// Device snapshots from the most recent Update or from the GamepadState setters;
        /// processPushed and ThereIsControl read only these, never the devices directly.
        /// </summary>
        KeyboardState keyState;
        MouseState mouseState;
        GamePadState gamepadState1;
        GamePadState gamepadState2;
        GamePadState gamepadState3;
        GamePadState gamepadState4;

        /// <summary>
        /// One activity timer per pad: processPushed sets a pad's timer to tiempoMaximoUsoPad
        /// whenever that pad shows any input, and Update sends vibration to the pad only while that
        /// timer's GetZero is false.
        /// </summary>
        cTimer temporizadorUltimoUsoGamepad1;
        cTimer temporizadorUltimoUsoGamepad2;
        cTimer temporizadorUltimoUsoGamepad3;
        cTimer temporizadorUltimoUsoGamepad4;
        /// <summary>
        /// How long, in the cTimer's units, a pad counts as in use after its last input; the
        /// constructor sets it to 6.0.
        /// </summary>
        float tiempoMaximoUsoPad;

        /// <summary>
        /// Shared gate for unforced GetPushed calls; Update re-arms it to 0.2 whenever GetZero
        /// reports true and advances it otherwise.
        /// </summary>
        cTimer pushTimer;
        /// <summary>
        /// Must exceed the highest cPushable value; the enum's last entry, GAMEPAD4_DPAD_DOWN, has
        /// index 143, so 200 leaves room for new entries before indexing runs past the array.
        /// </summary>
        private const int NUM_PUSHABLES = 200;

        /// <summary>
        /// Indexed by (int)cPushable; a true entry means the input was held when processPushed last
        /// ran. processPushed only ever sets entries to true, so reset must run before each pass or
        /// a released input would stay flagged.
        /// </summary>
        bool[] pushableList = new bool[NUM_PUSHABLES];

        /// <summary>
        /// Absolute wheel value from the previous Update, starting at 0, so the first Update
        /// reports the whole absolute value as its relative change.
        /// </summary>
        float lastScrollWheelValue;
        /// <summary>
        /// Wheel movement between the last two Updates; for example, a previous value of 240 and a
        /// current value of 360 give 120, and scrolling the other way gives a negative number.
        /// </summary>
        float relativeScrollWheelValue;

        /// <summary>
        /// Holds the time left on a requested vibration; while its GetZero is false the strength
        /// ramps up, and afterwards it ramps down.
        /// </summary>
        cTimer temporizadorVibracion;
        /// <summary>
        /// Current motor strength sent to every active pad; Update keeps it between 0 and
        /// limiteVibracion.
        /// </summary>
        float factorVibracion;
        /// <summary>
        /// Ceiling for factorVibracion, set by NuevaVibracion; it starts at the default 0, so no
        /// pad vibrates until a limit is given.
        /// </summary>
        float limiteVibracion;

        /// <summary>
        /// Values are used directly as indexes into pushableList, so order matters: the F keys,
        /// digits and letters must stay contiguous for processPushed's arithmetic loops, and each
        /// gamepad's block must run from SETA1_UP to DPAD_DOWN for the activity scans.
        /// </summary>
        public enum cPushable { KEY_NULL, KEY_F1, KEY_F2, KEY_F3, KEY_F4, KEY_F5, KEY_F6, KEY_F7, KEY_F8, KEY_F9, KEY_F10, KEY_F11, KEY_F12,
                KEY_0, KEY_1, KEY_2, KEY_3, KEY_4, KEY_5, KEY_6, KEY_7, KEY_8, KEY_9, KEY_A, KEY_B, KEY_C, KEY_D, KEY_E, KEY_F, KEY_G, KEY_H,
                KEY_I, KEY_J, KEY_K, KEY_L, KEY_M, KEY_N, KEY_O, KEY_P, KEY_Q, KEY_R, KEY_S, KEY_T, KEY_U, KEY_W, KEY_X, KEY_Y, KEY_Z,
                KEY_LSHIFT, KEY_RSHIFT, KEY_BACKSPACE, KEY_ENTER, KEY_SPACE,
                MOUSE_LEFT, MOUSE_MIDDLE, MOUSE_RIGHT,
                GAMEPAD1_SETA1_UP, GAMEPAD1_SETA1_DOWN, GAMEPAD1_SETA1_RIGHT, GAMEPAD1_SETA1_LEFT, GAMEPAD1_SELECT, GAMEPAD1_START, GAMEPAD1_LEFT_SHOULDER, GAMEPAD1_RIGHT_SHOULDER,
                GAMEPAD1_SETA2_UP, GAMEPAD1_SETA2_DOWN, GAMEPAD1_SETA2_RIGHT, GAMEPAD1_SETA2_LEFT, GAMEPAD1_X, GAMEPAD1_Y, GAMEPAD1_A, GAMEPAD1_B, GAMEPAD1_LEFT_TRIGGER, GAMEPAD1_RIGHT_TRIGGER, GAMEPAD1_DPAD_LEFT, GAMEPAD1_DPAD_RIGTH, GAMEPAD1_DPAD_UP, GAMEPAD1_DPAD_DOWN,
                GAMEPAD2_SETA1_UP, GAMEPAD2_SETA1_DOWN, GAMEPAD2_SETA1_RIGHT, GAMEPAD2_SETA1_LEFT, GAMEPAD2_SELECT, GAMEPAD2_START, GAMEPAD2_LEFT_SHOULDER, GAMEPAD2_RIGHT_SHOULDER,
                GAMEPAD2_SETA2_UP, GAMEPAD2_SETA2_DOWN, GAMEPAD2_SETA2_RIGHT, GAMEPAD2_SETA2_LEFT, GAMEPAD2_X, GAMEPAD2_Y, GAMEPAD2_A, GAMEPAD2_B, GAMEPAD2_LEFT_TRIGGER, GAMEPAD2_RIGHT_TRIGGER, GAMEPAD2_DPAD_LEFT, GAMEPAD2_DPAD_RIGTH, GAMEPAD2_DPAD_UP, GAMEPAD2_DPAD_DOWN,
                GAMEPAD3_SETA1_UP, GAMEPAD3_SETA1_DOWN, GAMEPAD3_SETA1_RIGHT, GAMEPAD3_SETA1_LEFT, GAMEPAD3_SELECT, GAMEPAD3_START, GAMEPAD3_LEFT_SHOULDER, GAMEPAD3_RIGHT_SHOULDER,
                GAMEPAD3_SETA2_UP, GAMEPAD3_SETA2_DOWN, GAMEPAD3_SETA2_RIGHT, GAMEPAD3_SETA2_LEFT, GAMEPAD3_X, GAMEPAD3_Y, GAMEPAD3_A, GAMEPAD3_B, GAMEPAD3_LEFT_TRIGGER, GAMEPAD3_RIGHT_TRIGGER, GAMEPAD3_DPAD_LEFT, GAMEPAD3_DPAD_RIGTH, GAMEPAD3_DPAD_UP, GAMEPAD3_DPAD_DOWN,
                GAMEPAD4_SETA1_UP, GAMEPAD4_SETA1_DOWN, GAMEPAD4_SETA1_RIGHT, GAMEPAD4_SETA1_LEFT, GAMEPAD4_SELECT, GAMEPAD4_START, GAMEPAD4_LEFT_SHOULDER, GAMEPAD4_RIGHT_SHOULDER,
                GAMEPAD4_SETA2_UP, GAMEPAD4_SETA2_DOWN, GAMEPAD4_SETA2_RIGHT, GAMEPAD4_SETA2_LEFT, GAMEPAD4_X, GAMEPAD4_Y, GAMEPAD4_A, GAMEPAD4_B, GAMEPAD4_LEFT_TRIGGER, GAMEPAD4_RIGHT_TRIGGER, GAMEPAD4_DPAD_LEFT, GAMEPAD4_DPAD_RIGTH, GAMEPAD4_DPAD_UP, GAMEPAD4_DPAD_DOWN
        };




        /// <summary>
        /// Every timer shares baseVariable, and the closing reset leaves all flags false until the
        /// first Update fills them.
        /// </summary>
        public cInput(cBase baseVariable)
        {
            dBase = baseVariable;
            temporizadorVibracion = new cTimer(dBase);
            pushTimer = new cTimer(dBase);
            lastScrollWheelValue = 0;
            relativeScrollWheelValue = 0;


            tiempoMaximoUsoPad = 6.0f;
            temporizadorUltimoUsoGamepad1 = new cTimer(dBase);
            temporizadorUltimoUsoGamepad2 = new cTimer(dBase);
            temporizadorUltimoUsoGamepad3 = new cTimer(dBase);
            temporizadorUltimoUsoGamepad4 = new cTimer(dBase);
            
            reset();
        }




        /// <summary>
        /// Requests a vibration lasting t with strength ceiling limite. Both GetZero checks read
        /// the timer before ActualTime is touched here, so they describe the state at the moment of
        /// the call. t can only extend the current vibration, never shorten it: with 0.3 left, t =
        /// 0.5 sets 0.5, while t = 0.2 leaves 0.3.
        /// </summary>
        public void NuevaVibracion(float t, bool soloSiTiempoAgotado, float limite)
        {
            // While a vibration is running, the ceiling only rises: running at 0.8, a call with
            // 0.4 keeps 0.8.
            if (limite > limiteVibracion)
                limiteVibracion = limite;

            // Once the timer has run out, the new limit replaces the old one even if it is lower,
            // so a call with 0.4 after expiry sets 0.4.
            if (temporizadorVibracion.GetZero())
                limiteVibracion = limite;

            // With soloSiTiempoAgotado true, the duration is changed only when no vibration is
            // running; the ceiling above has already been updated either way.
            if (soloSiTiempoAgotado)
            {
                if (temporizadorVibracion.GetZero() && t > temporizadorVibracion.ActualTime)
                    temporizadorVibracion.ActualTime = t;
            }
            else
            {
                if (t > temporizadorVibracion.ActualTime)
                    temporizadorVibracion.ActualTime = t;
            }
        }


        /// <summary>
        /// Cumulative wheel position from the last mouse snapshot, not the change;
        /// RelativeScrollWheelValue gives the movement per Update.
        /// </summary>
        public float ScrollWheelValue
        {
            get
            {
                return mouseState.ScrollWheelValue;
            }
        }

        /// <summary>
        /// Computed once in Update, so repeated reads within a frame return the same value.
        /// </summary>
        public float RelativeScrollWheelValue
        {
            get
            {
                return relativeScrollWheelValue;
            }
        }

        /// <summary>
        /// True when the last processPushed flagged pushable and either the push timer's GetZero is
        /// true or force is set. force lets a caller react to held inputs every frame, while
        /// unforced reads only see input on the frames the timer allows, which spaces out repeated
        /// reactions to a held key or button.
        /// </summary>
        public bool GetPushed(cInput.cPushable pushable, bool force)
        {
            return (pushTimer.GetZero() || force) && pushableList[(int)pushable];
        }

        /// <summary>
        /// Update overwrites all four at its start, so a value set here only affects processPushed
        /// or ThereIsControl calls made before the next Update.
        /// </summary>
        public GamePadState GamepadState1 { get { return gamepadState1; } set { gamepadState1 = value; }}
        public GamePadState GamepadState2 { get { return gamepadState2; } set { gamepadState2 = value; } }
        public GamePadState GamepadState3 { get { return gamepadState3; } set { gamepadState3 = value; } }
        public GamePadState GamepadState4 { get { return gamepadState4; } set { gamepadState4 = value; } }

        /// <summary>
        /// Clears every flag, including the indexes above the enum's last value.
        /// </summary>
        public void reset()
        {
        for (int a = 0; a < NUM_PUSHABLES; a++)
            {
                pushableList[a] = false;
            }
        }



        /// <summary>
        /// Sets flags from the stored snapshots and never clears any, so it relies on reset having
        /// run first, as Update does. Keys.F1 + a works because both Keys and cPushable number F1
        /// to F12 consecutively.
        /// </summary>
        public void processPushed()
        {
            //KEYBOARD

            for (int a = 0; a < 12; a++)
                if (keyState.IsKeyDown(Keys.F1 + a))
                    pushableList[(int)(cPushable.KEY_F1) + a] = true;

            // Digits come from the top-row keys D0 to D9, not the numeric keypad, relying on the
            // same consecutive numbering.
            for (int a = 0; a < 10; a++)
                if (keyState.IsKeyDown(Keys.D0 + a))
                    pushableList[(int)(cPushable.KEY_0) + a] = true;

            // Each letter entry is named KEY_ and its letter, whose code is that of its Keys value.
            for (int a = (int)(cPushable.KEY_A); a <= (int)(cPushable.KEY_Z); a++)
                if (keyState.IsKeyDown((Keys)((cPushable)a).ToString()[4]))
                    pushableList[a] = true;

            // Each shift key has its own entry, so a caller wanting either shift must test both
            // KEY_LSHIFT and KEY_RSHIFT.
            if (keyState.IsKeyDown(Keys.LeftShift))
                pushableList[(int)(cPushable.KEY_LSHIFT)] = true;

            if (keyState.IsKeyDown(Keys.RightShift))
                pushableList[(int)(cPushable.KEY_RSHIFT)] = true;

            if (keyState.IsKeyDown(Keys.Back))
                pushableList[(int)(cPushable.KEY_BACKSPACE)] = true;

            if (keyState.IsKeyDown(Keys.Enter))
                pushableList[(int)(cPushable.KEY_ENTER)] = true;

            if (keyState.IsKeyDown(Keys.Space))
                pushableList[(int)(cPushable.KEY_SPACE)] = true;

            //MOUSE

            if (mouseState.LeftButton == ButtonState.Pressed)
                pushableList[(int)(cPushable.MOUSE_LEFT)] = true;

            // Only the buttons are read here; the wheel is handled in Update instead.
            if (mouseState.MiddleButton == ButtonState.Pressed)
                pushableList[(int)(cPushable.MOUSE_MIDDLE)] = true;

            if (mouseState.RightButton == ButtonState.Pressed)
                pushableList[(int)(cPushable.MOUSE_RIGHT)] = true;

            //GAMEPAD1

            if (gamepadState1.ThumbSticks.Left.Y > 0)
                pushableList[(int)(cPushable.GAMEPAD1_SETA1_UP)] = true;

            // Any nonzero stick value counts, with no threshold beyond the dead zone
            // GamePad.GetState applies; a diagonal push sets two direction flags at once, e.g. X =
            // 0.5 and Y = -0.3 set both RIGHT and DOWN.
            if (gamepadState1.ThumbSticks.Left.Y < 0)
                pushableList[(int)(cPushable.GAMEPAD1_SETA1_DOWN)] = true;

            if (gamepadState1.ThumbSticks.Left.X > 0)
                pushableList[(int)(cPushable.GAMEPAD1_SETA1_RIGHT)] = true;

            if (gamepadState1.ThumbSticks.Left.X < 0)
                pushableList[(int)(cPushable.GAMEPAD1_SETA1_LEFT)] = true;

            if (gamepadState1.ThumbSticks.Right.Y > 0)
                pushableList[(int)(cPushable.GAMEPAD1_SETA2_UP)] = true;

            if (gamepadState1.ThumbSticks.Right.Y < 0)
                pushableList[(int)(cPushable.GAMEPAD1_SETA2_DOWN)] = true;

            if (gamepadState1.ThumbSticks.Right.X > 0)
                pushableList[(int)(cPushable.GAMEPAD1_SETA2_RIGHT)] = true;

            if (gamepadState1.ThumbSticks.Right.X < 0)
                pushableList[(int)(cPushable.GAMEPAD1_SETA2_LEFT)] = true;

            if (gamepadState1.IsButtonDown(Buttons.X))
                pushableList[(int)(cPushable.GAMEPAD1_X)] = true;

            if (gamepadState1.IsButtonDown(Buttons.Y))
                pushableList[(int)(cPushable.GAMEPAD1_Y)] = true;

            if (gamepadState1.IsButtonDown(Buttons.A))
                pushableList[(int)(cPushable.GAMEPAD1_A)] = true;

            if (gamepadState1.IsButtonDown(Buttons.B))
                pushableList[(int)(cPushable.GAMEPAD1_B)] = true;

            // Triggers are read as digital buttons through IsButtonDown, so a light pull below the
            // library's threshold sets no flag.
            if (gamepadState1.IsButtonDown(Buttons.LeftTrigger))
                pushableList[(int)(cPushable.GAMEPAD1_LEFT_TRIGGER)] = true;

            if (gamepadState1.IsButtonDown(Buttons.RightTrigger))
                pushableList[(int)(cPushable.GAMEPAD1_RIGHT_TRIGGER)] = true;

            if (gamepadState1.IsButtonDown(Buttons.LeftShoulder))
                pushableList[(int)(cPushable.GAMEPAD1_LEFT_SHOULDER)] = true;

            if (gamepadState1.IsButtonDown(Buttons.RightShoulder))
                pushableList[(int)(cPushable.GAMEPAD1_RIGHT_SHOULDER)] = true;

            if (gamepadState1.DPad.Left == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD1_DPAD_LEFT)] = true;

            if (gamepadState1.DPad.Right == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD1_DPAD_RIGTH)] = true;

            if (gamepadState1.DPad.Down == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD1_DPAD_DOWN)] = true;

            if (gamepadState1.DPad.Up == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD1_DPAD_UP)] = true;

            if (gamepadState1.Buttons.Start == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD1_START)] = true;

            // The pad's Back button is stored under the SELECT entry.
            if (gamepadState1.Buttons.Back == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD1_SELECT)] = true;

            // Scans this pad's whole block, SETA1_UP through DPAD_DOWN, so any stick, button or
            // trigger restarts the pad's activity timer to tiempoMaximoUsoPad.
            for (int a = (int)(cPushable.GAMEPAD1_SETA1_UP); a <= (int)(cPushable.GAMEPAD1_DPAD_DOWN); a++)
            {
                if (pushableList[a])
                {
                    temporizadorUltimoUsoGamepad1.ActualTime = tiempoMaximoUsoPad;
                    // Pushing the counter past the block ends the loop at the first hit, since one
                    // set flag is enough.
                    a = 999999;
                }
            }


            //GAMEPAD2

            if (gamepadState2.ThumbSticks.Left.Y > 0)
                pushableList[(int)(cPushable.GAMEPAD2_SETA1_UP)] = true;

            if (gamepadState2.ThumbSticks.Left.Y < 0)
                pushableList[(int)(cPushable.GAMEPAD2_SETA1_DOWN)] = true;

            if (gamepadState2.ThumbSticks.Left.X > 0)
                pushableList[(int)(cPushable.GAMEPAD2_SETA1_RIGHT)] = true;

            if (gamepadState2.ThumbSticks.Left.X < 0)
                pushableList[(int)(cPushable.GAMEPAD2_SETA1_LEFT)] = true;

            if (gamepadState2.ThumbSticks.Right.Y > 0)
                pushableList[(int)(cPushable.GAMEPAD2_SETA2_UP)] = true;

            if (gamepadState2.ThumbSticks.Right.Y < 0)
                pushableList[(int)(cPushable.GAMEPAD2_SETA2_DOWN)] = true;

            if (gamepadState2.ThumbSticks.Right.X > 0)
                pushableList[(int)(cPushable.GAMEPAD2_SETA2_RIGHT)] = true;

            if (gamepadState2.ThumbSticks.Right.X < 0)
                pushableList[(int)(cPushable.GAMEPAD2_SETA2_LEFT)] = true;

            if (gamepadState2.IsButtonDown(Buttons.X))
                pushableList[(int)(cPushable.GAMEPAD2_X)] = true;

            if (gamepadState2.IsButtonDown(Buttons.Y))
                pushableList[(int)(cPushable.GAMEPAD2_Y)] = true;

            if (gamepadState2.IsButtonDown(Buttons.A))
                pushableList[(int)(cPushable.GAMEPAD2_A)] = true;

            if (gamepadState2.IsButtonDown(Buttons.B))
                pushableList[(int)(cPushable.GAMEPAD2_B)] = true;

            if (gamepadState2.IsButtonDown(Buttons.LeftTrigger))
                pushableList[(int)(cPushable.GAMEPAD2_LEFT_TRIGGER)] = true;

            if (gamepadState2.IsButtonDown(Buttons.RightTrigger))
                pushableList[(int)(cPushable.GAMEPAD2_RIGHT_TRIGGER)] = true;

            if (gamepadState2.IsButtonDown(Buttons.LeftShoulder))
                pushableList[(int)(cPushable.GAMEPAD2_LEFT_SHOULDER)] = true;

            if (gamepadState2.IsButtonDown(Buttons.RightShoulder))
                pushableList[(int)(cPushable.GAMEPAD2_RIGHT_SHOULDER)] = true;

            if (gamepadState2.DPad.Left == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD2_DPAD_LEFT)] = true;

            if (gamepadState2.DPad.Right == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD2_DPAD_RIGTH)] = true;

            if (gamepadState2.DPad.Down == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD2_DPAD_DOWN)] = true;

            if (gamepadState2.DPad.Up == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD2_DPAD_UP)] = true;

            if (gamepadState2.Buttons.Start == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD2_START)] = true;

            if (gamepadState2.Buttons.Back == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD2_SELECT)] = true;

            // Same activity scan for the second pad, restarting only
            // temporizadorUltimoUsoGamepad2.
            for (int a = (int)(cPushable.GAMEPAD2_SETA1_UP); a <= (int)(cPushable.GAMEPAD2_DPAD_DOWN); a++)
            {
                if (pushableList[a])
                {
                    temporizadorUltimoUsoGamepad2.ActualTime = tiempoMaximoUsoPad;
                    a = 999999;
                }
            }

            
            //GAMEPAD3

            if (gamepadState3.ThumbSticks.Left.Y > 0)
                pushableList[(int)(cPushable.GAMEPAD3_SETA1_UP)] = true;

            if (gamepadState3.ThumbSticks.Left.Y < 0)
                pushableList[(int)(cPushable.GAMEPAD3_SETA1_DOWN)] = true;

            if (gamepadState3.ThumbSticks.Left.X > 0)
                pushableList[(int)(cPushable.GAMEPAD3_SETA1_RIGHT)] = true;

            if (gamepadState3.ThumbSticks.Left.X < 0)
                pushableList[(int)(cPushable.GAMEPAD3_SETA1_LEFT)] = true;

            if (gamepadState3.ThumbSticks.Right.Y > 0)
                pushableList[(int)(cPushable.GAMEPAD3_SETA2_UP)] = true;

            if (gamepadState3.ThumbSticks.Right.Y < 0)
                pushableList[(int)(cPushable.GAMEPAD3_SETA2_DOWN)] = true;

            if (gamepadState3.ThumbSticks.Right.X > 0)
                pushableList[(int)(cPushable.GAMEPAD3_SETA2_RIGHT)] = true;

            if (gamepadState3.ThumbSticks.Right.X < 0)
                pushableList[(int)(cPushable.GAMEPAD3_SETA2_LEFT)] = true;

            if (gamepadState3.IsButtonDown(Buttons.X))
                pushableList[(int)(cPushable.GAMEPAD3_X)] = true;

            if (gamepadState3.IsButtonDown(Buttons.Y))
                pushableList[(int)(cPushable.GAMEPAD3_Y)] = true;

            if (gamepadState3.IsButtonDown(Buttons.A))
                pushableList[(int)(cPushable.GAMEPAD3_A)] = true;

            if (gamepadState3.IsButtonDown(Buttons.B))
                pushableList[(int)(cPushable.GAMEPAD3_B)] = true;

            if (gamepadState3.IsButtonDown(Buttons.LeftTrigger))
                pushableList[(int)(cPushable.GAMEPAD3_LEFT_TRIGGER)] = true;

            if (gamepadState3.IsButtonDown(Buttons.RightTrigger))
                pushableList[(int)(cPushable.GAMEPAD3_RIGHT_TRIGGER)] = true;

            if (gamepadState3.IsButtonDown(Buttons.LeftShoulder))
                pushableList[(int)(cPushable.GAMEPAD3_LEFT_SHOULDER)] = true;

            if (gamepadState3.IsButtonDown(Buttons.RightShoulder))
                pushableList[(int)(cPushable.GAMEPAD3_RIGHT_SHOULDER)] = true;

            if (gamepadState3.DPad.Left == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD3_DPAD_LEFT)] = true;

            if (gamepadState3.DPad.Right == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD3_DPAD_RIGTH)] = true;

            if (gamepadState3.DPad.Down == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD3_DPAD_DOWN)] = true;

            if (gamepadState3.DPad.Up == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD3_DPAD_UP)] = true;

            if (gamepadState3.Buttons.Start == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD3_START)] = true;

            if (gamepadState3.Buttons.Back == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD3_SELECT)] = true;

            // Same activity scan for the third pad, restarting only temporizadorUltimoUsoGamepad3.
            for (int a = (int)(cPushable.GAMEPAD3_SETA1_UP); a <= (int)(cPushable.GAMEPAD3_DPAD_DOWN); a++)
            {
                if (pushableList[a])
                {
                    temporizadorUltimoUsoGamepad3.ActualTime = tiempoMaximoUsoPad;
                    a = 999999;
                }
            }

            
            
            //GAMEPAD4

            if (gamepadState4.ThumbSticks.Left.Y > 0)
                pushableList[(int)(cPushable.GAMEPAD4_SETA1_UP)] = true;

            if (gamepadState4.ThumbSticks.Left.Y < 0)
                pushableList[(int)(cPushable.GAMEPAD4_SETA1_DOWN)] = true;

            if (gamepadState4.ThumbSticks.Left.X > 0)
                pushableList[(int)(cPushable.GAMEPAD4_SETA1_RIGHT)] = true;

            if (gamepadState4.ThumbSticks.Left.X < 0)
                pushableList[(int)(cPushable.GAMEPAD4_SETA1_LEFT)] = true;

            if (gamepadState4.ThumbSticks.Right.Y > 0)
                pushableList[(int)(cPushable.GAMEPAD4_SETA2_UP)] = true;

            if (gamepadState4.ThumbSticks.Right.Y < 0)
                pushableList[(int)(cPushable.GAMEPAD4_SETA2_DOWN)] = true;

            if (gamepadState4.ThumbSticks.Right.X > 0)
                pushableList[(int)(cPushable.GAMEPAD4_SETA2_RIGHT)] = true;

            if (gamepadState4.ThumbSticks.Right.X < 0)
                pushableList[(int)(cPushable.GAMEPAD4_SETA2_LEFT)] = true;

            if (gamepadState4.IsButtonDown(Buttons.X))
                pushableList[(int)(cPushable.GAMEPAD4_X)] = true;

            if (gamepadState4.IsButtonDown(Buttons.Y))
                pushableList[(int)(cPushable.GAMEPAD4_Y)] = true;

            if (gamepadState4.IsButtonDown(Buttons.A))
                pushableList[(int)(cPushable.GAMEPAD4_A)] = true;

            if (gamepadState4.IsButtonDown(Buttons.B))
                pushableList[(int)(cPushable.GAMEPAD4_B)] = true;

            if (gamepadState4.IsButtonDown(Buttons.LeftTrigger))
                pushableList[(int)(cPushable.GAMEPAD4_LEFT_TRIGGER)] = true;

            if (gamepadState4.IsButtonDown(Buttons.RightTrigger))
                pushableList[(int)(cPushable.GAMEPAD4_RIGHT_TRIGGER)] = true;

            if (gamepadState4.IsButtonDown(Buttons.LeftShoulder))
                pushableList[(int)(cPushable.GAMEPAD4_LEFT_SHOULDER)] = true;

            if (gamepadState4.IsButtonDown(Buttons.RightShoulder))
                pushableList[(int)(cPushable.GAMEPAD4_RIGHT_SHOULDER)] = true;

            if (gamepadState4.DPad.Left == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD4_DPAD_LEFT)] = true;

            if (gamepadState4.DPad.Right == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD4_DPAD_RIGTH)] = true;

            if (gamepadState4.DPad.Down == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD4_DPAD_DOWN)] = true;

            if (gamepadState4.DPad.Up == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD4_DPAD_UP)] = true;

            if (gamepadState4.Buttons.Start == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD4_START)] = true;

            if (gamepadState4.Buttons.Back == ButtonState.Pressed)
                pushableList[(int)(cPushable.GAMEPAD4_SELECT)] = true;

            // Same activity scan for the fourth pad, restarting only
            // temporizadorUltimoUsoGamepad4.
            for (int a = (int)(cPushable.GAMEPAD4_SETA1_UP); a <= (int)(cPushable.GAMEPAD4_DPAD_DOWN); a++)
            {
                if (pushableList[a])
                {
                    temporizadorUltimoUsoGamepad4.ActualTime = tiempoMaximoUsoPad;
                    a = 999999;
                }
            }
        }



        /// <summary>
        /// True if any of the four stored snapshots reports a connected pad; it reflects the last
        /// Update, not the live device.
        /// </summary>
        public bool ThereIsControl()
        {
            return gamepadState1.IsConnected || gamepadState2.IsConnected || gamepadState3.IsConnected || gamepadState4.IsConnected;
        }



        /// <summary>
        /// Call once per frame before reading flags, and keep this order. reset must come before
        /// processPushed because flags are only ever set, and the timers advance last, so an
        /// activity timer restarted in processPushed already counts as running when vibration is
        /// sent this frame.
        /// </summary>
        public void Update()
        {
            reset();
            keyState = Keyboard.GetState();
            mouseState = Mouse.GetState();
            gamepadState1 = GamePad.GetState(PlayerIndex.One);
            gamepadState2 = GamePad.GetState(PlayerIndex.Two);
            gamepadState3 = GamePad.GetState(PlayerIndex.Three);
            gamepadState4 = GamePad.GetState(PlayerIndex.Four);

            // ScrollWheelValue now reads the new snapshot, so subtracting the stored previous
            // value gives this Update's movement; the stored value is then replaced for the next
            // call.
            relativeScrollWheelValue = ScrollWheelValue - lastScrollWheelValue;
            lastScrollWheelValue = ScrollWheelValue;

            processPushed();

            // On a frame where GetZero is true, the timer is re-armed instead of advanced,
            // starting another 0.2 wait; unforced GetPushed results follow this cycle.
            if (pushTimer.GetZero())
            {
                pushTimer.ActualTime = 0.2f;
            }
            else {
                pushTimer.Update();
            }

            // The strength moves by FSpeed / 400 on each Update, rising while a vibration is
            // requested and falling otherwise. With a hypothetical FSpeed of 4 the step is 0.01,
            // so reaching a ceiling of 0.5 from 0 takes 50 Updates, and fading back takes another
            // 50.
            if (!temporizadorVibracion.GetZero())
                factorVibracion += dBase.FSpeed / 400.0f;
            else
                factorVibracion -= dBase.FSpeed / 400.0f;

            // Clamped to the ceiling first and then to 0, so a ceiling lowered by NuevaVibracion
            // pulls the strength down at once instead of ramping; a ceiling at or below 0 leaves
            // it at 0.
            if (factorVibracion >= limiteVibracion)
                factorVibracion = limiteVibracion;

            if (factorVibracion <= 0)
                factorVibracion = 0;
            
            // Only pads with input within the last tiempoMaximoUsoPad get the shared strength, on
            // both motors; idle pads are sent 0 so they stop rather than keep a previous strength.
            if (!temporizadorUltimoUsoGamepad1.GetZero())
                GamePad.SetVibration(PlayerIndex.One, factorVibracion, factorVibracion);
            else
                GamePad.SetVibration(PlayerIndex.One, 0, 0);

            if (!temporizadorUltimoUsoGamepad2.GetZero())
                GamePad.SetVibration(PlayerIndex.Two, factorVibracion, factorVibracion);
            else
                GamePad.SetVibration(PlayerIndex.Two, 0, 0);

            if (!temporizadorUltimoUsoGamepad3.GetZero())
                GamePad.SetVibration(PlayerIndex.Three, factorVibracion, factorVibracion);
            else
                GamePad.SetVibration(PlayerIndex.Three, 0, 0);

            if (!temporizadorUltimoUsoGamepad4.GetZero())
                GamePad.SetVibration(PlayerIndex.Four, factorVibracion, factorVibracion);
            else
                GamePad.SetVibration(PlayerIndex.Four, 0, 0);

            // Activity timers advance on every Update, whether or not the pad is connected.
            temporizadorUltimoUsoGamepad1.Update();
            temporizadorUltimoUsoGamepad2.Update();
            temporizadorUltimoUsoGamepad3.Update();
            temporizadorUltimoUsoGamepad4.Update();
            // The vibration timer advances last, after this Update's ramp has already read it.
            temporizadorVibracion.Update();
        }
    }
}
