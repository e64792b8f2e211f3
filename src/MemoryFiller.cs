/*
 * Grows the process's memory by one mebibyte every half second for as long as the component
 * exists. Start launches a coroutine that loops with no exit. Each pass allocates, writes and
 * keeps a new block in _fill, so none of them can be collected. It then logs the running total
 * next to the process size reported by NativeUtils.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------------------------------------------------------------------
public class MemoryFiller : MonoBehaviour
{
    private const   int     KILO_STEP   = 1024;
    private const   float   TIME_STEP_SEC   = 0.5f;
    private const   string  BUTTON_SPACE    = "\n\n\n\n";

    //----------------------------------------------------------------------------------------------------
    private class Logger : LoggerSingleton<Logger>
    {
        public Logger()
        {
            SetLoggerName("App.Memory");
            SetLevel(DEBUG);
        }
    }
    
    //----------------------------------------------------------------------------------------------------
    List<byte[]> _fill  = new List<byte[]>();

    /// <summary>
    /// Each entry in _fill holds 1024 × 1024 bytes, so the count of entries equals the megabytes
    /// added; the multiply and divide by KILO_STEP cancel.
    /// </summary>
    int _fillMeg  { get { return _fill.Count * KILO_STEP / KILO_STEP; } }
    /// <summary>
    /// Shifting right 20 bits divides by 1,048,576, turning the byte count into whole megabytes.
    /// </summary>
    int _totalMeg { get { return NativeUtils.GetCurrentMemoryBytes() >> 20; } }

    //----------------------------------------------------------------------------------------------------
    void Start()
    {
        StartCoroutine(FillMemoryCoroutine());
    }

    //----------------------------------------------------------------------------------------------------
    IEnumerator FillMemoryCoroutine()
    {
        while(true)
        {
            AddMoreMemory();
            Logger.Instance.Log(Logger.DEBUG, string.Format("Filled {0} MB, process {1} MB", _fillMeg, _totalMeg));
            
            yield return new WaitForSeconds(TIME_STEP_SEC);
        }
    }

    //----------------------------------------------------------------------------------------------------
    void AddMoreMemory()
    {
        int stepByte    = KILO_STEP * KILO_STEP;
        byte[] newStep  = new byte[stepByte];

        // Writes every byte, with values cycling 0 to 255 as the cast drops the high bits.
        for(int fillByte = 0; fillByte < stepByte; ++fillByte)
        {
            newStep[fillByte] = (byte)fillByte;
        }

        _fill.Add(newStep);
    }
}
