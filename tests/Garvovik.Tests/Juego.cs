/*
 * Drives the real game from outside, as Program does, one frame at a time: EctoplasmicGame is
 * built and initialized by MonoGame's RunOneFrame, then each frame calls its Update and Draw with
 * a fixed 16 ms step, after MonoGame's own event loop. The keyboard is given through MonoGame's
 * own key list and wheel value, the mouse buttons through the X server (xdotool).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Garvovik;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

// One game at a time: MonoGame has one window, and cBase keeps its textures in a static field.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class Juego : IDisposable
{
    const BindingFlags Todo = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public readonly EctoplasmicGame Game;
    readonly object plataforma;
    readonly MethodInfo eventos, update, draw;
    TimeSpan total;
    int frame;

    // MonoGame takes the first thread that uses it for its UI thread, and a GL context is bound
    // to the thread that made it: every game of the tests lives on this one thread.
    static readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
    static readonly Thread hilo = Hilo();

    static Thread Hilo()
    {
        Thread t = new Thread(() => { foreach (Action a in cola.GetConsumingEnumerable()) a(); });
        t.IsBackground = true;
        t.Start();
        return t;
    }

    public static void EnHilo(Action accion)
    {
        ExceptionDispatchInfo fallo = null;
        using (ManualResetEventSlim hecho = new ManualResetEventSlim())
        {
            cola.Add(() =>
            {
                try { accion(); }
                catch (Exception e) { fallo = ExceptionDispatchInfo.Capture(e); }
                finally { hecho.Set(); }
            });
            hecho.Wait();
        }
        if (fallo != null)
            fallo.Throw();
    }

    public Juego()
    {
        // The texture dictionary is static: a game made before this one left its textures in it.
        ((Dictionary<string, Microsoft.Xna.Framework.Graphics.Texture2D>)typeof(cBase).GetField("textureDictionary", Todo).GetValue(null)).Clear();
        Teclas();
        Game = new EctoplasmicGame();
        Game.RunOneFrame();
        plataforma = typeof(Game).GetField("Platform", Todo).GetValue(Game);
        eventos = plataforma.GetType().GetMethod("SdlRunLoop", Todo);
        update = typeof(EctoplasmicGame).GetMethod("Update", Todo);
        draw = typeof(EctoplasmicGame).GetMethod("Draw", Todo);
    }

    public cBase Base { get { return Campo<cBase>(Game, "dBase"); } }
    public cLogicaPNG Logica { get { return Campo<cLogicaPNG>(Game, "logicaJuegoPNG"); } }
    public cPlayer Player { get { return Campo<cPlayer>(Logica, "player"); } }
    public string Estado { get { return Campo<object>(Logica, "logicState").ToString(); } }
    public string Menu { get { return Campo<object>(Logica, "accionMenuPrincipal").ToString(); } }
    public int Nivel { get { return Campo<int>(Logica, "nivelJuego"); } }
    public bool Saliendo { get { return Campo<bool>(Game, "_shouldExit"); } }

    public static T Campo<T>(object o, string nombre)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(nombre, Todo);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, nombre);
    }

    public static void Poner(object o, string nombre, object valor)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(nombre, Todo);
            if (f != null) { f.SetValue(o, valor); return; }
        }
        throw new MissingFieldException(o.GetType().Name, nombre);
    }

    // cFantasma2D is internal to the game: its members are reached by name.
    public static T Prop<T>(object o, string nombre)
    {
        return (T)o.GetType().GetProperty(nombre, Todo).GetValue(o);
    }

    public static void PonerProp(object o, string nombre, object valor)
    {
        o.GetType().GetProperty(nombre, Todo).SetValue(o, valor);
    }

    public static object Llamar(object o, string metodo, params object[] args)
    {
        return o.GetType().GetMethod(metodo, Todo).Invoke(o, args);
    }

    public static bool EsTipo(object fantasma, string tipo)
    {
        Type tipos = fantasma.GetType().GetNestedType("cTipoFantasma");
        return (bool)Llamar(fantasma, "EsTipoFantasma", Enum.Parse(tipos, tipo));
    }

    public List<object> Fantasmas()
    {
        return new List<object>((IEnumerable<object>)Campo<object>(Logica, "fantasmaList"));
    }

    // The living ghost of that kind nearest to the middle of the terrain.
    public object Fantasma(string tipo)
    {
        object elegido = null;
        foreach (object f in Fantasmas())
            if (EsTipo(f, tipo) && (elegido == null || Prop<Vector2>(f, "Position2D").Length() < Prop<Vector2>(elegido, "Position2D").Length()))
                elegido = f;
        return elegido;
    }

    // Keys held down from now on (none: all released).
    public static void Teclas(params Keys[] teclas)
    {
        typeof(Keyboard).GetField("_keys", Todo).SetValue(null, new List<Keys>(teclas));
    }

    public static void Rueda(int valor)
    {
        typeof(Mouse).GetField("ScrollY", Todo).SetValue(null, valor);
    }

    // Presses (true) or releases a mouse button (1 left, 2 middle, 3 right) on the X server.
    public static void Raton(int boton, bool abajo)
    {
        Process.Start("xdotool", (abajo ? "mousedown " : "mouseup ") + boton).WaitForExit();
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            TimeSpan paso = TimeSpan.FromMilliseconds(16);
            total += paso;
            GameTime t = new GameTime(total, paso);
            // MonoGame's own event loop: the mouse state follows the X server's.
            eventos.Invoke(plataforma, null);
            update.Invoke(Game, new object[] { t });
            // Drawing changes nothing that the logic reads; every fourth frame keeps it exercised.
            if (++frame % 4 == 0)
                draw.Invoke(Game, new object[] { t });
        }
    }

    public void Segundos(float s)
    {
        Frames((int)(s * 1000 / 16));
    }

    // Holds the keys for a quarter of a second, as long as the menu waits between two readings,
    // then lets them go.
    public void Pulsar(params Keys[] teclas)
    {
        Teclas(teclas);
        Frames(16);
        Teclas();
        Frames(2);
    }

    // Runs frames until the condition holds, or fails after the given seconds of game time.
    public void Hasta(Func<bool> condicion, float segundos, string que)
    {
        for (int i = 0; i < segundos * 1000 / 16; i++)
        {
            if (condicion()) return;
            Frames(1);
        }
        throw new Xunit.Sdk.XunitException("not reached in " + segundos + " s: " + que);
    }

    // From the start to the main menu: logos, a story screen, Enter to skip the rest, loading.
    public void HastaMenu()
    {
        Hasta(() => Campo<object>(Logica, "estadosLogosJuego").ToString() == "mostrandoHistoria1" && Campo<cBasic2DObject>(Logica, "fondoOscuro").Fading <= 0, 20, "first story screen");
        Pulsar(Keys.Enter);
        Hasta(() => Estado == "mainMenu", 30, "main menu");
    }

    // From the main menu into level 1, its explanation skipped.
    public void HastaJugar()
    {
        Pulsar(Keys.Enter);
        Hasta(() => Campo<cBasic2DObject>(Logica, "fondoExplicacionNivel").Fading >= 1, 10, "level explanation");
        Pulsar(Keys.Back);
        Hasta(() => Estado == "updating" && Menu == "jugar", 10, "playing");
    }

    public void Dispose()
    {
        Teclas();
        Game.Dispose();
    }
}
