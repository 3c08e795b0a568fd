/*
 * Fades a world-map marker in and out at a world position. The static Show overloads forward to
 * the single instance registered in Awake. TryShow moves the anchor and then chooses a fade-in, a
 * fade-out or a glow replay, using the fading flags and the panel alpha. The fade tweeners'
 * finished callbacks clear both flags, and finishing the fade-out also deactivates the child
 * objects.
 */
using UnityEngine;
using Game.UI;

// Singleton behavior responsible for controlliing the UI nugget
// that will appear anchored to where the player has clicked-to-move.
public class UIWorldMapPlayerDestinationNugget : MonoBehaviour
{
	[SerializeField]
	private UIPanel m_parentPanel = null;

	[SerializeField]
	private UITweener m_panelFadeOutTweener = null;

	[SerializeField]
	private UITweener m_panelFadeInTweener = null;

	[SerializeField]
	private UITweener m_nuggetPositionTweener = null;

	[SerializeField]
	private UITweener m_glowScaleTweener = null;

	[SerializeField]
	private UITweener m_glowAlphaTweener = null;

	[SerializeField]
	private UITweener m_shadowAlphaTweener = null;

	[SerializeField]
	private UIAnchorToWorld m_worldAnchor = null;

	/// <summary>
	/// Awake sets this and OnDestroy clears it; every static Show does nothing while it is null.
	/// </summary>
	private static UIWorldMapPlayerDestinationNugget m_instance = null; // Singleton instance

	/// <summary>
	/// At most one of these flags is true at a time, which stops a running fade from restarting.
	/// </summary>
	private bool m_fadingOut = false;
	private bool m_fadingIn = false;


	public static UIWorldMapPlayerDestinationNugget Instance
	{
        get { return m_instance; }
	}

	// Awake!
	private void Awake()
	{
		 m_instance = this;

		 m_panelFadeInTweener.onFinished += OnPanelFadedIn;
		 m_panelFadeOutTweener.onFinished += OnPanelFadedOut;
	}

	// OnDestroy!
	private void OnDestroy()
	{
		m_instance = null;

		m_panelFadeInTweener.onFinished -= OnPanelFadedIn;
        m_panelFadeOutTweener.onFinished -= OnPanelFadedOut;
	}

	// Show the UI nugget!
	public static void Show( bool shouldShow )
	{
		if ( m_instance != null )
		{
			 // Reuses the anchor's current position, so this overload only toggles visibility.
			 Show( shouldShow, m_instance.m_worldAnchor.AnchorPosition );
		}
	}

	// Show!
	public static void Show( bool shouldShow, Vector3 position )
	{
		if( m_instance != null )
		{
            Show( shouldShow, position, false );
        }
	}

	// Show!
	public static void Show( bool shouldShow, Vector3 position, bool clicked )
	{
		if( m_instance != null )
		{
			m_instance.TryShow( shouldShow, position, clicked );
		}
	}

	// Show!
	private void TryShow( bool shouldShow, Vector3 position, bool clicked )
	{
		// The anchor moves on every call, even when no fade starts, so a new destination relocates
		// an already visible marker.
		m_worldAnchor.AnchorPosition = position;

		// Fade in only when not already fading in and the panel is not fully opaque; a repeat call
		// during a fade-in just repositions the marker.
		if ( shouldShow && !m_fadingIn && m_parentPanel.alpha < 1.0f )
		{
			m_nuggetPositionTweener.gameObject.SetActive( true );
			m_glowAlphaTweener.gameObject.SetActive( true );
			m_shadowAlphaTweener.gameObject.SetActive( true );

			m_nuggetPositionTweener.ResetToStart();
			m_shadowAlphaTweener.ResetToStart();

			m_glowAlphaTweener.ResetToStart();
			m_glowAlphaTweener.Play( true );

			m_glowScaleTweener.ResetToStart();
			m_glowScaleTweener.Play( true );

			// Disable the fade-out tweener so only the fade-in runs.
			m_panelFadeOutTweener.enabled = false;
			m_panelFadeInTweener.enabled = true;
			m_panelFadeInTweener.ResetToStart();
			m_panelFadeInTweener.Play( true );

			m_fadingOut = false;
			m_fadingIn = true;
		}
		// Fade out!
		else if ( !shouldShow && !m_fadingOut && m_parentPanel.alpha > 0.0f )
		{
			m_panelFadeInTweener.enabled = false;
			m_panelFadeOutTweener.enabled = true;
			m_panelFadeOutTweener.ResetToStart();
			m_panelFadeOutTweener.Play( true );

			m_fadingIn = false;
			m_fadingOut = true;
		}
		// Destination was changed, while looking at the nugget already.
		else if ( shouldShow )
		{
			// Show glow!
			if ( clicked )
			{
				m_glowAlphaTweener.ResetToStart();
				m_glowAlphaTweener.Play( true );
			}

		}
	}

	/// <summary>
	/// The children stay inactive until the next fade-in reactivates them.
	/// </summary>
	private void OnPanelFadedOut( UITweener tween )
	{
		m_nuggetPositionTweener.gameObject.SetActive( false );
		m_glowAlphaTweener.gameObject.SetActive( false );
		m_shadowAlphaTweener.gameObject.SetActive( false );

		m_fadingIn = false;
		m_fadingOut = false;
	}

	private void OnPanelFadedIn( UITweener tween )
	{
		m_fadingIn = false;
		m_fadingOut = false;
	}

}
