// Stand-in for the obfuscator's marker attribute [ObfuscationUntouchable]: the shipped build ran an
// obfuscator that left members carrying it unrenamed (JSON-bound data classes). No registry serves
// that tool, and on .NET nothing renames members, so the attribute only marks.
using System;

[AttributeUsage(AttributeTargets.All, Inherited = false)]
public sealed class ObfuscationUntouchableAttribute : Attribute
{
}
