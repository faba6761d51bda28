using System;

/// <summary>
/// Names the project asset an editor tool assigns to the field; no effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AssetAssignerAttribute : Attribute
{
    public string Path { get; set; }
}
