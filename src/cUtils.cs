/*
 * Shared helper methods that other game classes reach through cBase. They zero-pad frame numbers,
 * cut single frames out of a sprite sheet into their own textures, and load textures through the
 * shared content manager while recording the name being loaded. They also turn textures into [x,
 * y] colour grids so a mask colour can be checked under a screen position. Every texture and
 * device call goes through dBase, so cBase must already have a graphics device and content
 * manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using SpriteSheetRuntime;

/*
 * Chungo, este es el manejador de utilidades, el tipico cts que no te sabes donde meterlo, envia todo aqui
 */
public class cUtils
{
	cBase dBase;

	float distancia, alphaActual;

    public cUtils(cBase baseVariable)
    {
        dBase = baseVariable;
    }

    /// <summary>
    /// Pads to four digits by prepending zeros: 7 gives "0007", 42 gives "0042" and 9999 stays
    /// "9999", while anything from 10000 up returns the fixed text instead of a number.
    /// </summary>
    public string GetAnimationSufix(int i)
    {
        if (i < 10)
        {
            return "000" + i.ToString();
        }
        else if (i < 100)
        {
            return "00" + i.ToString();
        }
        else if (i < 1000)
        {
            return "0" + i.ToString();
        }
        else if (i < 10000)
        {
            return "" + i.ToString();
        }
        else
        {
            return "TOO LONG CYPHER";
        }
    }

    public Texture2D GetTextureFromSpriteSheet(SpriteSheet spriteSheet, string textureName)
    {        
        int width = spriteSheet.SourceRectangle(textureName).Width;
        int height = spriteSheet.SourceRectangle(textureName).Height; 

        // The new texture takes the sheet's format, with one level, copied from the frame's
        // rectangle in level 0 of the sheet.
        Texture2D subTexture = new Texture2D(this.dBase.GraphicsDevice, width, height, false, spriteSheet.Texture.Format);
        Color[] data = new Color[width * height];

        spriteSheet.Texture.GetData<Color>(0, spriteSheet.SourceRectangle(textureName), data, 0, data.Length);
        subTexture.SetData<Color>(0, new Rectangle(0,0,width,height), data, 0, data.Length);

        return subTexture;
    }

    public Texture2D LoadTextureByNameAndSpriteSheetInDictionary(string textureName, SpriteSheet spriteSheet)
    {        
        // The fss:: prefix marks in LoadingTextureName that this texture was cut from a sheet
        // rather than loaded by the content manager.
        this.dBase.LoadingTextureName = "fss::" + textureName;
        return GetTextureFromSpriteSheet(spriteSheet, textureName);
    }

    public Texture2D LoadTextureByNameInDictionary(string dirName, string textureName)
    {        
        this.dBase.LoadingTextureName = textureName;
        return this.dBase.ContentManager.Load<Texture2D>(textureName); 
    }

	public bool IsColorInCoordsInArrayOfTexture(Color[,] array, Vector4 color, Vector2 position, Vector2 sceneMaskScale)
	{
		// Maps a screen position onto a 128x128 mask stretched over the scene. With sceneMaskScale
		// (1024, 768) the offset is zero, X is scaled by 0.125 and Y by -1/6, so position (512,
		// -384) lands on cell (64, 64), and only a Y of zero or below can fall inside.
		Vector2 extraScaleMask = sceneMaskScale - new Vector2(1024, 768);
		Vector2 realPos = position - new Vector2(-extraScaleMask.X / 2, extraScaleMask.Y / 2);

		realPos.X *= 128 / (1024 + extraScaleMask.X);
		realPos.Y *= -(128 / (768 + extraScaleMask.Y));

		if(realPos.X < 0) return false;
		if(realPos.Y < 0) return false;
		if(realPos.X > 127) return false;
		if(realPos.Y > 127) return false;
		// NaN gets past the range checks above because every comparison with NaN is false, so it
		// has to be rejected here before the cast to int.
		if(float.IsNaN(realPos.X)) return false;
		if(float.IsNaN(realPos.Y)) return false;

		Color temp = array[(int)(realPos.X), (int)(realPos.Y)];
		bool correct = true;

		// A negative channel in color acts as a wildcard, and every other channel must equal the
		// pixel's 0-255 byte value, so (255, -1, -1, -1) matches any pixel whose red is 255.
		if(color.X >= 0 && color.X != temp.R) correct = false;
		if(color.Y >= 0 && color.Y != temp.G) correct = false;
		if(color.Z >= 0 && color.Z != temp.B) correct = false;
		if(color.W >= 0 && color.W != temp.A) correct = false;
		
		return correct;
	}

	public bool IsColorInCoordsInTextureBySceneMask(Vector4 color, Vector2 position, string textureName, Vector2 sceneMaskScale)
	{
		return false;
	}

	public bool IsColorInCoordsInTexture(Vector4 color, Vector2 position, string textureName, Vector2 esceneExtraSize)
	{
		return false;
	}

    public Color[,] TextureTo2DArrayByName(string textureName)
    {
		Texture2D texture =  this.dBase.ContentManager.Load<Texture2D>(this.dBase.TexturePrefix + textureName);

		return TextureTo2DArrayByTexture(texture);
    }

	public Color[,] TextureTo2DArrayByTexture(Texture2D texture)
    {
        Color[] colorsTMP = new Color[texture.Width * texture.Height];
        texture.GetData(colorsTMP);

        // Rearranges the row-major pixel data into [x, y] order; in a 128-wide texture, cell [3,
        // 2] comes from flat index 3 + 2 * 128 = 259.
        Color[,] colors2D = new Color[texture.Width, texture.Height];

        for (int x = 0; x < texture.Width; x++)
            for (int y = 0; y < texture.Height; y++)
				colors2D[x, y] = colorsTMP[x + y * texture.Width];

		return colors2D;
    }

	public Texture2D ArrayToTextureByTexture(Color[,] array, Texture2D baseTexture)
	{
		return baseTexture;
	}
	
	public Texture2D NewLightPointByTexture(Vector2 pos, float radius, float attenuation, Color baseColor, Color pointColor, bool resetArray, bool getTextureData, Texture2D texture, bool inverse)
	{
		Color[,] vector = new Color[texture.Width, texture.Height];
		vector = NewLightPointedArrayByTexture(pos, radius, attenuation, baseColor, pointColor, resetArray, vector, getTextureData, texture, inverse);

		return this.dBase.Utils.ArrayToTextureByTexture(vector, texture);
	}

	public Color[,] NewLightPointedArrayByTexture(Vector2 pos, float radius, float attenuation, Color baseColor, Color pointColor, bool resetArray, Color[,] vector, bool getTextureData, Texture2D texture, bool inverse)
	{
		return vector;
	}
}
