/// <summary>
/// Base for commands that walk a character, supplied by subclasses, to the sampled position of this
/// transform at Speed. It runs until the character stops moving, and End stops it.
/// </summary>
public abstract class CutSceneCommandMoveCharacter : CutSceneCommand 
{
    public float Speed = 3.0f;
    Character m_Character = null;

    protected abstract Character Character
    {
        get;
    }

    public override void Begin()
    {
        m_Character = Character;
        if (m_Character != null)
        {
            m_Character.MoveTo(Util.SamplePosition(transform.position), Speed);
        }
    }

    public override void End()
    {
        base.End();

        if (m_Character != null)
        {
            m_Character.Stop();
        }
    }

    public override bool Next()
    {
        if (m_Character == null)
            return false;
        return m_Character.IsMoving();
    }
}
