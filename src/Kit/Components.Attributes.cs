/*
 * Attribute placed on a class, repeatable there, describing one component parameter: key, expected
 * type, display label, whether it is required, and its default.
 */
using System;

namespace Carbon.Kit.Components.Attributes;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class ComponentParameterAttribute(string name, Type type, string displayName, bool required, object? defaultValue) : Attribute
{
    public string Name => name;
    public Type Type => type;
    public string DisplayName => displayName;
    public bool Required => required;
    public object? DefaultValue => defaultValue;
}
