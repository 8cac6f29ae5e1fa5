/*
 * Shows a non-negative integer as a centred row of digit sprites, each using a texture named from
 * the digit, font and style joined by underscores. A fixed pool of maxDigits sprites is built
 * once. SetValue swaps their textures and hides the unused ones. Repositionate lays the shown
 * digits out around position whenever the value, position or scale changes.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

public class cCypher2D
{
    private List<cBasic2DObject> digitList = new List<cBasic2DObject>();
    private int numMaxDigits;
    private int actualLength;

    private float bDistance;

    private string fontName;
    private string fontStyle;
    private string stringValue;

    private Vector2 position;
    private Vector2 scale;

    private float fading;
    private string sufix;
    private string caracterActual;

    public cCypher2D(cBase baseVariable, Vector2 pos, Vector2 sca, int maxDigits, int RQG2D)
    {
        this.position = pos;
        this.scale = sca;
        this.bDistance = 0.65f;
        this.fading = 1;
        numMaxDigits = maxDigits;
        actualLength = 0;

        this.fontName = "matura";
        this.fontStyle = "60_blanco";

        for (int i = 0; i < numMaxDigits; i++)
        {
            // Each digit gets its own render group, RQG2D plus its index.
            digitList.Add(new cBasic2DObject(baseVariable, "invisible" + "_" + "matura" + "_" + "60_blanco", position, scale, RQG2D + i, true));
        }
    }

    public void SetFontName(string f) { fontName = f; }
    public void SetFontStyle(string f) { fontStyle = f; }

    public float Fading
    {
        get
        {
            return fading;
        }
        set
        {
            this.fading = value;
            if (fading <= 0) fading = 0;
            if (fading >= 1) fading = 1;

            // Clamped to 0..1 and copied only to the digits in use, so hidden ones stay at 0.
            for (int i = 0; i < actualLength; i++)
                digitList[i].Fading = this.Fading;
        }
    }

    public void IncrementarFading(float f)
    {
        // Steps are in thousandths: IncrementarFading(1) adds 0.001.
        this.Fading += f / 1000;
    }

    public void DecrementarFading(float f)
    {
        this.Fading -= f / 1000;
    }

    public void SetValue(int v)
    {        
        // Negative values are ignored, and the previous digits stay shown.
        if (v >= 0)
        {
            stringValue = "" + v;

            // The suffix is built here, so a font or style set later shows only at the next
            // SetValue.
            sufix = "_" + fontName + "_" + fontStyle;

            actualLength = stringValue.Length;
            
            //  Evitamos desbordamientos
            if (actualLength > numMaxDigits)
            {
                // Leading digits are kept: 123456 with four slots shows 1234.
                actualLength = numMaxDigits;
            }
                      

            //  Tantos digitos a 1 como la longitud
            for (int i = 0; i < actualLength; i++)
            {
                caracterActual = "";
                caracterActual += stringValue[i];
                digitList[i].TextureName = "" + caracterActual + sufix;
            }

            //  Tantos digitos a cero como la diferencia entre el max y la longitud
            for (int i = actualLength; i < numMaxDigits; i++)
            {                
                digitList[i].TextureName = "invisible" + sufix;
                digitList[i].Fading = 0;
            }

            Repositionate();
        }
    }

    public int ViewIndex
    {
        get
        {
            // Reads the first digit, so this needs at least one slot.
            return digitList[0].ViewIndex;
        }
        set
        { 
            for(int i = 0; i < digitList.Count; i++)
            {
                digitList[i].ViewIndex = value;
            }
        }
    }

    private void Repositionate()
    {
        for (int i = 0; i < actualLength; i++)
        {
            this.digitList[i].Scale2D = this.scale;
            // The row starts half the full width left of position, and digits sit 0.65 scale
            // widths apart; for 123 at scale X 40, digits land at -60, -34 and -8.
            this.digitList[i].Position2D = this.position + new Vector2(-0.5f * this.actualLength * this.scale.X +
                                                                        this.bDistance * i * this.scale.X,
                                                                        0);
            this.digitList[i].Fading = this.Fading;
        }
    }

    public Vector2 Position2D
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
            this.Repositionate();
        }
    }

    public Vector2 Scale2D
    {
        get
        {
            return this.scale;
        }
        set
        {
            this.scale = value;
            this.Repositionate();
        }
    }
}
