/*
 * Runs a queue of cut-scene commands one at a time, always acting on the head. Next steps the head
 * command. When that command reports done, it is ended, removed, and the following command is
 * begun. The return value says whether any commands remain.
 */
using System.Collections.Generic;

public sealed class CutSceneTrack : MonoBehaviourExt 
{
    public bool waitToFinish = true;
    readonly List<CutSceneCommand> m_Commands = new List<CutSceneCommand>();

    public void AddCommand(CutSceneCommand command)
    {
        m_Commands.Add(command);
    }

    private static int SortByName(CutSceneCommand o1, CutSceneCommand o2)
    {
        // Orders commands by their transform names parsed as integers. int.Parse throws if a name
        // is not a whole number.
        int i1 = int.Parse(o1.transform.name);
        int i2 = int.Parse(o2.transform.name);
        if (i1 < i2)
        {
            return -1;
        }
        else if (i1 > i2)
        {
            return 1;
        }
        return 0;
    }

    public void SortCommandListWithSerial()
    {
        m_Commands.Sort(SortByName);
    }

    public bool IsValid
    {
        get
        {
            return m_Commands.Count > 0;
        }
    }

    /// <summary>
    /// Requires at least one command; check IsValid first.
    /// </summary>
    public void Begin()
    {
        m_Commands[0].Begin();
    }

    public bool Next()
    {
        if (!m_Commands[0].Next())
        {
            m_Commands[0].End();
            m_Commands.RemoveAt(0);
            if (IsValid)
            {
                m_Commands[0].Begin();
            }
        }

        return IsValid;
    }

    /// <summary>
    /// Ends the current head command without removing it from the queue.
    /// </summary>
    private void OnTaskPostCompleted()
    {
        if (IsValid)
        {
            m_Commands[0].End();
        }
    }
}
