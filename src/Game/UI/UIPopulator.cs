using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Keeps a pool of clones of RootPopulatedObject, placed under ParentObject (or beside the
	/// template). The template itself stays hidden. Populate(n) leaves the first n clones active and deactivates
	/// the rest; ActivateClone turns on the next one, making a new clone when the pool is used up.
	/// Unused clones are kept for reuse; ClearClones and RemoveClone destroy them.
	/// </summary>
	public class UIPopulator : OnyxBehavior
	{
		[Tooltip("The object that is cloned for each entry. It is hidden itself.")]
		public GameObject RootPopulatedObject;

		[Tooltip("The object to parent clones to. If not set, the clones go beside RootPopulatedObject.")]
		public GameObject ParentObject;

		/// <summary>
		/// Slot i holds the i-th clone, in display order.
		/// </summary>
		[HideInInspector]
		[SerializeField]
		protected List<GameObject> m_clones = new List<GameObject>();

		/// <summary>
		/// The number of clones that are active themselves, whatever their parents' state.
		/// </summary>
		public int ActiveChildCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < m_clones.Count; i++)
				{
					if (m_clones[i] != null && m_clones[i].activeSelf)
					{
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// True when no clone is active.
		/// </summary>
		public bool IsEmpty
		{
			get { return ActiveChildCount == 0; }
		}

		/// <summary>
		/// The active clones, in order.
		/// </summary>
		public IEnumerable<GameObject> ActiveChildren
		{
			get
			{
				for (int i = 0; i < m_clones.Count; i++)
				{
					if (m_clones[i] != null && m_clones[i].activeSelf)
					{
						yield return m_clones[i];
					}
				}
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			// The template stays hidden so only its clones appear.
			if (RootPopulatedObject != null)
			{
				RootPopulatedObject.SetActive(false);
			}
		}

		/// <summary>
		/// Deactivates every clone, so the next ActivateClone starts again from the first one.
		/// </summary>
		public void Populate()
		{
			Populate(0);
		}

		/// <summary>
		/// The first count clones are activated (made as needed) and the rest deactivated. For
		/// example, 3 with 5 clones leaves 0-2 active and 3-4 inactive.
		/// </summary>
		public void Populate(int count)
		{
			int i = 0;
			for (; i < count; i++)
			{
				ActivateClone(i);
			}
			for (; i < m_clones.Count; i++)
			{
				DeactivateClone(i);
			}
			Reposition();
		}

		/// <summary>
		/// Activates the clone after the active ones and returns it.
		/// </summary>
		public GameObject ActivateClone()
		{
			GameObject clone = ActivateClone(ActiveChildCount);
			Reposition();
			return clone;
		}

		/// <summary>
		/// Activates the clone after the active ones and returns its component of type T (a class
		/// or an interface).
		/// </summary>
		public T ActivateClone<T>()
		{
			GameObject clone = ActivateClone(ActiveChildCount);
			Reposition();
			return clone.GetComponent<T>();
		}

		/// <summary>
		/// Activates the clone at index and returns its component of type T.
		/// </summary>
		public T ActivateClone<T>(int index)
		{
			GameObject clone = ActivateClone(index);
			Reposition();
			return clone.GetComponent<T>();
		}

		/// <summary>
		/// Activates the clone at index, making it if it does not exist yet.
		/// </summary>
		public virtual GameObject ActivateClone(int index)
		{
			GameObject clone = index < m_clones.Count ? m_clones[index] : null;
			if (clone == null)
			{
				clone = AddClone(index);
			}
			clone.SetActive(true);
			return clone;
		}

		/// <summary>
		/// Deactivates the clone at index and returns it, or null when there is none.
		/// </summary>
		protected virtual GameObject DeactivateClone(int index)
		{
			if (index < m_clones.Count && m_clones[index] != null)
			{
				m_clones[index].SetActive(false);
				return m_clones[index];
			}
			return null;
		}

		public GameObject GetClone(int index)
		{
			return m_clones[index];
		}

		/// <summary>
		/// The slot of the clone, or -1 when the object is not one of this populator's clones.
		/// </summary>
		public int GetCloneIndex(GameObject clone)
		{
			return m_clones.IndexOf(clone);
		}

		/// <summary>
		/// Destroys the clone at index; the clones after it move down one slot.
		/// </summary>
		public void RemoveClone(int index)
		{
			GameObject clone = m_clones[index];
			m_clones.RemoveAt(index);
			if (clone != null)
			{
				clone.SetActive(false);
				Object.Destroy(clone);
			}
			Reposition();
		}

		/// <summary>
		/// Destroys all clones, so the next entries are made afresh from the template.
		/// </summary>
		public void ClearClones()
		{
			for (int i = m_clones.Count - 1; i >= 0; i--)
			{
				if (m_clones[i] != null)
				{
					m_clones[i].SetActive(false);
					Object.Destroy(m_clones[i]);
				}
			}
			m_clones.Clear();
		}

		/// <summary>
		/// Called once for each new clone, before it is activated.
		/// </summary>
		protected virtual void InitClone(GameObject clone)
		{
		}

		private GameObject AddClone(int index)
		{
			Transform parent = ParentObject != null ? ParentObject.transform
				: RootPopulatedObject.transform.parent != null ? RootPopulatedObject.transform.parent : transform;
			GameObject clone = Object.Instantiate(RootPopulatedObject, parent);
			clone.layer = parent.gameObject.layer;
			// Suffixes the index with three digits, e.g. index 7 adds "007".
			clone.name = RootPopulatedObject.name + index.ToString("D3");
			while (m_clones.Count <= index)
			{
				m_clones.Add(null);
			}
			m_clones[index] = clone;
			InitClone(clone);
			return clone;
		}

		/// <summary>
		/// Lays the clones out again when the populator's object holds a grid or a table.
		/// </summary>
		private void Reposition()
		{
			UIGrid grid = GetComponent<UIGrid>();
			if (grid != null)
			{
				grid.repositionNow = true;
			}
			UITable table = GetComponent<UITable>();
			if (table != null)
			{
				table.repositionNow = true;
			}
		}
	}
}
