using System.Collections;
using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// The MonoBehaviour base of the framework. The engine messages are turned into the Onyx calls:
	/// Awake caches components and calls OnyxAwake; OnEnable sets the default values once, joins
	/// the OnyxBehaviorManager and calls OnyxEnable; Start runs the preactivation if the scene
	/// loader has not, then OnyxStart. OnyxUpdate, OnyxLateUpdate and the GUI call come from the
	/// manager, grouped by type in script execution order.
	/// </summary>
	public class OnyxBehavior : MonoBehaviour
	{
		[System.NonSerialized]
		private bool m_defaultValuesSet = false;

		[System.NonSerialized]
		private bool m_preactivated = false;

		[System.NonSerialized]
		private bool m_registered = false;

		[System.NonSerialized]
		private bool m_onyxDestroyed = false;

		/// <summary>
		/// Override to true to get DoOnGUI calls from the manager.
		/// </summary>
		public virtual bool UsesOnyxGUI
		{
			get { return false; }
		}

		protected void Awake()
		{
			CacheComponents();
			OnyxAwake();
		}

		public void OnEnable()
		{
			EnsureDefaultValuesSet();
			if (!m_registered)
			{
				OnyxBehaviorManager.Instance.Register(this);
				m_registered = true;
			}
			OnyxEnable();
		}

		protected void Start()
		{
			EnsureDefaultValuesSet();
			// The scene loader preactivates the behaviors of a loaded scene in execution order.
			// A behavior created later is preactivated here, before its start.
			if (!m_preactivated)
			{
				StartCoroutine(PreactivateAllRoutine());
			}
			OnyxStart();
		}

		public void OnDisable()
		{
			if (m_registered)
			{
				OnyxBehaviorManager.UnregisterIfPresent(this);
				m_registered = false;
			}
			OnyxDisable();
		}

		protected void OnDestroy()
		{
			if (!m_onyxDestroyed)
			{
				m_onyxDestroyed = true;
				OnyxDestroy();
			}
		}

		/// <summary>
		/// Runs the behavior's destruction now, when its scene is about to be unloaded: the engine
		/// sends no OnDestroy to an object that never woke (it stayed inactive), so the scene loader
		/// calls this for every behavior it set up. OnyxDestroy runs once either way.
		/// </summary>
		public void EnsureProperDestruction()
		{
			if (m_registered)
			{
				OnyxBehaviorManager.UnregisterIfPresent(this);
				m_registered = false;
			}
			if (!m_onyxDestroyed)
			{
				m_onyxDestroyed = true;
				OnyxDestroy();
			}
		}

		public void OnValidate()
		{
			OnyxValidate();
		}

		/// <summary>
		/// Sets the default values the first time it is called; later calls do nothing.
		/// </summary>
		public void EnsureDefaultValuesSet()
		{
			if (!m_defaultValuesSet)
			{
				m_defaultValuesSet = true;
				InitializeDefaultValues();
			}
		}

		/// <summary>
		/// Runs Preactivate and then PreactivateRoutine to its end, once per behavior.
		/// </summary>
		public IEnumerator PreactivateAllRoutine()
		{
			if (m_preactivated)
			{
				yield break;
			}
			m_preactivated = true;

			Preactivate();

			IEnumerator routine = PreactivateRoutine();
			while (routine != null && routine.MoveNext())
			{
				yield return routine.Current;
			}
		}

		/// <summary>
		/// Sets the GameState back to its start: behaviors override this to drop their state.
		/// </summary>
		protected virtual void OnyxReset()
		{
		}

		/// <summary>
		/// Called by the manager once per frame for types that override OnyxUpdate.
		/// </summary>
		public void DoUpdate()
		{
			OnyxUpdate();
		}

		public void DoLateUpdate()
		{
			OnyxLateUpdate();
		}

		public void DoOnGUI()
		{
			OnyxOnGUI();
		}

		public virtual void CacheComponents()
		{
		}

		protected virtual void InitializeDefaultValues()
		{
		}

		protected virtual void Preactivate()
		{
		}

		protected virtual IEnumerator PreactivateRoutine()
		{
			yield break;
		}

		protected virtual void OnyxAwake()
		{
		}

		protected virtual void OnyxStart()
		{
		}

		protected virtual void OnyxEnable()
		{
		}

		protected virtual void OnyxDisable()
		{
		}

		protected virtual void OnyxDestroy()
		{
		}

		protected virtual void OnyxUpdate()
		{
		}

		protected virtual void OnyxLateUpdate()
		{
		}

		protected virtual void OnyxOnGUI()
		{
		}

		protected virtual void OnyxValidate()
		{
		}
	}
}
