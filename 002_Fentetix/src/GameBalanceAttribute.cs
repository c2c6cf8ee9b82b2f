using System;

/// <summary>
/// Annotation for data values to be stored into GameBalanceController dictionary (local)
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class GameBalanceAttribute : Attribute
{
    private string name;

    /// <summary>
    /// The name is the key for the local default and the remote override.
    /// </summary>
    public GameBalanceAttribute(string name)
    {
        this.name = name;
    }

    public string GetName()
    {
        return name;
    }
}
