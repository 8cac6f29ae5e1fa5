/*
 * One test for each thing the game does, each through the real EctoplasmicGame as Program starts
 * it, with keys and mouse buttons given as a player gives them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

public class JuegoTests
{
    static string Logos(Juego j) { return Juego.Campo<object>(j.Logica, "estadosLogosJuego").ToString(); }

    [Fact]
    public void ArrancaConLogosHistoriaYCargaHastaElMenu()
    {
        Juego.EnHilo(() =>
        {
            using (Juego j = new Juego())
            {
                Assert.Equal("showLogos", j.Estado);
                j.Hasta(() => Logos(j) == "mostrandoHistoria1" && Juego.Campo<cBasic2DObject>(j.Logica, "fondoOscuro").Fading <= 0, 20, "first story screen");
                j.Pulsar(Keys.Back);
                Assert.Equal("mostrandoHistoria2", Logos(j));
                j.Frames(70);
                j.Pulsar(Keys.Enter);
                Assert.Equal("haciaMostrandoCargando", Logos(j));
                j.Hasta(() => j.Estado == "mainMenu", 30, "main menu");
                Assert.Equal("iniciar", j.Menu);
            }
        });
    }

    [Fact]
    public void MenuSeMueveEntreIniciarVersusYSalirYSalirTerminaElJuego()
    {
        Juego.EnHilo(() =>
        {
            using (Juego j = new Juego())
            {
                j.HastaMenu();
                List<string> vistas = new List<string>();
                foreach (Keys k in new[] { Keys.D, Keys.D, Keys.D, Keys.A, Keys.A })
                {
                    j.Frames(20);
                    j.Pulsar(k);
                    vistas.Add(j.Menu);
                }
                Assert.Equal(new[] { "versus", "salir", "iniciar", "salir", "versus" }, vistas);
                j.Frames(20);
                j.Pulsar(Keys.D);
                Assert.False(j.Saliendo);
                j.Frames(20);
                j.Pulsar(Keys.Enter);
                Assert.True(j.Saliendo);
            }
        });
    }

    [Fact]
    public void IniciarMuestraLaExplicacionDelNivelYBackspaceEmpiezaElNivel1()
    {
        Juego.EnHilo(() =>
        {
            using (Juego j = new Juego())
            {
                j.HastaMenu();
                j.Frames(20);
                j.Pulsar(Keys.Enter);
                j.Hasta(() => j.Estado == "levelTransition", 2, "transition");
                j.Hasta(() => Juego.Campo<cBasic2DObject>(j.Logica, "fondoExplicacionNivel").Fading >= 1, 5, "explanation shown");
                j.Segundos(3);
                Assert.Equal("levelTransition", j.Estado);
                j.Pulsar(Keys.Back);
                j.Hasta(() => j.Estado == "updating" && j.Menu == "jugar", 3, "playing");
                Assert.Equal(0, j.Nivel);
                Assert.True(j.Player.ActiveChar);
            }
        });
    }

    [Fact]
    public void JugarAndaAtrapaConElRayoDeSuColorYRecargaEnLaMaquina()
    {
        Juego.EnHilo(() =>
        {
            using (Juego j = new Juego())
            {
                j.HastaMenu();
                j.HastaJugar();
                cPlayer p = j.Player;
                cAspirador aspirador = p.Aspirador;
                cTerrain2D terreno = Juego.Campo<cTerrain2D>(j.Logica, "terreno");
                // Level 1 shows its portal and has a clear sky.
                Assert.Equal(1, terreno.PortalPersonaje.Fading);
                Assert.Equal(0, Nubes(j));

                // W walks up, out of the portal.
                Vector2 inicio = p.Position2D;
                Juego.Teclas(Keys.W);
                j.Segundos(1.5f);
                Juego.Teclas();
                j.Frames(2);
                Assert.True(p.Position2D.Y > inicio.Y + 150, "walked " + (p.Position2D - inicio));
                Assert.Equal(new Vector2(0, 1), p.UltimaDireccionPersonaje);

                // Level 1 has green ghosts; the ray starts red and does not take them.
                object verde = j.Fantasma("verde");
                Assert.True(aspirador.RayoRojo);
                p.Position2D = Juego.Prop<Vector2>(verde, "Position2D") - new Vector2(0, 300);
                Juego.Raton(3, true);
                j.Frames(20);
                Juego.Raton(3, false);
                Assert.Equal(180, Juego.Prop<Vector2>(verde, "Scale2D").X, 1);

                // One notch of the wheel back turns it green: now it holds a green ghost in front,
                // which shrinks, and the charge goes down.
                Juego.Rueda(-120);
                j.Frames(2);
                Assert.True(aspirador.RayoVerde);
                p.Position2D = Juego.Prop<Vector2>(verde, "Position2D") - new Vector2(0, 300);
                Juego.Raton(3, true);
                j.Frames(150);
                verde = Juego.Campo<object>(j.Logica, "movableTargetActual");
                Juego.Raton(3, false);
                Assert.NotNull(verde);
                Assert.True(Juego.EsTipo(verde, "verde"));
                Assert.True(Juego.Prop<Vector2>(verde, "Scale2D").X <= 90, "scale " + Juego.Prop<Vector2>(verde, "Scale2D").X);
                Assert.InRange(aspirador.CargaRayos, 40, 60);

                // The shrunk ghost is stomped and scores.
                int puntos = p.PuntosObtenidosEnJuego;
                p.Position2D = Juego.Prop<Vector2>(verde, "Position2D");
                j.Frames(3);
                Assert.Equal(puntos + 5, p.PuntosObtenidosEnJuego);

                // With no charge the suck ray does not fire; the ray machine still recharges it.
                aspirador.CargaRayos = 0;
                object otro = j.Fantasma("verde");
                p.Position2D = Juego.Prop<Vector2>(otro, "Position2D") - new Vector2(0, 300);
                Juego.Raton(3, true);
                j.Frames(30);
                Juego.Raton(3, false);
                Assert.Equal(180, Juego.Prop<Vector2>(otro, "Scale2D").X, 1);
                Assert.Equal(0, aspirador.CargaRayos);

                p.Position2D = terreno.RayMachine.Position2D - new Vector2(0, 300);
                Juego.Raton(1, true);
                j.Frames(40);
                Juego.Raton(1, false);
                Assert.Equal(20, aspirador.CargaRayos, 1);

                // On the red of the collision mask he bounces towards the middle of the terrain,
                // which is at Y -384: from Y 0 he goes down. (Meanwhile no ghost can knock him.)
                p.TemporizadorEntreCambios.ActualTime = 100;
                Color[,] mascara = terreno.MascaraColisionArray;
                Color[,] copia = (Color[,])mascara.Clone();
                for (int x = 0; x < mascara.GetLength(0); x++)
                    for (int y = 0; y < mascara.GetLength(1); y++)
                        mascara[x, y] = new Color(255, 0, 0);
                p.Position2D = new Vector2(1512, 0);
                j.Frames(20);
                Array.Copy(copia, mascara, copia.Length);
                Assert.True(p.Position2D.Y < 0, "bounced to " + p.Position2D);

                // Standing still in the ray machine's base, he is pushed back against the way he
                // last walked (up).
                p.Position2D = terreno.RayMachine.Position2D;
                j.Frames(20);
                Assert.True(p.Position2D.Y < terreno.RayMachine.Position2D.Y, "pushed to " + p.Position2D);
                p.TemporizadorEntreCambios.ActualTime = 0;

                // Level 3 has blue ghosts. One held for a while by the blue ray (one notch of the
                // wheel on from red, the player away from the portal, where he cannot shoot) grows
                // by half; let go, it shrinks back to its own size, and then hurts the player who
                // walks into it.
                PasarConK(j, 2);
                SalirDelPortal(j);
                Juego.Rueda(0);
                j.Frames(2);
                Assert.True(aspirador.RayoAzul);
                object azul = j.Fantasmas().Find(f => Juego.EsTipo(f, "azul") &&
                    Vector2.Distance(Juego.Prop<Vector2>(f, "Position2D") - new Vector2(0, 300), terreno.PortalPersonaje.Position2D) > 600);
                p.Position2D = Juego.Prop<Vector2>(azul, "Position2D") - new Vector2(0, 300);
                Juego.Raton(3, true);
                j.Frames(130);
                azul = Juego.Campo<object>(j.Logica, "movableTargetActual");
                Juego.Raton(3, false);
                Assert.True(Juego.Prop<Vector2>(azul, "Scale2D").X > 270, "scale " + Juego.Prop<Vector2>(azul, "Scale2D").X);
                j.Frames(160);
                Assert.Equal(180f, Juego.Prop<Vector2>(azul, "Scale2D").X);
                // It may have just hit him where he stood: a second hit waits a second after that.
                p.TemporizadorEntreCambios.ActualTime = 0;
                float vida = p.PorcentajeVida;
                p.Position2D = Juego.Prop<Vector2>(azul, "Position2D") + new Vector2(0, 40);
                j.Hasta(() => p.PorcentajeVida < vida, 1, "hurt by the blue ghost");
            }
        });
    }

    // Skips the explanation of the next level once it shows, and waits for the play.
    static void SiguienteNivel(Juego j, int nivel)
    {
        j.Hasta(() => j.Estado == "levelTransition", 8, "transition to level " + (nivel + 1));
        j.Hasta(() => Juego.Campo<cBasic2DObject>(j.Logica, "fondoExplicacionNivel").Fading >= 1, 5, "explanation");
        Assert.Equal(nivel, j.Nivel);
        j.Pulsar(Keys.Back);
        j.Hasta(() => j.Estado == "updating" && j.Menu == "jugar", 5, "playing level " + (nivel + 1));
    }

    // In the portal the player cannot be hurt: W walks him out (a blow can hold him back).
    static void SalirDelPortal(Juego j)
    {
        cTerrain2D terreno = Juego.Campo<cTerrain2D>(j.Logica, "terreno");
        Juego.Teclas(Keys.W);
        j.Segundos(1.5f);
        j.Hasta(() => !j.Player.InPortal(terreno), 5, "out of the portal");
        Juego.Teclas();
    }

    static void PasarConK(Juego j, int hastaNivel)
    {
        while (j.Nivel < hastaNivel)
        {
            int siguiente = j.Nivel + 1;
            j.Pulsar(Keys.K);
            SiguienteNivel(j, siguiente);
        }
    }

    [Fact]
    public void FinDeNivelPasaSinFantasmasOConKYReintentaAlPerderConVidasDesdeElNivel7()
    {
        Juego.EnHilo(() =>
        {
            using (Juego j = new Juego())
            {
                j.HastaMenu();
                j.HastaJugar();

                // No ghosts left passes the level.
                foreach (object f in j.Fantasmas())
                    if (!Juego.EsTipo(f, "inhabilitado"))
                        Juego.Llamar(f, "Matar");
                SiguienteNivel(j, 1);

                // K passes it too.
                PasarConK(j, 2);

                // Time out retries the same level, with no life lost before level 7.
                Juego.Campo<cTimer>(j.Logica, "temporizadorPartidaRestante").ActualTime = 0.1f;
                SiguienteNivel(j, 2);
                Assert.Equal(3, j.Player.NumeroVidasPlayers);

                // So does death (9 kills the player).
                SalirDelPortal(j);
                j.Pulsar(Keys.D9);
                SiguienteNivel(j, 2);
                Assert.Equal(3, j.Player.NumeroVidasPlayers);

                // From level 7 on, dying costs a life (on level 8: the boss of level 7 can fall to
                // a kamikaze's blast and end that level).
                PasarConK(j, 7);
                SalirDelPortal(j);
                j.Pulsar(Keys.D9);
                SiguienteNivel(j, 7);
                Assert.Equal(2, j.Player.NumeroVidasPlayers);

                // With no lives left it is game over, and Backspace goes back to the menu.
                j.Player.NumeroVidasPlayers = 1;
                SalirDelPortal(j);
                j.Pulsar(Keys.D9);
                j.Hasta(() => j.Menu == "gameOver", 8, "game over");
                j.Hasta(() => Juego.Campo<cBasic2DObject>(j.Logica, "fondoGameOver").Fading >= 1, 3, "game over screen");
                j.Pulsar(Keys.Back);
                j.Hasta(() => j.Estado == "mainMenu" && j.Menu == "iniciar", 5, "main menu");
                Assert.Equal(0, j.Nivel);
            }
        });
    }

    [Fact]
    public void PausaConBackspaceSeReanudaYEnterVuelveAlMenu()
    {
        Juego.EnHilo(() =>
        {
            using (Juego j = new Juego())
            {
                j.HastaMenu();
                j.HastaJugar();
                j.Pulsar(Keys.Back);
                Assert.Equal("pausado", j.Menu);
                Vector2 quieto = j.Player.Position2D;
                Juego.Teclas(Keys.W);
                j.Hasta(() => Juego.Campo<cBasic2DObject>(j.Logica, "fondoPause").Fading >= 1, 3, "pause screen");
                Juego.Teclas();
                Assert.Equal(quieto, j.Player.Position2D);
                j.Pulsar(Keys.Back);
                j.Hasta(() => j.Menu == "jugar", 2, "resumed");

                j.Frames(30);
                j.Pulsar(Keys.Back);
                j.Hasta(() => Juego.Campo<cBasic2DObject>(j.Logica, "fondoPause").Fading >= 1, 3, "pause screen");
                j.Pulsar(Keys.Enter);
                j.Hasta(() => j.Estado == "mainMenu" && j.Menu == "iniciar", 5, "main menu");
            }
        });
    }

    static int Nubes(Juego j)
    {
        int n = 0;
        foreach (cNube nube in Juego.Campo<List<cNube>>(Juego.Campo<cTerrain2D>(j.Logica, "terreno"), "listaNubes"))
            if (nube.Fading > 0)
                n++;
        return n;
    }

    static int Vivos(Juego j)
    {
        int n = 0;
        foreach (object f in j.Fantasmas())
            if (!Juego.EsTipo(f, "muerto") && !Juego.EsTipo(f, "inhabilitado"))
                n++;
        return n;
    }

    [Fact]
    public void TiposDeNivelSupervivenciaJefeFinalYMeteoritos()
    {
        Juego.EnHilo(() =>
        {
            using (Juego j = new Juego())
            {
                j.HastaMenu();
                j.HastaJugar();
                PasarConK(j, 5);
                cJefeFinal jefe = Juego.Campo<cJefeFinal>(j.Logica, "JefeFinal");
                cAnimation2D platillo = Juego.Campo<cAnimation2D>(jefe, "platillo");

                // Survival: the boss is nowhere; five ghosts of a kind killed at once make a combo,
                // they come back within 15 s, and when the time runs out the level is won.
                Assert.Equal(0, platillo.Fading);
                Assert.False(jefe.QuedanFantasmasInterioresVivos);
                // Survival is the one kind whose portal is hidden.
                Assert.Equal(0, Juego.Campo<cTerrain2D>(j.Logica, "terreno").PortalPersonaje.Fading);
                // The player holds a force field (an item's effect) so that he outlives the level.
                Juego.Campo<cTimer>(j.Player, "temporizadorPlayersConCampoDeFuerza").ActualTime = 60;
                // The count of live ghosts is read every half second; the first reading of the level.
                j.Hasta(() => Juego.Campo<int>(j.Logica, "numeroFantasmasVivosAntesDeUltimaLectura") > 0, 1, "first count");
                int vivos = Vivos(j);
                int muertos = 0;
                foreach (object f in j.Fantasmas())
                    if (muertos < 5 && Juego.EsTipo(f, "kamikaze"))
                    {
                        Juego.Llamar(f, "Matar");
                        muertos++;
                    }
                int puntos = j.Player.PuntosObtenidosEnJuego;
                j.Hasta(() => Vivos(j) <= vivos - 5, 3, "five ghosts dead");
                j.Frames(40);
                Assert.True(j.Player.PuntosObtenidosEnJuego >= puntos + 100, "points " + puntos + " -> " + j.Player.PuntosObtenidosEnJuego);
                cManejadorOnomatopeyas onomatopeyas = Juego.Campo<cManejadorOnomatopeyas>(j.Logica, "manejadorOnomatopeyas");
                Assert.Contains(Juego.Campo<List<cOnomatopeya>>(onomatopeyas, "OnomatopeyaList"), o => o.TextureName.EndsWith("ombo"));
                j.Hasta(() => Vivos(j) == 10, 15, "ghosts back");
                Assert.Equal(5, j.Nivel);
                j.Hasta(() => j.Estado == "levelTransition", 30, "time out of the survival level");
                SiguienteNivel(j, 6);

                // Boss: the saucer shows with its inner ghost; a wave near it takes it and ends the
                // level.
                Assert.Equal(1, platillo.Fading);
                Assert.True(jefe.QuedanFantasmasInterioresVivos);
                SalirDelPortal(j);
                j.Player.Position2D = platillo.Position2D + new Vector2(450, 0);
                j.Player.PorcentajePoder = 100;
                j.Pulsar(Keys.Space);
                Assert.False(jefe.QuedanFantasmasInterioresVivos);
                SiguienteNivel(j, 7);
                Assert.Equal(0, platillo.Fading);

                // Meteors, under some clouds: one that falls by the player hurts him and kills the
                // ghosts by it.
                PasarConK(j, 8);
                Assert.InRange(Nubes(j), 5, 10);
                // The ghost is brought by the player, who stays where he walked: put elsewhere, he
                // could stand in a wall or be knocked back to where he was.
                SalirDelPortal(j);
                object verde = j.Fantasma("verde");
                Juego.Campo<cTimer>(verde, "temporizadorActualizacion").ActualTime = 1000;
                Vector2 donde = j.Player.Position2D + new Vector2(250, 0);
                Fijar(Juego.Campo<cSpline>(verde, "splineMovimiento"), donde);
                cAnimation2D meteorito = Juego.Campo<List<cAnimation2D>>(j.Logica, "meteoritoList")[0];
                cSpline caida = Juego.Campo<List<cSpline>>(j.Logica, "meteoritoSplineList")[0];
                Juego.Campo<List<float>>(j.Logica, "meteoritoVelocidadList")[0] = 1;
                Vector2 punto = donde - new Vector2(0, 100 - meteorito.Scale2D.Y / 2);
                Fijar(caida, punto);
                float vida = j.Player.PorcentajeVida;
                j.Hasta(() => j.Player.PorcentajeVida <= vida - 10, 2, "player hurt by the meteor");
                j.Hasta(() => Juego.Campo<bool>(verde, "muriendo"), 6, "ghost killed by the meteor");
            }
        });
    }

    // A path that starts and ends at one point keeps what follows it there.
    static void Fijar(cSpline s, Vector2 punto)
    {
        s.Clear();
        s.Restart();
        s.AddPoint2D(punto, false);
        s.AddPoint2D(punto, true);
    }

    static int Niveles(Juego j) { return Juego.Campo<List<cDefinicionNivel>>(j.Logica, "listaDefinicionesNivel").Count; }

    [Fact]
    public void DemoSinPagarTieneNueveNivelesYBannerYTrasElUltimoLaHistoriaFinalYElMenu()
    {
        Juego.EnHilo(() =>
        {
            using (Juego j = new Juego())
            {
                j.HastaMenu();
                Assert.Equal(9, Niveles(j));
                Assert.Equal(1, Juego.Campo<cBasic2DObject>(j.Logica, "fondoDemo").Fading);

                j.HastaJugar();
                PasarConK(j, 8);
                j.Pulsar(Keys.K);
                j.Hasta(() => j.Menu == "finalHistoria", 8, "final story");
                j.Hasta(() => Juego.Campo<cBasic2DObject>(j.Logica, "fondoFinalHistoria").Fading >= 1, 3, "final story screen");
                j.Pulsar(Keys.Back);
                j.Hasta(() => j.Estado == "mainMenu" && j.Menu == "iniciar", 5, "main menu");
            }
        });
    }

    [Fact]
    public void PagadoTieneLos49NivelesSinBanner()
    {
        Juego.EnHilo(() =>
        {
            // Only the tests can tell the store stand-in that the game was bought.
            FieldInfo prueba = typeof(Guide).GetField("isTrialMode", BindingFlags.Static | BindingFlags.NonPublic);
            prueba.SetValue(null, false);
            try
            {
                using (Juego j = new Juego())
                {
                    j.HastaMenu();
                    Assert.Equal(49, Niveles(j));
                    Assert.Equal(0, Juego.Campo<cBasic2DObject>(j.Logica, "fondoDemo").Fading);

                    // No level asks for more ghosts than there are, and every boss has inner ghosts.
                    foreach (cDefinicionNivel d in Juego.Campo<List<cDefinicionNivel>>(j.Logica, "listaDefinicionesNivel"))
                    {
                        cDefFantasmas f = d.defFantasmas;
                        Assert.True(f.numFantasmasRojos + f.numFantasmasAzules + f.numFantasmasVerdes + f.numFantasmasToxicos + f.numFantasmasGordos + f.numFantasmaskamikazes <= 45);
                        if (d.defNivel.tipoNivel == cDefNivel.NIVEL_ELIMINAR_BOSS)
                            Assert.InRange(d.defNivel.numFantasmasInterioresEnJefeFinal, 1, 9);
                    }
                }
            }
            finally
            {
                prueba.SetValue(null, true);
            }
        });
    }
}
