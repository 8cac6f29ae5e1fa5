/*
 * Stand-in for the sprite sheet library (SpriteSheetRuntime): a texture that holds many sprites,
 * and the name of the rectangle each sprite takes in it. ContentManager.Load<SpriteSheet> reads a
 * sheet's .xnb with SpriteSheetReader, whose name the file's reader list gives as
 * "SpriteSheetRuntime.SpriteSheetReader, Garvovik". Its layout after the XNB header:
 *   the sheet's texture, as an object read by Texture2DReader (second reader in the list);
 *   int32 count, then count times: string name, int32 x, y, width, height.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    public class SpriteSheet
    {
        private Texture2D texture;
        private Dictionary<string, Rectangle> rectangles;

        public SpriteSheet(Texture2D texture, Dictionary<string, Rectangle> rectangles)
        {
            this.texture = texture;
            this.rectangles = rectangles;
        }

        public Texture2D Texture
        {
            get { return texture; }
        }

        public Rectangle SourceRectangle(string name)
        {
            Rectangle rect;
            if (!rectangles.TryGetValue(name, out rect))
                throw new KeyNotFoundException("The sprite sheet has no sprite named \"" + name + "\".");
            return rect;
        }
    }

    public class SpriteSheetReader : ContentTypeReader<SpriteSheet>
    {
        protected override SpriteSheet Read(ContentReader input, SpriteSheet existingInstance)
        {
            Texture2D texture = input.ReadObject<Texture2D>();
            int count = input.ReadInt32();
            Dictionary<string, Rectangle> rectangles = new Dictionary<string, Rectangle>(count);
            for (int i = 0; i < count; i++)
            {
                string name = input.ReadString();
                rectangles.Add(name, new Rectangle(input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32()));
            }
            return new SpriteSheet(texture, rectangles);
        }
    }
}
