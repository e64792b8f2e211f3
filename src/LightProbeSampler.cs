using UnityEngine;

/// <summary>
/// Samples the scene's light probes: InterpolateSH blends the probes' spherical harmonics at a
/// position, weighting each probe by the inverse square of its distance, and ShadeSH lights a normal
/// with the last blend (second-order harmonics, nine coefficients per colour channel).
/// </summary>
public static class LightProbeSampler
{
    private const int CoefficientsPerProbe = 27;

    private static float[] sCoefficients = new float[CoefficientsPerProbe];

    public static void InterpolateSH(Vector3 position, Renderer renderer)
    {
        LightProbes probes = LightmapSettings.lightProbes;
        float totalWeight = 0f;
        float[] blended = new float[CoefficientsPerProbe];

        for (int probe = 0; probe < probes.count; ++probe)
        {
            float distance = (probes.positions[probe] - position).sqrMagnitude;
            if (distance < 1e-8f)
            {
                // Standing on a probe: that probe alone.
                System.Array.Copy(probes.coefficients, probe * CoefficientsPerProbe, sCoefficients, 0, CoefficientsPerProbe);
                return;
            }

            float weight = 1f / distance;
            totalWeight += weight;
            for (int i = 0; i < CoefficientsPerProbe; ++i)
            {
                blended[i] += probes.coefficients[probe * CoefficientsPerProbe + i] * weight;
            }
        }

        for (int i = 0; i < CoefficientsPerProbe; ++i)
        {
            sCoefficients[i] = totalWeight > 0f ? blended[i] / totalWeight : 0f;
        }
    }

    public static Color ShadeSH(Vector3 normal)
    {
        float x = normal.x;
        float y = normal.y;
        float z = normal.z;
        float[] basis =
        {
            0.282095f,
            0.488603f * y, 0.488603f * z, 0.488603f * x,
            1.092548f * x * y, 1.092548f * y * z, 0.315392f * (3f * z * z - 1f), 1.092548f * x * z, 0.546274f * (x * x - y * y),
        };

        Color color = new Color(0f, 0f, 0f, 1f);
        for (int i = 0; i < basis.Length; ++i)
        {
            color.r += sCoefficients[i * 3] * basis[i];
            color.g += sCoefficients[i * 3 + 1] * basis[i];
            color.b += sCoefficients[i * 3 + 2] * basis[i];
        }
        return color;
    }
}
