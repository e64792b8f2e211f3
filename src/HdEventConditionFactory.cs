/*
 * Maps condition type names to delegates that build condition data. Register stores each creator
 * under the name's hash code and keeps the names in registration order for index access, and
 * Create looks a name up and invokes its creator.
 */
using System;
using System.Collections.Generic;

public class HdEventConditionFactory
{
    public delegate HdEventConditionData CreateDelegate();

    private Dictionary<int, CreateDelegate> mFactory;

    private List<string> mTypes;

    public HdEventConditionFactory()
    {
        mFactory = new Dictionary<int, CreateDelegate>();
        mTypes = new List<string>();
    }

    public void Register(string type, CreateDelegate creator)
    {
        int hash = type.GetHashCode();

        // Both checks only assert, so a duplicate name still reaches Dictionary.Add, which throws
        // on an existing key.
        HdDebug.Assert(!mTypes.Contains(type), string.Format("Factory: '{0}' already registered.", type));
        HdDebug.Assert(!mFactory.ContainsKey(hash), string.Format("Factory: '{0}' already registered.", type));

        mFactory.Add(hash, creator);
        mTypes.Add(type);
    }

    public HdEventConditionData Create(string type)
    {
        // Null or empty names yield null without asserting, while unknown names assert and also
        // yield null.
        if (string.IsNullOrEmpty(type))
        {
            return null;
        }

        int hash = type.GetHashCode();

        CreateDelegate result = null;
        if (!mFactory.TryGetValue(hash, out result))
        {
            HdDebug.Assert(false, string.Format("Cannot create data '{0}' with factory {1} as it isn't registered.", type, this.GetType()));
            return null;
        }

        HdEventConditionData data = result.Invoke();

        return data;
    }
    public string GetType(int index)
    {
        return mTypes[index];
    }

    public int TypeCount
    {
        get { return mTypes.Count; }
    }
}
