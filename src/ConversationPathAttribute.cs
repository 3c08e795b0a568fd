/*
 * Field-only Unity property attribute that tags a field as a conversation path.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public sealed class ConversationPathAttribute : UnityEngine.PropertyAttribute {}
