using System;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Drives a character's Animator: movement, stance, combat, form and status parameters are set
	/// through its AnimationPlayer, the current action (attack, reload, ambient) is tracked, and the
	/// animation events that the clips fire are handed on to the listeners as C# events.
	/// </summary>
	public class AnimationController : OnyxBehavior
	{
		public enum AnimationTrigger
		{
			CancelLastAttack,
			Equip,
			CancelAction,
		}

		/// <summary>
		/// What an ambient animation asks of the character while it plays.
		/// </summary>
		public class AmbientSettings
		{
			public WeaponHideType HideWeapons = WeaponHideType.None;
		}

		/// <summary>
		/// An ambient (idle flavour) animation: its variation and its settings.
		/// </summary>
		public class AmbientAnimation
		{
			public int Variation = 0;
			public AmbientSettings GameData = new AmbientSettings();
		}

		public event EventHandler OnEventAudio;
		public event EventHandler OnEventFootstep;
		public event EventHandler OnEventJostle;
		public event EventHandler OnEventParry;
		public event EventHandler OnEventVFX;
		public event EventHandler OnEventClearVFX;
		public event EventHandler OnEventShowSlot;
		public event EventHandler OnEventHideSlot;
		public event EventHandler OnEventEquipProps;
		public event EventHandler OnEventPropVFX;
		public event EventHandler OnEventClearPropVFX;

		private Animator m_avatar = null;
		private AnimationPlayer m_animPlayer = new AnimationPlayer();
		private bool m_initialized = false;
		private bool m_loop = false;
		private bool m_animationPending = false;
		private AnimationType m_currentAnimationType = AnimationType.None;
		private int m_currentVariation = 0;
		private ReactionType m_currentReaction = ReactionType.None;
		private AmbientAnimation m_activeAmbient = null;

		/// <summary>
		/// The animator being driven. Setting it binds the player to it.
		/// </summary>
		public Animator Avatar
		{
			get { return m_avatar; }
			set
			{
				m_avatar = value;
				m_animPlayer.Bind(m_avatar);
			}
		}

		public AnimationPlayer AnimPlayer
		{
			get { return m_animPlayer; }
		}

		public bool IsInitialized
		{
			get { return m_initialized; }
		}

		public bool InCombat
		{
			get { return m_animPlayer.GetFloat("InCombat") != 0f; }
			set { m_animPlayer.SetFloat("InCombat", value ? 1f : 0f); }
		}

		public bool Walk
		{
			get { return m_animPlayer.GetFloat("Walk") != 0f; }
			set { m_animPlayer.SetFloat("Walk", value ? 1f : 0f); }
		}

		/// <summary>
		/// Turning speed in degrees per second; the sign gives the direction.
		/// </summary>
		public float TurnRate
		{
			get { return m_animPlayer.GetFloat("TurnRate"); }
			set { m_animPlayer.SetFloat("TurnRate", value); }
		}

		public float DistanceToDestination
		{
			get { return m_animPlayer.GetFloat("DistanceToDestination"); }
			set { m_animPlayer.SetFloat("DistanceToDestination", value); }
		}

		/// <summary>
		/// How strongly the character wades through slowing ground, 0 to 1.
		/// </summary>
		public float SlogWeight
		{
			get { return m_animPlayer.GetFloat("SlogWeight"); }
			set { m_animPlayer.SetFloat("SlogWeight", value); }
		}

		/// <summary>
		/// Whether the current action's animation repeats until it is stopped.
		/// </summary>
		public bool Loop
		{
			get { return m_loop; }
			set
			{
				m_loop = value;
				m_animPlayer.SetFloat("Loop", value ? 1f : 0f);
			}
		}

		public AnimationType CurrentAnimationType
		{
			get { return m_currentAnimationType; }
		}

		public ReactionType CurrentReaction
		{
			get { return m_currentReaction; }
		}

		/// <summary>
		/// The ambient animation playing, or null.
		/// </summary>
		public AmbientAnimation ActiveAmbient
		{
			get { return m_activeAmbient; }
		}

		/// <summary>
		/// No action is playing.
		/// </summary>
		public bool IsPlayingIdle
		{
			get { return m_currentAnimationType == AnimationType.None && !m_animationPending; }
		}

		public override void CacheComponents()
		{
			base.CacheComponents();
			BindComponents();
		}

		/// <summary>
		/// Binds the animator of the current model (the object's own, or its first child's).
		/// </summary>
		public void BindComponents()
		{
			Animator animator = GetComponent<Animator>();
			if (animator == null)
			{
				animator = GetComponentInChildren<Animator>();
			}
			if (animator != null)
			{
				Avatar = animator;
			}
			m_initialized = m_avatar != null;
		}

		/// <summary>
		/// Binds the animator again after its runtime controller was replaced.
		/// </summary>
		public void ResetBinding()
		{
			m_animPlayer.Bind(m_avatar);
			m_initialized = m_avatar != null;
		}

		/// <summary>
		/// Sets the body type parameter from the character's race.
		/// </summary>
		public void InitBodyType()
		{
			NPCAppearance appearance = GetComponent<NPCAppearance>();
			if (appearance != null)
			{
				m_animPlayer.SetFloat("BodyType", (float)(int)appearance.RacialBodyType);
			}
			BindComponents();
		}

		public bool IsAnimationPending()
		{
			return m_animationPending;
		}

		public bool IsPlayingAnimation(AnimationType animationType, int variation)
		{
			return m_currentAnimationType == animationType && m_currentVariation == variation;
		}

		/// <summary>
		/// An attack variation is played under its index.
		/// </summary>
		public bool IsPlayingAnimation(AnimationType animationType, AttackVariationGameData variation)
		{
			return IsPlayingAnimation(animationType, variation.Index);
		}

		public void ClearCurrentAnimation()
		{
			m_currentAnimationType = AnimationType.None;
			m_currentVariation = 0;
			m_animationPending = false;
			m_activeAmbient = null;
		}

		/// <summary>
		/// Stops the current action and returns the animator to idle.
		/// </summary>
		public void CancelAction()
		{
			ClearCurrentAnimation();
			m_loop = false;
			PlayTrigger(AnimationTrigger.CancelAction);
		}

		public void PlayTrigger(AnimationTrigger trigger)
		{
			m_animPlayer.SetTrigger(trigger.ToString());
		}

		public void PlayEquip()
		{
			PlayTrigger(AnimationTrigger.Equip);
		}

		public void SetPrimaryStance(int stance)
		{
			m_animPlayer.SetFloat("PrimaryStance", stance);
		}

		public void SetSecondaryStance(int stance)
		{
			m_animPlayer.SetFloat("SecondaryStance", stance);
		}

		public void SetFormVariation(int formVariation)
		{
			m_animPlayer.SetFloat("FormVariation", formVariation);
		}

		public void SetStatusEffect(StatusEffectAnimType statusEffect)
		{
			m_animPlayer.SetFloat("StatusEffect", (float)(int)statusEffect);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			// The animator has taken up the action posted last frame.
			m_animationPending = false;
		}

		//
		// Animation events: the clips call these by name.
		//
		public void Audio(string eventName)
		{
			if (OnEventAudio != null) OnEventAudio(eventName, EventArgs.Empty);
		}

		public void Footstep()
		{
			if (OnEventFootstep != null) OnEventFootstep(this, EventArgs.Empty);
		}

		public void Jostle()
		{
			if (OnEventJostle != null) OnEventJostle(this, EventArgs.Empty);
		}

		/// <summary>
		/// The sender is the weapon that was parried.
		/// </summary>
		public void Parry(Weapon parriedWeapon)
		{
			if (OnEventParry != null) OnEventParry(parriedWeapon, EventArgs.Empty);
		}

		public void VFX(int index)
		{
			if (OnEventVFX != null) OnEventVFX(index, EventArgs.Empty);
		}

		public void ClearVFX(int index)
		{
			if (OnEventClearVFX != null) OnEventClearVFX(index, EventArgs.Empty);
		}

		public void ShowSlot(string slot)
		{
			if (OnEventShowSlot != null) OnEventShowSlot(slot, EventArgs.Empty);
		}

		public void HideSlot(string slot)
		{
			if (OnEventHideSlot != null) OnEventHideSlot(slot, EventArgs.Empty);
		}

		public void EquipProps(int index)
		{
			if (OnEventEquipProps != null) OnEventEquipProps(index, EventArgs.Empty);
		}

		public void PropVFX(AnimationEvent evt)
		{
			if (OnEventPropVFX != null) OnEventPropVFX(evt, EventArgs.Empty);
		}

		public void ClearPropVFX(AnimationEvent evt)
		{
			if (OnEventClearPropVFX != null) OnEventClearPropVFX(evt, EventArgs.Empty);
		}
	}
}
