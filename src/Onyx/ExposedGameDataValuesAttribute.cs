/*
 * Field attribute holding variable names; params lets callers list them inline, or give none.
 */
using UnityEngine;
using System;

namespace Onyx
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ExposedGameDataValuesAttribute : System.Attribute
	{
		public string[] VariableNames;
		public ExposedGameDataValuesAttribute(params string[] variableNames)
		{
			VariableNames = variableNames;
		}
	}
}
