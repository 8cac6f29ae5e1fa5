/*
 * Opens the Win\Audio.xgs file for reading and closes it at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System.IO;

public class cFileReader
{	
	FileStream audioParameters ;

	public cFileReader() 
	{
		// FileStream throws here if the file or its folder is missing, so that failure comes out
		// of the constructor.
		audioParameters = new FileStream("Win\\Audio.xgs", FileMode.Open, FileAccess.Read);
		audioParameters.Close();
	}
}
