/*
 * Provides the shared base for world objects the player can click to use. It persists a use count
 * through binary and JSON save paths. It detects hover and click either through a Collider2D's
 * events or by testing mouse intersection every frame. It also manages a floating UI trigger icon
 * whose visibility depends on hover, HUD highlight, fog, detection and HUD flags. Hover flows from
 * MouseEnterCollider/MouseExitCollider into NotifyMouseEnter/NotifyMouseExit, which update the
 * shared GameCursor statics and fire the DoMouseOver and OnTooltip hooks; a click reaches
 * TriggerUse, and Use runs when a character arrives. CacheComponents must run to hook the collider
 * events and find the Detectable.
 */
using System;
using System.Text;
using System.IO;
using Newtonsoft.Json;

using GameData = Game.GameData;

using OEIFormats.FlowCharts;

using UnityEngine;
using Onyx;
using Game.UI;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Base class object of all distant interactable objects you can click on in the world
	/// </summary>
	[Serializable]
	[ScriptEventType(new ScriptEvent.ScriptEvents[] { ScriptEvent.ScriptEvents.OnUsed })]
	public abstract class Usable : OnyxBehavior, IPersistentData, IPersistentDataJson
	{
		#region SaveData
		// Load accepts only version 1, so raising this constant without adding a matching case to
		// Load makes saves written at the new version throw when loaded.
		public const int SaveVersion = 1;
		// Fixed identifier returned by GetTypeID for this persistent type; subclasses may override
		// GetTypeID to report their own.
		public static readonly Guid TypeID = new Guid("60f32e9e-e412-48ea-8a0e-a56e1e8f8ec3");
		
		// Holds the version passed to the most recent Load call; marked NonSerialized so it stays
		// out of serialized data.
		[NonSerialized]
		int m_loadVersion;

		[Serializable]
		class PersistentData
		{
			[NonSerialized]
			public int OnUsedCount;
		}


		// Backing store for the saved state; the OnUsedCount property, Save, SaveJson and
		// LoadVersion1 all read or write through this instance.
		[HideInInspector]
		private PersistentData m_persistentUsable = new PersistentData();
		#endregion

		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		public int OnUsedCount
		{
			get { return m_persistentUsable.OnUsedCount; }
			set { m_persistentUsable.OnUsedCount = value; }
		}

		public virtual void PreSave()
		{

		}

		public virtual void PostLoad()
		{

		}

		public virtual bool ShouldSave()
		{
			return true;
		}

		// Writes exactly one int, and LoadVersion1 reads exactly one int back, so any new saved
		// field must be added to both in the same order and under a new version.
		public virtual void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteInt(writer, m_persistentUsable.OnUsedCount);
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonInt(writer, "OnUsedCount", m_persistentUsable.OnUsedCount);
		}

		// Registers with SaveLoadManager before parsing, so the object is registered even when the
		// version check then throws; version 1 reads the single count, and any other value raises
		// an exception.
		public virtual void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
			switch (m_loadVersion)
			{
				case 1:
					{
						LoadVersion1(reader);
						break;
					}
				default:
					// Unsupported save version
					throw new Exception("Invalid version number " + version + " passed into Usable.");
			}
		}

		// Registers this object as loaded at version 1 and reads no values from jsonReader.
		public virtual void LoadJson(JsonTextReader jsonReader)
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
		}

		private void LoadVersion1(BinaryReader reader)
		{
			m_persistentUsable.OnUsedCount = PersistentUtils.ReadInt(reader);
		}

		public enum UseAnimation
		{
			None = 0,
			High = 70,
			Low = 71
		}

		// Extra stand points; null entries are skipped by BaseGetClosestInteractionPoint,
		// HasInteractionObject and the selection gizmos. Defaults to an empty array.
		[Tooltip("Additional points where a user may stand when using the object.")]
		public GameObject[] AdditionalInteractionObjects = new GameObject[0];

		[Tooltip("The animation a user should play when interacting with this object.")]
		public UseAnimation Animation = UseAnimation.High;

		[Tooltip("The audio event list for this usable. If this object is an OCL or TRAP, there should be a specific audio event list that should be used instead of this one.")]
		public UsableAudioEventListGameDataReference UsableAudioEventList = new UsableAudioEventListGameDataReference();

		/// <summary>
		/// The point a user should stand when using the object.
		/// </summary>
		[Tooltip("The point a user should stand when using the object.")]
		public GameObject InteractionObject;

		/// <summary>
		/// Radius object can be used from (if applicable)
		/// </summary>
		public abstract float UsableRadius { get; }

		/// <summary>
		/// Determines how close a party member has to be the InteractionObject before this object is triggered.
		/// </summary>
		public abstract float ArrivalRadius { get; }

		/// <summary>
		/// The type of icon to show on this collider.
		/// </summary>
		[Tooltip("The type of icon to show on this collider.")]
		[Header("Usable Icon")]
		public ColliderIconType IconType;
		// Offsets are multiplied by the collider's size or extents in GetIconWorldPosition, so
		// they are fractions of the collider rather than world units.
		[Range(-4.0f, 4.0f)] public float IconXOffset;
		[Range(-4.0f, 4.0f)] public float IconYOffset;
		[Range(-4.0f, 4.0f)] public float IconZOffset;

		protected Collider2D m_collider2D;
		protected Detectable m_detectable;

		// m_mouseOver is set only when NotifyMouseEnter accepted the hover, while
		// m_mouseOverCollider tracks the raw pointer over the collider or icon; they differ for
		// objects with an icon and for objects that are not clickable.
		protected bool m_mouseOver;
		protected bool m_mouseOverCollider;

		// m_mouseOverAtTime holds the realtime when hover began, and 0 means no tooltip is
		// pending; m_safetyShow is read by RefreshIcon to request the shared safety icon.
		bool m_tooltipActive;
		float m_mouseOverAtTime;
		protected bool m_safetyShow;

		public virtual bool IsUsable
		{
			// All three must hold: detected (or no Detectable), revealed in fog, and the behaviour
			// active and enabled.
			get { return IsDetected && IsRevealedInFog && isActiveAndEnabled; }
		}

		public bool IsDetected
		{
			// True when no Detectable was cached; otherwise mirrors that component's IsDetected.
			get { return !(m_detectable != null && !m_detectable.IsDetected); }
		}

		public virtual bool MustRaycastToHover
		{
			get { return false; }
		}

		/// <summary>
		/// Called by Characters when they reach this Usable
		/// </summary>
		public virtual bool Use(GameObject user)
		{
			// The count is incremented before either event fires, and it is recorded even when
			// neither optional ScriptEvent nor OVS component is present; both are looked up on
			// every call. This base always returns true.
			OnUsedCount++;

			ScriptEvent script = GetComponent<ScriptEvent>();
			if (script) { script.ExecuteScript(ScriptEvent.ScriptEvents.OnUsed); }

			OVS ovs = GetComponent<OVS>();
			if (ovs) { ovs.NotifyEvent(OVSEvent.OnUse); }

			return true;
		}

		/// <summary>
		/// Called by Characters when they right click on this Usable
		/// </summary>
		public virtual bool PrerequisiteAction(GameObject user)
		{
			return false;
		}

		protected virtual bool StopAudioOnUnload { get { return true; } }

		// With StopAudioOnUnload true, the bank is loaded against this gameObject; otherwise it is
		// loaded through the global SoundBank, and only that global case is explicitly unloaded in
		// OnyxDestroy.
		protected override void Preactivate()
		{
			base.Preactivate();
			if (!DataReference.IsNullOrEmpty(UsableAudioEventList))
			{
				if (StopAudioOnUnload)
				{
					UsableAudioEventList.Data.LoadBank(gameObject);
				}
				else
				{
					GameAudioManager.Instance.SoundBank.LoadBank(UsableAudioEventList.Data.SoundBank);
				}
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
		}

		protected override void OnyxStart()
		{
			// A HighlightCharacter is added only when none exists, so a hand-configured one is
			// left untouched.
			if (!GetComponent<HighlightCharacter>())
			{
				var hc = ResourceManager.AddComponent<HighlightCharacter>(gameObject);

				// To be safe, doors should not always highlight
				if (GetComponent<Door>())
				{
					hc.OccludedByScene = true;
				}
			}

			base.OnyxStart();
		}

		// Detaches handlers from the previously cached collider before re-caching, so repeated
		// calls do not subscribe OnColliderHover and OnColliderClick twice. The Detectable cached
		// here feeds IsDetected.
		public override void CacheComponents()
		{
			if (m_collider2D)
			{
				m_collider2D.OnHover -= OnColliderHover;
				m_collider2D.OnClick -= OnColliderClick;
			}

			m_collider2D = GetComponent<Collider2D>();
			if (m_collider2D)
			{
				m_collider2D.OnHover += OnColliderHover;
				m_collider2D.OnClick += OnColliderClick;
			}

			m_detectable = GetComponent<Detectable>();

			base.CacheComponents();
		}

		protected override void OnyxDestroy()
		{
			// Mirrors the global-bank load in Preactivate and is skipped when no GameAudioManager
			// instance exists.
			if (!DataReference.IsNullOrEmpty(UsableAudioEventList) && !StopAudioOnUnload && GameAudioManager.Instance != null)
			{
				GameAudioManager.Instance.SoundBank.UnloadBank(UsableAudioEventList.Data.SoundBank, UsableAudioEventList.Data.UnloadBankDelay);
			}

			if (m_collider2D)
			{
				m_collider2D.OnHover -= OnColliderHover;
				m_collider2D.OnClick -= OnColliderClick;
			}
			base.OnyxDestroy();
		}

		protected override void OnyxEnable()
		{
			// HUD events are subscribed only if the HUD exists at enable time; OnyxDisable removes
			// the same handlers.
			if (InGameHUD.Instance != null) 
			{
				InGameHUD.Instance.OnHighlightChanged += OnHighlightChanged;
				InGameHUD.Instance.OnHudVisibilityChanged.Subscribe(OnHUDVisibilityChanged);
			}

			RefreshIcon();
			base.OnyxEnable();
		}

		protected override void OnyxDisable()
		{
			// Clears hover and the cursor statics before unsubscribing; RefreshIcon(true) then
			// hides any icon, because the onDisable flag blocks showing.
			MouseExitCollider();

			if (InGameHUD.Instance != null) 
			{
				InGameHUD.Instance.OnHighlightChanged -= OnHighlightChanged;
				InGameHUD.Instance.OnHudVisibilityChanged.Unsubscribe(OnHUDVisibilityChanged);
			}

			RefreshIcon(true);

			base.OnyxDisable();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			// Check mouse over
			if (gameObject.layer != LayerUtility.FindLayerValue("Character") && m_collider2D == null)
			{
				bool doesMouseIntersect = DoesMouseIntersect;

				if (IsIconHovered())
				{
					doesMouseIntersect = true;
				}

				if (doesMouseIntersect)
				{
					if (!m_mouseOverCollider)
					{
						MouseEnterCollider();
					}
				}
				else if (m_mouseOverCollider)
				{
					MouseExitCollider();
				}
			}

			// When a hovered object stops being clickable, for example after the cursor mode
			// changes, hover is dropped and the object is recorded as unusable under the cursor.
			// NotifyMouseExit is called explicitly because MouseExitCollider skips it for objects
			// with an icon.
			if (m_mouseOver && !IsClickable)
			{
				MouseExitCollider();
				NotifyMouseExit();

				GameCursor.UnusableUnderCursor = this;
				RefreshIcon();
			}

			// Check click
			if (m_collider2D == null && m_activeIcon == null &&
				m_mouseOver && IsClickable && GameInput.GetControlUp(MappedControl.INTERACT, true))
			{
				if (IsUsable)
				{
					TriggerUse();
				}

				// stop hover
				m_mouseOverAtTime = 0;
			}

			// Example: hover starts at 10.0s with a tooltip delay of 0.5s, so the tooltip fires on
			// the first frame at or after 10.5s; zeroing the timestamp makes it fire once per
			// hover.
			if (m_mouseOver &&
				m_mouseOverAtTime > 0 && Time.realtimeSinceStartup >= m_mouseOverAtTime + UICamera.tooltipDelay)
			{
				m_mouseOverAtTime = 0;

				m_tooltipActive = true;
				OnTooltip(true);
			}
		}

		private void OnHUDVisibilityChanged()
		{
			RefreshIcon();
		}

		private void OnColliderHover(GameObject go, bool over)
		{
			if (over)
			{
				MouseEnterCollider();
			}
			else
			{
				MouseExitCollider();
			}
		}

		private void OnColliderClick(GameObject go)
		{
			// Collider clicks are ignored while this object's icon is shown.
			if (m_activeIcon == null)
			{
				TriggerUse();
			}
		}

		public virtual void TriggerUse()
		{
			// Does not call Use directly; the player character receives the object, and Use runs
			// once a character reaches it.
			GameState.PlayerCharacter.ObjectClicked(this);
		}

		public virtual GameCursor.CursorType GetDesiredCursor()
		{
			// Shows the interact cursor only when the object is usable and a primary party member
			// is selected; otherwise the cursor is normal.
			if (IsUsable && PartyManager.Instance.IsPrimaryPartyMemberSelected())
			{
				return GameCursor.CursorType.Interact;
			}

			return GameCursor.CursorType.Normal;
		}

		public static bool CanClickUsables
		{
			// Static, so it applies to every Usable at once.
			get
			{
				// Active player control
				// If we are targeting, we can't interact with anything
				return UIWindowManager.MouseInputAvailable &&
					   !GameState.PlayerCharacter.IsDragSelecting &&
					   GameCursor.OverrideCharacterUnderCursor == null;
			}
		}

		public virtual bool IsClickable
		{
			get
			{
				// The checks run from cheapest to most expensive; the mouse intersection test runs
				// only for types that set MustRaycastToHover.
				if (GameCursor.CurrentMode != GameCursor.InputMode.Default)
				{
					return false;
				}

				if (InGameUIManager.MouseOverUI)
				{
					return false;
				}

				if (!IsUsable)
				{
					return false;
				}

				if(!CanClickUsables)
				{
					return false;
				}

				// Check if actually under mouse
				if (MustRaycastToHover && !DoesMouseIntersect)
				{
					return false;
				}

				return true;
			}
		}

		private bool DoesMouseIntersect
		{
			get { return GameUtilities.DoesMouseIntersect(gameObject, true); }
		}

		/// <summary>
		/// Mouse is touching me
		/// </summary>
		public void NotifyMouseEnter()
		{
			// When not clickable, the object is recorded as unusable under the cursor instead. The
			// m_mouseOver guard keeps repeated calls from restarting the tooltip timer.
			if (IsClickable)
			{
				if (!m_mouseOver)
				{
					m_mouseOver = true;
					m_mouseOverAtTime = Time.realtimeSinceStartup;

					GameCursor.GenericUnderCursor = gameObject;
					DoMouseOver(true);
				}
			}
			else
			{
				GameCursor.UnusableUnderCursor = this;
			}
		}

		/// <summary>
		/// Mouse has left me
		/// </summary>
		public void NotifyMouseExit()
		{
			// m_mouseOver is cleared unconditionally, but the generic cursor target is cleared
			// only if it still points at this object, so a newer hover target is kept.
			m_mouseOver = false;
			if (GameCursor.GenericUnderCursor == gameObject)
			{
				m_mouseOverAtTime = 0;

				GameCursor.GenericUnderCursor = null;
				DoMouseOver(false);
			}

			if (m_tooltipActive)
			{
				m_tooltipActive = false;
				OnTooltip(false);
			}

			if (GameCursor.UnusableUnderCursor == this)
			{
				GameCursor.UnusableUnderCursor = null;
			}
		}

		public void MouseEnterCollider()
		{
			// Idempotent through m_mouseOverCollider. Objects with an icon get only the
			// DoMouseOverFirstPass hook here; NotifyMouseEnter is not called on that path.
			if (!m_mouseOverCollider)
			{
				m_mouseOverCollider = true;

				if (!HasIcon)
				{
					NotifyMouseEnter();
				}
				else
				{
					DoMouseOverFirstPass(true);
				}

				RefreshIcon();
			}
		}

		public void MouseExitCollider()
		{
			if (m_mouseOverCollider)
			{
				m_mouseOverCollider = false;

				if (!HasIcon)
				{
					NotifyMouseExit();
				}
				else
				{
					DoMouseOverFirstPass(false);
				}

				RefreshIcon();
			}

			// Runs even when the collider was not flagged as hovered, so a stale unusable marker
			// for this object is always cleared.
			if (GameCursor.UnusableUnderCursor == this)
			{
				GameCursor.UnusableUnderCursor = null;
			}
		}

		protected void FireUseAudio()
		{
			if (!DataReference.IsNullOrEmpty(UsableAudioEventList))
			{
				GlobalAudioManager.Instance.PlayEvent(UsableAudioEventList.Data.UsedAudioEvent, gameObject);
			}
		}

		public virtual Vector3 GetClosestInteractionPoint(Vector3 worldPos, float arrivalDistance, GameObject interactor)
		{
			return BaseGetClosestInteractionPoint(worldPos, arrivalDistance, interactor);
		}

		/// <summary>
		/// Base logic for GetClosestInteractionPoint, so child classes can call in their own overrides.
		/// </summary>
		public Vector3 BaseGetClosestInteractionPoint(Vector3 worldPos, float arrivalDistance, GameObject interactor)
		{
			// Starts from the object's own position with an infinite distance, so that position is
			// returned when no interaction objects are set. Later points replace the best only
			// when strictly closer: with InteractionObject at squared distance 4 and two extras at
			// 1 and 1, the first extra wins.
			float nearestDistSqr = Single.MaxValue;
			Vector3 closestPoint = transform.position;
			
			if (InteractionObject != null)
			{
				nearestDistSqr = Onyx.Math.Distance2DSquared(InteractionObject.transform.position, worldPos);
				closestPoint = InteractionObject.transform.position;
			}

			foreach (var obj in AdditionalInteractionObjects)
			{
				if (obj != null)
				{
					float dist = Onyx.Math.Distance2DSquared(obj.transform.position, worldPos);
					if (dist < nearestDistSqr)
					{
						nearestDistSqr = dist;
						closestPoint = obj.transform.position;						
					}
				}
			}

			return closestPoint;
		}

		public virtual void OnTooltip(bool state)
		{
		}

		public virtual void DoMouseOverFirstPass(bool state)
		{
		}

		public virtual void DoMouseOver(bool state)
		{
		}

		public bool IsVisibleInFog
		{
			get
			{
				if (FogOfWar.Instance == null)
				{
					return true;
				}
				// True without fog, when the fog render object is inactive, or when the position
				// is fully visible; IsRevealedInFog below applies the same rules using
				// PointRevealed.
				return ((FogOfWarRender.Instance && FogOfWarRender.Instance.gameObject && !FogOfWarRender.Instance.gameObject.activeInHierarchy) || (FogOfWar.Instance && FogOfWar.Instance.PointFullyVisible(transform.position)));
			}
		}

		public virtual bool IsRevealedInFog
		{
			get
			{
				if (FogOfWar.Instance == null)
				{
					return true;
				}
				return ((FogOfWarRender.Instance && FogOfWarRender.Instance.gameObject && !FogOfWarRender.Instance.gameObject.activeInHierarchy) || (FogOfWar.Instance && FogOfWar.Instance.PointRevealed(transform.position)));
			}
		}

		public virtual bool HasInteractionObject
		{
			get
			{
				// True as soon as any non-null interaction point is found, main or additional.
				if (InteractionObject != null)
				{
					return true;
				}
				foreach (var io in AdditionalInteractionObjects)
				{
					if (io != null)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool HasIcon
		{
			get { return IconType != ColliderIconType.None; }
		}

		protected virtual void OnDrawGizmosSelected()
		{
			// Radii of 0.1 or less are not drawn. 0.7853982 rad is 45 degrees, so cos and sin are
			// both about 0.707 and the label sits on the circle's diagonal.
			if (UsableRadius > 0.1f)
			{
				Gizmos.color = Color.gray;
				GUIHelper.GizmoDrawCircleOnNavMesh(transform.position, UsableRadius);
				Gizmos.color = Color.white;
				GUIHelper.GizmoDrawTextShadowed(GUIHelper.ProjectDownToNav(transform.position + new Vector3(Mathf.Cos(0.7853982f), 0, Mathf.Sin(0.7853982f)) * UsableRadius), "Usable Radius", Color.black);
			}
			if (ArrivalRadius > 0.1f)
			{
				Gizmos.color = Color.cyan;
				// Drawn 0.05 outward, so it stays distinct from the usable circle when both radii
				// are equal.
				GUIHelper.GizmoDrawCircleOnNavMesh(transform.position, ArrivalRadius + 0.05f);
				Gizmos.color = Color.cyan;
				GUIHelper.GizmoDrawTextShadowed(GUIHelper.ProjectDownToNav(transform.position + new Vector3(ArrivalRadius, 0, 0)), "Arrival Radius", Color.black);
			}

			if (InteractionObject != null)
			{
				DrawInteractionObjectLinkGizmo(InteractionObject);
			}

			if (AdditionalInteractionObjects != null)
			{
				for (int i = 0; i < AdditionalInteractionObjects.Length; ++i)
				{
					GameObject obj = AdditionalInteractionObjects[i];
					if (obj != null)
					{
						DrawInteractionObjectLinkGizmo(obj);
					}
				}
			}
		}

		private void DrawInteractionObjectLinkGizmo(GameObject interactionObject)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawLine(gameObject.transform.position, interactionObject.transform.position);
			Gizmos.DrawWireSphere(interactionObject.transform.position, 0.2f);
			GUIHelper.GizmoDrawTextShadowed(interactionObject.transform.position, "Interact Point", Color.black);
		}

		protected virtual void OnHighlightChanged(bool state)
		{
			RefreshIcon();
		}
		
		public void RefreshIcon()
		{
			RefreshIcon(false);
		}
		
		private void RefreshIcon(bool onDisable)
		{
			// Drops a reference to an icon that is already hiding, so the code below creates a new
			// one rather than reusing it.
			if (m_activeIcon && m_activeIcon.Hiding)
			{
				m_activeIcon = null;
			}

			var spriteName = GetDisplayIconSpriteName();
			// When no sprite name is returned, the current icon is left as it is, neither shown
			// nor hidden.
			if (spriteName != null)
			{
				// Only one safety icon exists at a time; this object may claim it only if the slot
				// is empty or already holds its own icon.
				bool shouldShowSafetyIcon = m_safetyShow &&
				                            (UITriggerManager.Instance.SafetyIcon == null ||
				                            UITriggerManager.Instance.SafetyIcon == m_activeIcon);
				bool shouldShowCursorOver = IsIconActive() || m_mouseOverCollider || m_mouseOver ||
				                            shouldShowSafetyIcon || (InGameHUD.Instance &&
				                                                     InGameHUD.Instance.HighlightActive);

				if (shouldShowCursorOver && IsRevealedInFog && isActiveAndEnabled && !onDisable &&
				    IsDetected && InGameHUD.Instance.GetHudFlagVisible(HUDVisibleFlags.InGameUI))
				{
					// Reuses the existing icon by updating its position and content; a new icon is
					// created only when none is held.
					if (m_activeIcon != null)
					{
						m_activeIcon.Set(GetIconWorldPosition(), spriteName, GetIconDisplayName(), this, true);
					}
					else
					{
						m_activeIcon = UITriggerManager.Instance.Show(GetIconWorldPosition(), spriteName, GetIconDisplayName(), this, true);
						if (shouldShowSafetyIcon)
						{
							UITriggerManager.Instance.SafetyIcon = m_activeIcon;
						}
					}
				}
				else if (m_activeIcon != null)
				{
					UITriggerManager.Instance.Hide(m_activeIcon);
					m_activeIcon = null;
				}
			}
		}
		
		private string GetDisplayIconSpriteName()
		{
			return InGameHUD.GetColliderIcon(IconType, IsIconActive());
		}

		protected virtual string GetIconDisplayName()
		{
			return string.Empty;
		}

		protected virtual bool IsIconActive()
		{
			return false;
		}


		// The icon currently shown for this object, or null; it also suppresses click handling in
		// OnyxUpdate and OnColliderClick.
		private UITriggerIcon m_activeIcon = null;
		public bool IsIconHovered()
		{
			return (m_activeIcon && m_activeIcon.IsHovered);
		}

		protected virtual Vector3 GetIconWorldOrigin()
		{
			return transform.position;
		}

		private Vector3 GetIconWorldPosition()
		{
			// A Collider2D scales offsets by full bounds size, a 3D Collider by extents (half
			// size). Example: height 2 with IconYOffset 0.5 raises the icon by 1 with a
			// Collider2D, but by 0.5 with a Collider.
			var origin = GetIconWorldOrigin();

			// Offset calculate
			Vector3 offset = Vector3.one;
			if (m_collider2D != null)
			{
				float height = m_collider2D.Bounds.size.y;
				origin.y += height * IconYOffset;
				float depth = m_collider2D.Bounds.size.z;
				origin.z += depth * IconZOffset;
				origin.x += depth * IconXOffset; // intentionally using z here for offset based on diagonals
			}
			else if (GetComponent<Collider>() != null)
			{
				offset = GetComponent<Collider>().bounds.extents;
				origin.x += offset.x * IconXOffset;
				origin.y += offset.y * IconYOffset;
				origin.z += offset.z * IconZOffset;
			}

			return origin;
		}

		protected virtual void OnDrawGizmos()
		{

			// Editor-side lookup and bounds recalculation, so the yellow sphere matches the
			// runtime position from GetIconWorldPosition.
			if (m_collider2D == null)
			{
				m_collider2D = ComponentUtils.EditorGetComponent<Collider2D>(this);
			}

			if (m_collider2D)
			{
				m_collider2D.CalculateBounds();
			}

			if (IconType != ColliderIconType.None)
			{
				Gizmos.color = Color.yellow;
				Gizmos.DrawSphere(GetIconWorldPosition(), 0.3f);
			}
		}
	}
}
