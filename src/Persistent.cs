/*
 * Attribute for fields and properties that marks them persistent; one constructor overload takes a
 * ConversionType of Normal, Binary, ObjectPacket or GUIDLink.
 */
using System;
using System.Reflection.Emit;

using Onyx;
using Game;

using Newtonsoft.Json;
using Polenter.Serialization;

[AttributeUsage( AttributeTargets.Field | AttributeTargets.Property )]
public sealed class Persistent : Attribute
{
    public enum ConversionType
    {
        Normal,
        Binary,
        ObjectPacket,
        GUIDLink
    }

    public Persistent()
    {
    }

    public Persistent( ConversionType convertType )
    {
    }
}
