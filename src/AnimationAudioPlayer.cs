/*
 * Plays a character's animation-driven sounds: named animation events, footsteps chosen by ground
 * material, armour foley on jostle, parry sounds, and entry and exit sounds for AI events.
 * SetAnimationAudioData fills four lookup tables from an event list. By default that list comes
 * from the character's stats, or else from its creature type. The animation controller's events
 * are subscribed on awake, removed on destroy, and answered by looking up those tables. Footsteps
 * set a movement-type parameter and the data setup sets a gender parameter on the global audio
 * manager. The list's sound bank is loaded at preactivation or through LoadBank and UnloadBank.
 */
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game;
using Game.GameData;

[RequireComponent(typeof(AudioEmitter))]
[RequireComponent(typeof(AnimationController))]
public class AnimationAudioPlayer : OnyxBehavior
{
    /// <summary>
    /// Cast to float for the movement-type audio parameter, so declaration order gives the values
    /// Run 0, Slog 1, Stealth 2, Walk 3; reordering the members changes what the audio side
    /// receives.
    /// </summary>
    public enum FootstepType
    {
        Run,
        Slog,
        Stealth,
        Walk
    }

    private CharacterStats m_stats;
    private Equipment m_equipment;
    private AnimationController m_animationController;
    /// <summary>
    /// The list the tables were built from, and the source of the sound bank that is loaded and
    /// unloaded.
    /// </summary>
    private AnimationAudioEventListGameData m_audioEventList;
    /// <summary>
    /// Keyed by animation event name and looked up with the string form of each audio event's
    /// sender.
    /// </summary>
    private Dictionary<string, AnimationAudioItem> m_animationAudioEvents = new Dictionary<string, AnimationAudioItem>();
    /// <summary>
    /// These tables hold at most one item per enum key; later duplicates in the data are dropped
    /// with a warning.
    /// </summary>
    private Dictionary<AnimationAIAudioEventType, AnimationAIAudioItem> m_animationAIAudioEvents = DictionaryHelper.CreateWithEnumKey<AnimationAIAudioEventType, AnimationAIAudioItem>();
    private Dictionary<GroundMaterialType, FootstepAudioItem> m_footstepAudioEvents = DictionaryHelper.CreateWithEnumKey<GroundMaterialType, FootstepAudioItem>();
    private Dictionary<ArmorMaterial, FoleyAudioItem> m_foleyAudioEvents = DictionaryHelper.CreateWithEnumKey<ArmorMaterial, FoleyAudioItem>();
    //-----------------------------------------------------------------
    public void Reinitialize()
    {
        // The tables must be emptied first because SetAnimationAudioData only adds entries and
        // treats any key already present as a duplicate; without clearing, the old entries would
        // stay and the new ones would only log warnings.
        m_audioEventList = null;
        m_animationAudioEvents.Clear();
        m_animationAIAudioEvents.Clear();
        m_footstepAudioEvents.Clear();
        m_foleyAudioEvents.Clear();
        Initialize();
    }

    //-----------------------------------------------------------------
    public override void CacheComponents()
    {
        base.CacheComponents();
        // Any of these may be missing; stats and equipment are checked before use, so a character
        // without them gets the empty list or no foley.
        m_stats = GetComponent<CharacterStats>();
        m_equipment = GetComponent<Equipment>();
        m_animationController = GetComponent<AnimationController>();
    }

    //-----------------------------------------------------------------
    protected override void InitializeDefaultValues()
    {
        base.InitializeDefaultValues();
        // Builds the tables from the default data; GetDefaultAnimationAudioData falls back to the
        // empty list when m_stats is not cached.
        Initialize();
    }

    //-----------------------------------------------------------------
    protected override void Preactivate()
    {
        base.Preactivate();
        // The list loads its own bank for this object, only when there is usable data.
        if (DataObject.IsNullOrEmpty(m_audioEventList) == false)
        {
            m_audioEventList.LoadBank(gameObject);
        }
    }

    //-----------------------------------------------------------------
    protected override void OnyxAwake()
    {
        base.OnyxAwake();
        if (m_animationController != null)
        {
            // Handlers are hooked on awake and removed in OnyxDestroy, so a destroyed player no
            // longer answers the controller's events.
            m_animationController.OnEventAudio += anim_OnEventAudio;
            m_animationController.OnEventFootstep += anim_OnEventFootstep;
            m_animationController.OnEventJostle += anim_OnEventJostle;
            m_animationController.OnEventParry += anim_OnEventParry;
        }
    }

    //-----------------------------------------------------------------
    protected override void OnyxDestroy()
    {
        if (m_animationController != null)
        {
            m_animationController.OnEventAudio -= anim_OnEventAudio;
            m_animationController.OnEventFootstep -= anim_OnEventFootstep;
            m_animationController.OnEventJostle -= anim_OnEventJostle;
            m_animationController.OnEventParry -= anim_OnEventParry;
        }
        base.OnyxDestroy();
    }

    //-----------------------------------------------------------------
    public void PlayAIEventEnter(Game.GameData.AnimationAIAudioEventType eventType)
    {
        // An event type with no data entry plays nothing.
        if (m_animationAIAudioEvents.ContainsKey(eventType) == true)
        {
            Game.GameData.DelayedSoundEvent delayedEvent = m_animationAIAudioEvents[eventType].EnterAudioEvent;
            Onyx.SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvent(delayedEvent, gameObject);
        }
    }

    //-----------------------------------------------------------------
    public void PlayAIEventExit(Game.GameData.AnimationAIAudioEventType eventType)
    {
        if (m_animationAIAudioEvents.ContainsKey(eventType) == true)
        {
            Game.GameData.DelayedSoundEvent enterDelayedEvent = m_animationAIAudioEvents[eventType].EnterAudioEvent;
            // The enter event's delayed sound is cancelled first, so an enter sound still waiting
            // on its delay does not play after the exit sound.
            Onyx.SingletonBehavior<GlobalAudioManager>.Instance.CancelDelayedEvent(enterDelayedEvent.AudioEvent, gameObject);

            Game.GameData.DelayedSoundEvent exitDelayedEvent = m_animationAIAudioEvents[eventType].ExitAudioEvent;
            Onyx.SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvent(exitDelayedEvent, gameObject);
        }
    }

    //-----------------------------------------------------------------
    void anim_OnEventAudio(object sender, System.EventArgs e)
    {
        // The sender's string form is the key, so it must match the AnimationEvent names in the
        // data exactly.
        if (m_animationAudioEvents.ContainsKey(sender.ToString()) == true)
        {
            string soundEvent = m_animationAudioEvents[sender.ToString()].AnimationAudioEvent;
            Onyx.SingletonBehavior<GlobalAudioManager>.Instance.PlayEvent(soundEvent, gameObject);
        }
    }
    //-----------------------------------------------------------------
    void anim_OnEventJostle(object sender, System.EventArgs e)
    {
        // Foley follows the chest item's armour material; no equipment, no chest item, no armour
        // component or an unmapped material means no sound.
        if (m_equipment != null && m_equipment.CurrentItems != null && m_equipment.CurrentItems.Chest != null)
        {
            Game.GameData.ArmorComponent armor = m_equipment.CurrentItems.Chest.GetArmorComponent();

            if (armor != null)
            {
                if (m_foleyAudioEvents.ContainsKey(armor.ArmorMaterial) == true)
                {

                    string soundEvent = m_foleyAudioEvents[armor.ArmorMaterial].FoleyAudioEvent;
                    Onyx.SingletonBehavior<GlobalAudioManager>.Instance.PlayEvent(soundEvent, gameObject);
                }

            }
        }
    }
    //-----------------------------------------------------------------
    void anim_OnEventFootstep(object sender, System.EventArgs e)
    {
        // The material is looked up first, so an unmapped ground plays nothing and leaves the
        // movement parameter untouched.
        GroundMaterialType groundMaterial = FindCurrentMaterial();

        if (m_footstepAudioEvents.ContainsKey(groundMaterial) == true)
        {
            // The movement type is set on this object before the footstep plays, so the event sees
            // the current gait.
            SetFootstepType();

            string soundEvent = m_footstepAudioEvents[groundMaterial].FootstepAudioEvent;
            Onyx.SingletonBehavior<GlobalAudioManager>.Instance.PlayEvent(soundEvent, gameObject);
        }
    }
    //-----------------------------------------------------------------
    void anim_OnEventParry(object sender, System.EventArgs e)
    {
        // An explicit cast, so any sender that is not a Weapon throws.
        Weapon parriedWeapon = (Weapon)sender;

        WeaponAudioManager.Instance.PlayParry(parriedWeapon, gameObject);
    }
    //-----------------------------------------------------------------
    public Game.GameData.AnimationAudioEventListGameData GetDefaultAnimationAudioData()
    {
        // Order of preference is the stats' own animation audio data, then the creature type's
        // list; both need the character stats data to be present, and every other case gets the
        // shared empty list.
        if (m_stats != null && DataReference.IsNullOrEmpty(m_stats.CharacterStatsData) == false)
        {
            if (DataObject.IsNullOrEmpty(m_stats.AnimationAudioData) == false)
            {
                return m_stats.AnimationAudioData;
            }
            else if (DataObject.IsNullOrEmpty(m_stats.CharacterStatsData.CreatureTypeGD) == false &&
                DataObject.IsNullOrEmpty(m_stats.CharacterStatsData.CreatureTypeGD.AnimationAudioEventList) == false)
            {
                return m_stats.CharacterStatsData.CreatureTypeGD.AnimationAudioEventList;
            }
        }

        return AnimationAudioEventListGameData.Empty;
    }
    //-----------------------------------------------------------------
    public void SetAnimationAudioData(AnimationAudioEventListGameData animationAudioEventList)
    {
        // Stored even when empty, in which case LoadBank and UnloadBank do nothing.
        m_audioEventList = animationAudioEventList;

        if (m_stats != null)
        {
            // Sets the gender parameter on this object: 1 for a female character, 0 for any other
            // gender.
            SingletonBehavior<GlobalAudioManager>.Instance.SetParameter(SingletonBehavior<GameAudioManager>.Instance.settingsData.FoleySettingsAudioComponent.Gender, (float)(m_stats.Gender == Gender.Female ? 1 : 0), gameObject);
        }

        if (DataObject.IsNullOrEmpty(m_audioEventList) == false)
        {
            if (m_audioEventList.AnimationAudioEvents != null)
            {
                foreach (AnimationAudioItem item in m_audioEventList.AnimationAudioEvents)
                {
                    // The first entry wins: for two items with the same event name, the second is
                    // skipped and only logged.
                    if (m_animationAudioEvents.ContainsKey(item.AnimationEvent) == false)
                    {
                        m_animationAudioEvents.Add(item.AnimationEvent, item);
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("Duplicate animation audio event " + item.AnimationEvent + " found on " + gameObject.name);
                    }
                }
            }

            if (m_audioEventList.AnimationAIAudioEvents != null)
            {
                foreach (AnimationAIAudioItem item in m_audioEventList.AnimationAIAudioEvents)
                {
                    if (m_animationAIAudioEvents.ContainsKey(item.AnimationAIAudioEventType) == false)
                    {
                        m_animationAIAudioEvents.Add(item.AnimationAIAudioEventType, item);
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("Duplicate animation AI audio event + " + item.AnimationAIAudioEventType.ToString() + " found on " + gameObject.name);
                    }
                }
            }

            if (m_audioEventList.FootstepAudioEvents != null)
            {
                foreach (FootstepAudioItem item in m_audioEventList.FootstepAudioEvents)
                {
                    if (m_footstepAudioEvents.ContainsKey(item.GroundMaterialType) == false)
                    {
                        m_footstepAudioEvents.Add(item.GroundMaterialType, item);
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("Duplicate footstep audio event " + item.GroundMaterialType.ToString() + " found on " + gameObject.name);
                    }
                }
            }

            if (m_audioEventList.FoleyAudioEvents != null)
            {
                foreach (FoleyAudioItem item in m_audioEventList.FoleyAudioEvents)
                {
                    if (m_foleyAudioEvents.ContainsKey(item.ArmorMaterialType) == false)
                    {
                        m_foleyAudioEvents.Add(item.ArmorMaterialType, item);
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("Duplicate foley audio event " + item.ArmorMaterialType.ToString() + " found on " + gameObject.name);
                    }
                }
            }
        }
    }

    //-----------------------------------------------------------------
    public void LoadBank()
    {
        if (DataObject.IsNullOrEmpty(m_audioEventList) == false)
        {
            // Load and unload use the same object and the list's bank, so they match only while
            // m_audioEventList is not replaced between them.
            AudioEventListGameData.LoadBank(gameObject, m_audioEventList.SoundBank);
        }
    }

    //-----------------------------------------------------------------
    public void UnloadBank()
    {
        if (DataObject.IsNullOrEmpty(m_audioEventList) == false)
        {
            AudioEventListGameData.UnloadBank(gameObject, m_audioEventList.SoundBank);
        }
    }

    //-----------------------------------------------------------------
    private void Initialize()
    {
        SetAnimationAudioData(GetDefaultAnimationAudioData());
    }
    //-----------------------------------------------------------------
    private GroundMaterialType FindCurrentMaterial()
    {
        if (FootstepMapLoader.Instance == null)
        {
            return GroundMaterialType.Default;
        }
        else
        {
            // The ground lookup receives the local position, which equals the world position only
            // for an object with no parent.
            return Game.FootstepMapLoader.Instance.GetMaterialAtPoint(transform.localPosition);
        }
    }
    //-----------------------------------------------------------------
    private void SetFootstepType()
    {
        // Run is the default, kept when there is no Mover or none of the checks hold. The checks
        // go in priority order, slogging before stealth before walking, so a slogging character in
        // stealth sends Slog.
        FootstepType footstepType = FootstepType.Run;
        Mover mover = GetComponent<Mover>();
        if (mover)
        {
            if (mover.Slogging)
            {
                footstepType = FootstepType.Slog;
            }
            else if (Game.Stealth.IsInStealthMode(gameObject, false))
            {
                footstepType = FootstepType.Stealth;
            }
            else if (mover.IsWalking)
            {
                footstepType = FootstepType.Walk;
            }
        }
        SingletonBehavior<GlobalAudioManager>.Instance.SetParameter(SingletonBehavior<GameAudioManager>.Instance.settingsData.FoleySettingsAudioComponent.MovementType, (float)footstepType, gameObject);
    }

    //-----------------------------------------------------------------
    public string GetDebugText()
    {
        // Reports the material the next footstep would use at the current position.
        return "Ground Material - " + FindCurrentMaterial().ToString();
    }
}
