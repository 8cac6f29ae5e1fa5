/*
 * Draws a large sky sphere centered on the active camera, using a shader that receives the time of
 * day and a looping cloud timer. The time of day comes from the system clock, or advances with
 * game time when ReaTime is false. Active starts false, so Update and Draw do nothing until it is
 * set. All content is loaded in the constructor, so the content manager must be ready when the
 * object is built.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Manages the clouds and sun movement. (Sol y nubes)
/// </summary>
public class cSkySphereManager
{
    //Graphics Variables
    private Model skyboxMesh;
    private Vector3 myPosition;
    private Quaternion myRotation;
    private Vector3 myScale;
    private Effect shader;

    private string modelAsset;
    private string shaderAsset;
    private string textureAsset;

    TextureCube environ;

    Texture2D[] cloudSystem;
    private string[] cloudSystemAsset;

    private cBase dBase;
    bool active;

    /// <summary>
    /// Time of day in hours. Update keeps it in the range 0 to 24, and Draw passes it to the shader
    /// as timeOfDay.
    /// </summary>
    float tod = 12.0f;

    Vector3 SunPos = new Vector3(0, 1, 0);
    Color MorningTint = Color.Gold;
    Color EveningTint = Color.Red;

    float cloudAnim = 0.5f;
    /// <summary>
    /// This amount is added once per Update, so the cloud timer loops from 0 to 1 about every
    /// 10,000 updates.
    /// </summary>
    float cloudAnimSpeed = 0.0001f;

    bool ReaTime = true;

    public cSkySphereManager(cBase baseVariable)
    {
        dBase = baseVariable;

        modelAsset = "Content/recursos/mallas/SkySphere/InvSphere";
        shaderAsset = "Content/recursos/efectos/SkySphere/dynamicSkybox";
        textureAsset = "Content/recursos/texturas/SkySphere/cubeMap";

        myPosition = new Vector3(0, 0, 0);
        myRotation = new Quaternion(0, 0, 0, 1);
        myScale = new Vector3(900, 900, 900);

        cloudSystemAsset = new string[] { "Content/recursos/texturas/SkySphere/clouds00",
                                "Content/recursos/texturas/SkySphere/clouds0",
                                "Content/recursos/texturas/SkySphere/clouds1",
                                "Content/recursos/texturas/SkySphere/clouds2"
                                    };

        LoadGraphicsContent(true);
    }

    public bool Active
    {
        get { return active; }
        set { active = value; }
    }
    public TextureCube SkyTexture
    {
        get { return environ; }
    }

    private void LoadGraphicsContent(bool loadAllContent)
    {
        if (loadAllContent)
        {
            skyboxMesh = dBase.ContentManager.Load<Model>(modelAsset);
            shader = dBase.ContentManager.Load<Effect>(shaderAsset);
            environ = dBase.ContentManager.Load<TextureCube>(textureAsset);
            cloudSystem = new Texture2D[cloudSystemAsset.Length];

            for (int i = 0; i < cloudSystem.Length; i++)
            {
                cloudSystem[i] = dBase.ContentManager.Load<Texture2D>(cloudSystemAsset[i]);
            }
        }
    }

    public void Update(GameTime gameTime)
    {
        if (active)
        {
            long zSpeedControl = 10000;

            // In game-time mode each millisecond adds 1/10000 of an hour, so a 16 ms frame adds
            // 0.0016. In real-time mode the clock is converted to fractional hours, so 18:30:00
            // gives 18.5.
            if (!ReaTime)
                tod += gameTime.ElapsedGameTime.Milliseconds / (float)zSpeedControl;
            else
                tod = DateTime.Now.Hour + (DateTime.Now.Minute / 60F) + (DateTime.Now.Second / 60F / 60F);

            if (tod >= 24.0f) tod = 0.0f;

            float x = 0;
            float y = 0;
            float z = 0;


            // The sun height y rises linearly from 0 at midnight to 1 at noon and falls back to 0.
            // Meanwhile x runs from 1.2 at midnight through 0 at noon to -1.2. For tod 18.5 this
            // gives y ≈ 0.458 and x = -0.65, so SunPos is (0.65, 0.458, 0).
            if (tod <= 12.0f)
            {
                y = tod / 12.0f;
                x = 12.0f - tod;
            }
            else
            {
                y = (24 - tod) / 12.0f;
                x = 12.0f - tod;
            }

            x = x / 10;

            SunPos = new Vector3(-x, y, z);

            cloudAnim += cloudAnimSpeed;
            if (cloudAnim > 1) cloudAnim = 0;

        }
    }
    public void Draw()
    {
        if (active)
        {
            // Scaling by 900, rotating, then translating to the camera position keeps the sphere
            // centered on the viewer, so it never gets closer as the camera moves.
            Matrix world = Matrix.CreateScale(myScale) *
                            Matrix.CreateFromQuaternion(myRotation) *
                                Matrix.CreateTranslation(dBase.SceneManager3D.ActualCamera.Position);

            shader.Parameters["World"].SetValue(world);
            shader.Parameters["View"].SetValue(dBase.SceneManager3D.ActualCamera.View);
            shader.Parameters["Projection"].SetValue(dBase.SceneManager3D.ActualCamera.Projection);

            shader.Parameters["surfaceTexture"].SetValue(environ);
            shader.Parameters["EyePosition"].SetValue(dBase.SceneManager3D.ActualCamera.Position);
            shader.Parameters["NightColor"].SetValue(Color.Navy.ToVector4());
            shader.Parameters["SkyColor"].SetValue(Color.LightSkyBlue.ToVector4());

            shader.Parameters["MorningTint"].SetValue(MorningTint.ToVector4());
            shader.Parameters["EveningTint"].SetValue(EveningTint.ToVector4());
            shader.Parameters["timeOfDay"].SetValue(tod);
            shader.Parameters["cloudTimer"].SetValue(cloudAnim);
            shader.Parameters["cloudIntensity"].SetValue(1f);

            // Only the fourth cloud texture is bound here.
            shader.Parameters["cloud"].SetValue(cloudSystem[3]);

            // The whole model is drawn once per pass of the current technique. The shader is
            // assigned to every mesh part before each mesh draw.
            for (int pass = 0; pass < shader.CurrentTechnique.Passes.Count; pass++)
            {
                for (int i = 0; i < skyboxMesh.Meshes.Count; i++)
                {
                    ModelMesh mesh = skyboxMesh.Meshes[i];
                    for (int j = 0; j < mesh.MeshParts.Count; j++)
                    {
                        mesh.MeshParts[j].Effect = shader;
                    }
                    mesh.Draw();
                }
            }
        }    
    }
}
