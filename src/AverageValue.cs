/*
 * Keeps a running mean of the last N values in a ring buffer; call Init before AddValue.
 */
using UnityEngine;

public class AverageValue
{
    private float[] buffer;
    private int bufferIndex;
    private float bufferCount;
    private int bufferCapacity;
    private float average;
    private float total;

    public AverageValue()
    {

    }


    public void Init(int bufferSize)
    {
        buffer = new float[bufferSize];

       for(int i = 0; i < bufferSize; i++)
       {
          buffer[i] = 0;
       }

       bufferIndex = 0;
       bufferCount = 0;
       average = 0;
       total = 0;

       bufferCapacity = bufferSize;
    }

    public void AddValue(float val)
    {
        // The count stops at capacity, so early means divide only by the values seen so far: 2
        // then 4 gives 3.
        bufferCount++;

        if(bufferCount > bufferCapacity)
        {
            bufferCount = bufferCapacity;
        }

        bufferIndex++;

        if(bufferIndex >= bufferCapacity)
        {
            bufferIndex = 0;
        }

        // The slot advances before each write, and the value it overwrites leaves the total, so
        // with capacity 3 the fourth value replaces the first.
        float lastValue = buffer[bufferIndex];
        buffer[bufferIndex] = val;

        total += val - lastValue;

        average = total / bufferCount;
    }

    public float Average
    {
        get { return average; }
    }

}
