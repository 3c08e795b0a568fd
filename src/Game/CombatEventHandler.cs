/*
 * Signature for combat event callbacks: the raising object and the event's data.
 */
using UnityEngine;

namespace Game
{
	public delegate void CombatEventHandler( GameObject source, CombatEventArgs args );
}
