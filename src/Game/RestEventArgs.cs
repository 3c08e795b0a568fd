/*
 * Immutable event payload saying whether a rest is a full restore.
 */
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
	public struct RestEventArgs
	{
		public readonly bool IsFullRestore;
		
		public RestEventArgs(bool isFullRestore) { IsFullRestore = isFullRestore; }
	}
}
