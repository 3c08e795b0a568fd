/*
 * Lends out pooled phantom mover objects and takes them back, and keeps a list of the ones in use
 * so that DrawDebug can draw a cyan circle of each one's radius. Initialize must run before
 * Allocate, because it creates the holder object that the pool is placed under.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhantomMoverManager
{
	private const int m_initialPoolCapacity = 10;
	private List<GameObject> m_activePhantomMovers = new List<GameObject>();
	private Onyx.GameObjectPool m_phantomMoverPool = new Onyx.GameObjectPool();

	public PhantomMoverManager()
	{
	}

	public void Initialize(Transform transform, GameObject phantomMoverTemplate)
	{
		GameObject holderObject = new GameObject("Phantom Mover Pool");
		holderObject.transform.parent = transform;
		// The pool starts with a capacity of ten and is parented under the holder object.
		m_phantomMoverPool.Initialize(m_initialPoolCapacity, holderObject.transform, phantomMoverTemplate);
	}

	public GameObject Allocate(Vector3 position, float radius)
	{
		GameObject phantomMover = m_phantomMoverPool.Allocate(position, Quaternion.identity);
		m_activePhantomMovers.Add(phantomMover);
		// Each allocation sets the phantom radius and then calls the mover's OnEnable directly,
		// and Free calls OnDisable to match.
		Game.Mover mover = phantomMover.GetComponent<Game.Mover>();
		mover.SetPhantomRadius(radius);
		mover.OnEnable();
		return phantomMover;
	}

	public void Free(GameObject phantomMover)
	{
		m_phantomMoverPool.Free(phantomMover);
		m_activePhantomMovers.Remove(phantomMover);
		Game.Mover mover = phantomMover.GetComponent<Game.Mover>();
		mover.OnDisable();
	}

	public void DrawDebug()
	{
		// Draw all active phantom movers for debugging.
		for (int index = 0; index < m_activePhantomMovers.Count; ++index)
		{
			Game.Mover mover = m_activePhantomMovers[index].GetComponent<Game.Mover>();
			Game.GUIHelper.DrawCircle(mover.transform.position, mover.Radius, Color.cyan);
		}
	}
}
