/*
 * Holds a min and max that can be changed after construction and draws random floats between them.
 */
using System;
using UnityEngine;

public class FloatRange
{
    private float min;
    private float max;

    public FloatRange()
    {
        this.min = 0;
        this.max = 0;
    }

    public FloatRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public float GetRandomValue()
    {
        // Unity's float Range includes both ends, and min and max are passed as stored, without
        // reordering.
        return UnityEngine.Random.Range(min, max);
    }

    public void SetMin(float min)
    {
        this.min = min;
    }

    public void SetMax(float max)
    {
        this.max = max;
    }
    public float Min
    {
        set { min = value; }
        get { return min; }
    }
    public float Max
    {
        set { max = value; }
        get { return max; }
    }
}
