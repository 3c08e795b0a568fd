using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Base of the layouts that place or size their object from a container (a UIContainer,
	/// UIBoundsParent or any other IUIContainer). While enabled the layout is a dependent of the
	/// container for DependencyType, so a change of the container repositions it.
	/// </summary>
	public abstract class UIContainerLayout : UILayoutComponent
	{
		[Tooltip("The object whose container this layout follows.")]
		[SerializeField]
		private GameObject m_container;

		private IUILayoutComponent m_registeredContainer;

		/// <summary>
		/// What of the container this layout depends on.
		/// </summary>
		protected abstract DependencyTypeFlags DependencyType { get; }

		public override DependencyTypeFlags IListenFor
		{
			get
			{
				return DependencyType;
			}
		}

		/// <summary>
		/// The container on the container object, or null when there is none.
		/// </summary>
		public IUIContainer GenericContainer
		{
			get
			{
				return (m_container != null) ? m_container.GetComponent<IUIContainer>() : null;
			}
		}

		protected override void OnyxEnable()
		{
			Register();
			base.OnyxEnable();
		}

		protected override void OnyxDisable()
		{
			Unregister();
			base.OnyxDisable();
		}

		private void Register()
		{
			m_registeredContainer = GenericContainer as IUILayoutComponent;
			if (m_registeredContainer != null)
			{
				m_registeredContainer.RegisterDependent(this, DependencyType);
			}
		}

		private void Unregister()
		{
			if (m_registeredContainer != null && !UnityObjectUtilities.IsNullGeneric(m_registeredContainer))
			{
				m_registeredContainer.UnregisterDependent(this, DependencyType);
			}
			m_registeredContainer = null;
		}
	}
}
