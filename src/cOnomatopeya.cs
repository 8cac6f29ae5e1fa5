/*
 * Shows a comic sound-word sprite only when a random roll succeeds, then drives its scale from a
 * spline and its fading from a hold timer. Activar restarts the spline and arms the timer.
 * UpdateIA runs each frame: it steps the spline, sets the scale from it, and adjusts Fading
 * depending on whether the spline has ended.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cOnomatopeya : cFondo2D {
    cSpline splineRebote;
    Vector2 originalScale2D;
    cTimer temporizadorMantenimiento;

    public cOnomatopeya(cBase baseVariable, SceneNode mainNode) :
        base(baseVariable, mainNode, "Otras/planoNormal", "invisible", POSICIONATOMARPORCULO2D, new Vector2(150.0f, 150.0f), MAX_RQG, true) {
            // The spline's X values run 0.001, then five points at 2, then 0.001. X multiplies
            // originalScale2D, so the sprite swells to 2 × 350 = 700 and shrinks back to 0.35.
            splineRebote = new cSpline(dBase);
            splineRebote.AddPoint2D(new Vector2(0.001f, 0),false);
            splineRebote.AddPoint2D(new Vector2(2, 0), false);
            splineRebote.AddPoint2D(new Vector2(2,0), false);
            splineRebote.AddPoint2D(new Vector2(2,0), false);
            splineRebote.AddPoint2D(new Vector2(2, 0), false);
            splineRebote.AddPoint2D(new Vector2(2,0), false);
            splineRebote.AddPoint2D(new Vector2(0.001f,0), true);
            splineRebote.UpdateUntilEnd(999999.0f);

            originalScale2D = new Vector2(350, 350);
            temporizadorMantenimiento = new cTimer(dBase);
        }

    public void Reset() {
        Position2D = POSICIONATOMARPORCULO2D;
        Fading = 0;
        splineRebote.UpdateUntilEnd(999999.0f);
    }
    public void Activar(Vector2 pos,string sufix,int probabilidad,float tiempoMantenimiento) {
        // The sprite is shown only when the roll falls below probabilidad, so with 30 roughly
        // three calls in ten take effect; otherwise nothing changes.
        if (dBase.Randomizer.GetRandomFloat(0, 100) < probabilidad) {
            TextureName = "onomatopeya_"+sufix;
            Position2D = pos;
            splineRebote.Restart();
            temporizadorMantenimiento.ActualTime = tiempoMantenimiento;
        }
    }

    public void UpdateIA() {
        splineRebote.UpdateUntilEnd(6);

        Scale2D = splineRebote.GetActualPoint2D().X * originalScale2D;
        // While the spline runs, IncrementarFading runs every frame. Once it has ended,
        // DecrementarFading starts only after the timer reports zero, and the timer is updated
        // after that check.
        if (!splineRebote.EndState) {
            IncrementarFading(2.0f);        
        }else{
            if (temporizadorMantenimiento.GetZero()) {
                DecrementarFading(2.0f);        
            }
            temporizadorMantenimiento.Update();
        }
    }

}
