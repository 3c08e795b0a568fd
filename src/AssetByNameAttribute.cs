/*
 * Marks a field with a PropertyAttribute that records one allowed asset Type.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)] 
public sealed class AssetByNameAttribute : PropertyAttribute
{
    public readonly Type AllowedType;

    public AssetByNameAttribute(Type type)
    {
        AllowedType = type;
    }
}
