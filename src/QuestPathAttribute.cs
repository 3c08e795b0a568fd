/*
 * Field-only Unity property attribute that tags a field as a quest path.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public sealed class QuestPathAttribute : PropertyAttribute { }
