/*
 * Class-only attribute that carries a path string and is not inherited by subclasses.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class UIPathAttribute : Attribute
{
    public readonly string Path;

    public UIPathAttribute(string path) { Path = path; }
}
