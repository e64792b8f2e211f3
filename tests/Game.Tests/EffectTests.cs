/*
 * Checks three effect components that update materials or shader globals each frame. Each test
 * runs frames and compares the results with formulas in Time.time.
 */
using UnityEngine;
using Xunit;

public class EffectTests : EngineTest
{
    [Fact]
    public void LaserBeamMovementScrollsAndPulsesItsMaterial()
    {
        var beam = new GameObject("Laser");
        LineRenderer line = beam.AddComponent<LineRenderer>();
        line.sharedMaterial = new Material(Shader.Find("Laser"));
        LaserBeamMovement movement = beam.AddComponent<LaserBeamMovement>();
        movement.laserOffset = 2f;

        Player.Run(30);

        Material material = line.material;
        // With laserOffset 2 the main texture's x offset is Time.time * 2 * 0.5, which is
        // Time.time itself.
        Assert.Equal(Time.time * 2f * 0.5f, material.GetTextureOffset("_MainTex").x, 3);
        Assert.Equal(0.5f, material.GetTextureScale("_NoiseTex").y);
        // The core alpha swings between 0.5 and 1.25, and the noise alpha between 0 and 1, both at
        // rate 1.5.
        Assert.Equal(0.5f + Mathf.PingPong(Time.time * 1.5f, 0.75f), material.GetColor("_LaserCoreColor").a, 3);
        Assert.Equal(Mathf.PingPong(Time.time * 1.5f, 1f), material.GetColor("_LaserNoiseColor").a, 3);
    }

    [Fact]
    public void LineRendererUVMovementScrollsItsRendererMaterial()
    {
        LineRendererUVMovement movement = Add<LineRendererUVMovement>();
        LineRenderer line = movement.gameObject.AddComponent<LineRenderer>();
        movement.mainTexScrollSpeed = new Vector2(1f, 2f);

        Player.Run(15);

        // The offset is the scroll speed times Time.time, for example (t, 2t) for the speed (1,
        // 2).
        Assert.Equal(new Vector2(Time.time, Time.time * 2f), line.material.GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(0.5f, 0.5f), line.material.GetTextureScale("_MainTex"));
    }

    [Fact]
    public void SetGlobalLightColorPublishesItsLightColour()
    {
        SetGlobalLightColor setter = Add<SetGlobalLightColor>();
        Light light = setter.gameObject.AddComponent<Light>();
        light.color = new Color(1f, 0.5f, 0.25f, 1f);
        light.intensity = 2f;

        Player.Run(1);

        // The light colour is multiplied by its intensity, alpha included: (1, 0.5, 0.25, 1) times
        // 2 gives (2, 1, 0.5, 2).
        Assert.Equal(new Color(2f, 1f, 0.5f, 2f), Shader.GetGlobalColor("_MainLight"));
    }
}
