/*
 * The two-pass Gaussian blur that cSoftLight runs over its depth map: a horizontal pass into
 * GaussianHRT and a vertical one into GaussianVRT, with the weights and offsets worked out as
 * cDepthOfFieldManager does for its own blur.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public class cShadowGaussianBlur
{
    public RenderTarget2D GaussianHRT;
    public RenderTarget2D GaussianVRT;
    public Effect gaussianBlur;
    private SpriteBatch spriteBatch;

    public cShadowGaussianBlur()
    {
    }

    public void Initialize(GraphicsDevice device, ContentManager content, int size)
    {
        GaussianHRT = new RenderTarget2D(device, size, size, false, SurfaceFormat.Rg32, DepthFormat.None);
        GaussianVRT = new RenderTarget2D(device, size, size, false, SurfaceFormat.Rg32, DepthFormat.None);
        gaussianBlur = content.Load<Effect>(@"Content/recursos/efectos/SoftShadow/GaussianBlur");
        spriteBatch = new SpriteBatch(device);
    }

    /// <summary>
    /// Sends the effect one weight and one offset per entry of its SampleWeights array: the centre
    /// sample, then mirrored pairs stepping by (dx, dy); for 15 entries, slot 0 is the centre and
    /// slots 1 to 14 hold seven pairs.
    /// </summary>
    public void SetBlurEffectParameters(float dx, float dy)
    {
        EffectParameter weightsParameter = gaussianBlur.Parameters["SampleWeights"];
        EffectParameter offsetsParameter = gaussianBlur.Parameters["SampleOffsets"];

        int sampleCount = weightsParameter.Elements.Count;
        float[] sampleWeights = new float[sampleCount];
        Vector2[] sampleOffsets = new Vector2[sampleCount];

        sampleWeights[0] = ComputeGaussian(0);
        sampleOffsets[0] = new Vector2();
        float totalWeights = sampleWeights[0];

        for (int i = 0; i < sampleCount / 2; i++)
        {
            float weight = ComputeGaussian(i + 1);
            sampleWeights[i * 2 + 1] = weight;
            sampleWeights[i * 2 + 2] = weight;
            totalWeights += weight * 2;

            // Pair i sits at 1.5, 3.5, 5.5 and so on steps from the centre, on both sides, and
            // both members of a pair share one weight.
            Vector2 delta = new Vector2(dx, dy) * (i * 2 + 1.5f);
            sampleOffsets[i * 2 + 1] = delta;
            sampleOffsets[i * 2 + 2] = -delta;
        }

        // Dividing by the sum makes the weights add up to 1, so a flat region of the map keeps its
        // value after blurring.
        for (int i = 0; i < sampleWeights.Length; i++)
            sampleWeights[i] /= totalWeights;

        weightsParameter.SetValue(sampleWeights);
        offsetsParameter.SetValue(sampleOffsets);
    }

    public void DrawQuad(GraphicsDevice device, Texture2D texture, Effect effect)
    {
        // Immediate mode makes each pass's Apply take hold before its draw, and Opaque replaces
        // the target's texels rather than blending with them.
        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
        foreach (EffectPass pass in effect.CurrentTechnique.Passes)
        {
            pass.Apply();
            // The texture is drawn unscaled at the origin, so it fills a target of its own size.
            spriteBatch.Draw(texture, Vector2.Zero, Color.White);
        }
        spriteBatch.End();
    }

    float ComputeGaussian(float n)
    {
        float theta = 4.0f;
        // The constant factor cancels out in the normalisation, so only the falloff matters: n = 1
        // gives exp(-1/32), about 0.97 of the centre weight.
        return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) * Math.Exp(-(n * n) / (2.0f * theta * theta)));
    }
}
