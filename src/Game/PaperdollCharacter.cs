using System.Collections;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
    /// <summary>
    /// Allows a model to display one or multiple different models through states
    /// that can support different appearances and equipment.
    /// </summary>
    public class PaperdollCharacter : OnyxBehavior
    {
        /// <summary>
        /// Set by Register. Every load step reads the source's components from it, so Register must
        /// run before any regeneration.
        /// </summary>
        private GameObject m_sourceObject;

        NPCAppearance m_baseNPCAppearance; // Reference to the base character's jointless appearance
        AnimationController m_animationController; // Used to play the Equip animation

        /// <summary>
        /// Only one load runs at a time. Requests made while this is true are queued and started
        /// again from HandlePostGenerate.
        /// </summary>
        private bool m_regenerating; // True if appearance is currently regenerating
        private bool m_equipAnimationRequired; // True if regeneration will need to play an equip transition
        /// <summary>
        /// Set by equipment or slot visibility changes that arrive mid-load. HandlePostGenerate
        /// runs exactly one more regeneration for them, however many arrived.
        /// </summary>
        private bool m_queuedRegenerateRequired; // True if a regeneration is required since regeneration is in progress
        private bool m_queuedEquipAnimationRequired; // True if regeneration required equip transition
        /// <summary>
        /// Raised only while this paperdoll copies the source's items onto itself, so those copies
        /// don't trigger another regeneration.
        /// </summary>
        private bool m_ignoreEquipmentChanged; // True if we should ignore all equipment changes

        private bool m_usingAlternateAppearance; // True if the paperdoll is using an alternate appearance (currently only harmony figurine)
        private GenericAppearance m_alternateAppearance; // Appearance created when swapping to an alternate appearance

        private GameObject m_baseSkeleton;
        private bool m_inCombatStance;
        private Coroutine m_loadCharacterRoutine;

        /// <summary>
        /// Cleared after the first load, so the parent-detach and activate toggle below happens
        /// once per instance.
        /// </summary>
        private bool m_requiresWarmup = true; // use for initial warmup that tags all renderers with the correct layer

        public static int PaperdollLayer
        {
            get
            {
                return LayerMask.NameToLayer("Paperdoll");
            }
        }

        //------------------------------------------------------------------------------
        // OnyxDestroy - Unhook event handling and stop any pending loads
        //------------------------------------------------------------------------------
        protected override void OnyxDestroy()
        {
            // We need to make sure we clean up our event registry
            if (m_sourceObject)
            {
                // Unhooks from the same source components Register hooked into, so the source
                // never calls back into a destroyed paperdoll.
                Equipment sourceEquipment = m_sourceObject.GetComponent<Equipment>();
                if (sourceEquipment)
                {
                    sourceEquipment.OnEquipmentChanged -= HandleOnSourceEquipmentChanged;
                }
                NPCAppearance sourceAppearance = m_sourceObject.GetComponent<NPCAppearance>();
                if (sourceAppearance)
                {
                    sourceAppearance.OnSlotVisibilityChanged.Unsubscribe(OnSlotVisibilityChanged);
                }
            }

            // The load coroutine runs on GameState, not on this object. It must be stopped
            // explicitly, or it keeps running after this object is destroyed.
            StopAnyLoadRoutines();

            base.OnyxDestroy();
        }

        //------------------------------------------------------------------------------
        // OnyxUpdate
        //------------------------------------------------------------------------------
        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
        }

        //------------------------------------------------------------------------------
        // SetInCombatStance
        //------------------------------------------------------------------------------
        public void SetInCombatStance(bool inCombat)
        {
            m_inCombatStance = inCombat;
            SetupAnimController();
        }

        //------------------------------------------------------------------------------
        // Register - Hook up appearance information and event handling
        //------------------------------------------------------------------------------
        public void Register(GameObject source)
        {
            m_sourceObject = source;

            Equipment sourceEquipment = m_sourceObject.GetComponent<Equipment>();
            if (sourceEquipment)
            {
                sourceEquipment.OnEquipmentChanged += HandleOnSourceEquipmentChanged;
            }

            // Cache base NPCAppearance
            m_baseNPCAppearance = GetComponent<NPCAppearance>();

            NPCAppearance sourceAppearance = m_sourceObject.GetComponent<NPCAppearance>();
            if (sourceAppearance)
            {
                sourceAppearance.OnSlotVisibilityChanged.Subscribe(OnSlotVisibilityChanged);
            }
            
            // regenerate on start to make sure equipment populates
            m_equipAnimationRequired = true;
            m_animationController = GetComponent<AnimationController>();
        }

        //------------------------------------------------------------------------------
        // IsRegenerating - Returns true if this Paperdoll's model is regenerating
        //------------------------------------------------------------------------------
        public bool IsRegenerating()
        {
            return m_regenerating;
        }

        //------------------------------------------------------------------------------
        // HandleAlternateModelEnable - Changes the model to the one specified
        //------------------------------------------------------------------------------
        public void HandleAlternateModelEnable(CharacterModelVisualData model)
        {
            if (model == null)
            {
                return;
            }

            // Destroy Base Character's Appearance and Skeleton
            if (m_baseNPCAppearance != null)
            {
                // The base appearance is torn down and disabled, not just hidden, so its
                // regeneration cannot fight the alternate model.
                m_baseNPCAppearance.DestroyAppearance();
                m_baseNPCAppearance.enabled = false;
                if (m_baseSkeleton != null)
                {
                    m_baseSkeleton.SetActive(false);
                }
                else
                {
                    Debug.LogError("Unable to disable base skeleton. It is either null or destroyed!");
                }
            }

            // make sure we have a GenericLoader
            GenericAppearance genericLoader = ResourceManager.GetOrAddComponent<GenericAppearance>(gameObject);
            genericLoader.enabled = true;
            genericLoader.CharacterLayer = PaperdollLayer;
            genericLoader.ModelVisualData = model;

            m_alternateAppearance = genericLoader;
            m_alternateAppearance.Regenerate();
            // Rebinds after Regenerate, so the controller picks up the new model's components.
            SetupAnimController();
            // Set last. HandleAlternateModelDisable does nothing unless this is true.
            m_usingAlternateAppearance = true;
        }
        
        //------------------------------------------------------------------------------
        // HandleAlternateModelEnable - Changes the model based on the specified FormChange
        //------------------------------------------------------------------------------
        public void HandleAlternateModelEnable(ChangeFormEffectGameData formChange)
        {
            if (formChange != null)
            {
                HandleAlternateModelEnable((CharacterModelVisualData) ResourceManager.LoadAsset(formChange.NewFormAppearance, AssetBundleHint.Characters, false));
                // This assumes the cast asset is not null. The model overload returns early on
                // null, leaving m_alternateAppearance unset or stale.
                StatusEffectApplyClear.ChangeFormSetUpAnimator(gameObject, m_alternateAppearance.Model.GetComponent<Animator>(), gameObject.GetAnimator(), formChange, null);
            }
        }

        //------------------------------------------------------------------------------
        // HandleAlternateModelDisable - Reverts to base character model from an alternate model.
        //------------------------------------------------------------------------------
        public void HandleAlternateModelDisable()
        {
            // Only undoes a swap made by HandleAlternateModelEnable. Calling it again is harmless.
            if (!m_usingAlternateAppearance)
            {
                return;
            }

            // Revert back to base Character's Appearance
            if (m_alternateAppearance != null)
            {
                m_alternateAppearance.DestroyAppearance();
                m_alternateAppearance.enabled = false;
            }

            if (m_baseNPCAppearance != null)
            {
                m_baseNPCAppearance.enabled = true;
                m_baseNPCAppearance.Regenerate();

                if (m_baseSkeleton != null)
                {
                    m_baseSkeleton.SetActive(true);
                }
                else
                {
                    Debug.LogError("Unable to enable base skeleton. It is either null or destroyed!");
                }
                StatusEffectApplyClear.ChangeFormRestoreAnimator(GetComponent<AnimationController>(), gameObject.GetAnimator(), m_baseNPCAppearance, true);
            }

            m_usingAlternateAppearance = false;
        }

        //------------------------------------------------------------------------------
        // Reload the tints used for this character
        //------------------------------------------------------------------------------
        public void ReloadTints()
        {
            NPCAppearance src = ComponentUtils.GetComponent<NPCAppearance>(m_sourceObject);
            NPCAppearance dest = ComponentUtils.GetComponent<NPCAppearance>(gameObject);
            MirrorCharacterUtils.CopyAppearance(dest, src);

            if (dest)
            {
                // The tint coroutine is drained in one frame, so tints are fully applied before
                // this method returns.
                IEnumerator tintRoutine = dest.ApplyTints();
                while (tintRoutine.MoveNext())
                {
                }
            }
        }

        //------------------------------------------------------------------------------
        // SetupAnimController - Called when appearance or equipment changes and binds
        // the AnimationController.
        //------------------------------------------------------------------------------
        public void SetupAnimController()
        {
            AnimationController anim = GetComponent<AnimationController>();
            if(anim)
            {
                anim.BindComponents();
                anim.InCombat = m_inCombatStance;
            }
        }

        //------------------------------------------------------------------------------
        // Stops the load character routine if it is currently running. Useful for if you
        // want to be sure we're done with loading the paperdoll character.
        //------------------------------------------------------------------------------
        public void StopAnyLoadRoutines()
        {
            // cancel any pending regenerates
            if (m_loadCharacterRoutine != null)
            {
                // Stopped on GameState because RegenerateAppearance started it there.
                GameState.Instance.StopCoroutine(m_loadCharacterRoutine);
                m_loadCharacterRoutine = null;
                m_regenerating = false;
                if (Paperdoll.Instance && Paperdoll.ActivePaperdollCharacter == this)
                {
                    Paperdoll.s_Camera.gameObject.SetActive(true);
                }
            }
        }

        //------------------------------------------------------------------------------
        // LoadCharacterRoutine - Copies data/appearance from another character
        //------------------------------------------------------------------------------
        public IEnumerator LoadCharacterRoutine()
        {
            // Handy references to appearance components of the new character
            CharacterStats newStats = m_sourceObject.GetComponent<CharacterStats>();
            NPCAppearance newAppearance = m_sourceObject.GetComponent<NPCAppearance>();
            Equipment newEquipment = m_sourceObject.GetComponent<Equipment>();
            Portrait newPortrait = m_sourceObject.GetComponent<Portrait>();

            //Restore default models BEFORE copying 
            // This ensures that copying happens on default models
            HandleAlternateModelDisable();
            yield return null;

            // Handy references to appearance components of base character (us)
            NPCAppearance baseAppearance = GetComponent<NPCAppearance>();
            CharacterStatsMutable stats = GetComponent<CharacterStatsMutable>();

            // don't register ability list yet
            stats.AbilityList.ShouldRegisterAbilitiesWithAbilityManager = false;

            // Determine if we need to recreate the skeleton, usually this will only be false if we are character "0"
            bool recreateSkeleton = (newAppearance.RacialBodyType != baseAppearance.RacialBodyType) || (baseAppearance.gender != newStats.Gender);

            // allow our appearance to be detected by the portrait camera
            baseAppearance.CharacterLayer = PaperdollLayer;

            stats.SetGender(newStats.Gender);
            stats.SetCharacterRace(newStats.CharacterRace);
            stats.SetCharacterSubrace(newStats.CharacterSubrace);
            stats.CopyClassLevelData(newStats);
            stats.SetPersonality(newStats.PersonalityData);

            Portrait paperdollPortrait = ResourceManager.GetOrAddComponent<Portrait>(gameObject);
            if (newPortrait)
            {
                newPortrait.CopyTo(paperdollPortrait);       
            }

            // Equipment is loaded before CopyAppearance so it can use the mirrored items. The
            // ignore flag keeps these writes from starting another regeneration.
            m_ignoreEquipmentChanged = true;
            MirrorCharacterUtils.LoadEquipment(gameObject, newEquipment.CurrentItems);
            MirrorCharacterUtils.LoadProps(gameObject, newEquipment);
            m_ignoreEquipmentChanged = false;

            MirrorCharacterUtils.CopyAppearance(baseAppearance, newAppearance); 

            // Regenerate the New skeleton based on the information from the discovered classType and Dyes
            // Skip destroying the old skeleton if we match the skeleton the appearance will create
            AnimationBoneMapper mapper = GetComponent<AnimationBoneMapper>();
            mapper.ClearAll();

            if (recreateSkeleton)
            {
                Transform oldSkeleton = GameUtilities.FindSkeletonTransform(gameObject);
                if (oldSkeleton != null)
                {
                    oldSkeleton.name = "old_skel";
                    // Destroyed immediately, not deferred, so FindSkeletonTransform and the
                    // generate step never see two skeletons in the same frame.
                    ResourceManager.DestroyGameObjectImmediate(oldSkeleton.gameObject);
                }
                Animator anim = GetComponent<Animator>();
                if (anim) //done to prevent a potential mismatch error in the animator when copying a paperdoll.
                {
                    // The Animator is removed along with the old skeleton. Keeping it could cause
                    // a bone mismatch on the new skeleton.
                    ResourceManager.DestroyComponentImmediate(anim);
                }
            }

            var watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            // Generation is spread over frames. The routine steps until about 5 ms have passed,
            // then yields. For example, 12 ms of work spans roughly three frames.
            var generateRoutine = baseAppearance.GenerateRoutine();
            var running = true;
            while (running)
            {
                try
                {
                    running = generateRoutine.MoveNext();
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                    // An exception does not end the loop. It keeps stepping the same enumerator,
                    // so a routine that keeps throwing never finishes.
                    running = true;
                }

                if (watch.ElapsedMilliseconds > 5f)
                {
                    yield return null;
                    watch.Restart();
                }
            }


            //needed to get the skeleton to update before calling GetBone() next. 
            Animator anim1 = GetComponent<Animator>();
            if (anim1)
            {
                // Unscaled time keeps the preview animating when the game's time scale is zero.
                anim1.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
            yield return null;

            SetupAnimController();
            
            // Equipment is loaded a second time after the new skeleton exists, so items attach to
            // the bones it created. Each load is guarded separately so props still load if
            // equipment fails.
            m_ignoreEquipmentChanged = true;
            try
            {
                MirrorCharacterUtils.LoadEquipment(gameObject, newEquipment.CurrentItems);
            }
            catch(System.Exception ex)
            {
                Debug.LogException(ex);
            }
            try
            {
                MirrorCharacterUtils.LoadProps(gameObject, newEquipment);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            m_ignoreEquipmentChanged = false;

            //needed to have the combat animationcontroller behave
            SetupAnimController();

            // Apply paperdoll layer before activating again as a simple way to avoid 
            // transient frame tagging as the default Character layer before getting tagged 
            // as Layer3 - this frame was registered by ClothCamera and caused some issues
            // with the portrait rendering.
            Paperdoll.SetPaperdollLayer(this.gameObject);

            if (m_requiresWarmup)
            {
                // Hack here to force our paperdoll to only render on the paperdoll layer. 
                // This is required to get around an issue with the Clear models gameobjects without the 
                // Character layer. To get around, disable and re-enable with parent set to null.
                m_requiresWarmup = false;
                Transform oldParent = transform.parent;
                // Detaching from the parent lets the SetActive toggle take effect even when a
                // parent is inactive. The object ends inactive, then is reparented.
                transform.parent = null;
                gameObject.SetActive(true);
                gameObject.SetActive(false);
                transform.parent = oldParent;
            }

            // This is a shared static buffer, cleared before and after use so no renderer
            // references linger between calls.
            s_allRenderers.Clear();
            GetComponentsInChildren(true, s_allRenderers);

            for (int i = 0; i < s_allRenderers.Count; i++)
            {
                s_allRenderers[i].lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            }

            s_allRenderers.Clear();

            // Cleared before HandlePostGenerate, because that call may start a new coroutine and
            // store it here.
            m_loadCharacterRoutine = null;

            HandlePostGenerate();
        }
        
        //------------------------------------------------------------------------------
        // RegenerateAppearance - Regenerate the paperdoll appearance
        //------------------------------------------------------------------------------
        public void RegenerateAppearance(bool withCoroutine)
        {
            if (m_regenerating)
            {
                // Queue up regeneration if it's already updating
                m_queuedRegenerateRequired = true;
                return;
            }
            
            // Equip requests queued during the previous load carry into this one. OR keeps any
            // request already pending.
            m_equipAnimationRequired |= m_queuedEquipAnimationRequired;
            m_regenerating = true;
            m_queuedRegenerateRequired = false;
            m_queuedEquipAnimationRequired = false;

            if (Paperdoll.Instance && Paperdoll.ActivePaperdollCharacter == this)
            {
                // The paperdoll camera is off while the model is rebuilt. HandlePostGenerate turns
                // it back on.
                Paperdoll.s_Camera.gameObject.SetActive(false);
            }

            if (withCoroutine)
            {
                m_loadCharacterRoutine = GameState.Instance.StartCoroutine(LoadCharacterRoutine());
            }
            else
            {
                // The synchronous path drains every yield in one frame. It finishes, including
                // HandlePostGenerate, before returning.
                IEnumerator loadRoutine = LoadCharacterRoutine();
                while (loadRoutine.MoveNext())
                {
                }
            }
        }

        //------------------------------------------------------------------------------
        // HandleOnSourceEquipmentChanged - Event called when Equipment on source changes.
        //------------------------------------------------------------------------------
        void HandleOnSourceEquipmentChanged(GameObject sender, EquipmentChangedEventArgs e)
        {
            // This flag can be set during regeneration. 
            if (m_ignoreEquipmentChanged)
            {
                return;
            }

            // Form-change equips are handled by the alternate-model path, not by regeneration.
            if (e.IsChangeFormEquip)
            {
                return;
            }

            if (m_regenerating)
            {
                // set flags to regenerate after appearance is complete
                m_queuedRegenerateRequired = true;
                // A later queued change overwrites this flag rather than OR-ing it, so only the
                // last change's animation need is kept.
                m_queuedEquipAnimationRequired = EquippableIsCannotSheatheWeapon(e.NewEquippable);
                if (m_inCombatStance)
                {
                    // In combat stance, taking off a weapon also plays the equip transition, not
                    // only putting one on.
                    m_queuedEquipAnimationRequired |= EquippableIsWeapon(e.NewEquippable) || EquippableIsWeapon(e.OldEquippable);
                }

                return;
            }
         
            m_equipAnimationRequired = EquippableIsCannotSheatheWeapon(e.NewEquippable);
            if (m_inCombatStance)
            {
                m_equipAnimationRequired |= EquippableIsWeapon(e.NewEquippable) || EquippableIsWeapon(e.OldEquippable);
            }

            RegenerateAppearance(true);
        }

        //------------------------------------------------------------------------------
        // HandlePostGenerate - Event called when appearance has been generated
        //------------------------------------------------------------------------------
        private void HandlePostGenerate()
        {
            if (m_equipAnimationRequired)
            {
                // This needs m_animationController from Register. Without a Register call it would
                // be null here.
                m_animationController.PlayEquip();
                m_equipAnimationRequired = false;
            }

            // Cleared before checking the queue, so the RegenerateAppearance call below is not
            // itself queued.
            m_regenerating = false;

            if (Paperdoll.Instance && Paperdoll.ActivePaperdollCharacter == this)
            {
                Paperdoll.s_Camera.gameObject.SetActive(true);
            }

            if (m_queuedRegenerateRequired)
            {
                RegenerateAppearance(true);
            }
        }

        //------------------------------------------------------------------------------
        // OnSlotVisibilityChanged - Event fired when the Npc Appearance's slot visibility changes
        //------------------------------------------------------------------------------
        void OnSlotVisibilityChanged( EquipmentSlot slot)
        {
            RegenerateAppearance(true);
        }

        /// <summary>
        /// Test to see if an item is a weapon and if we cannot sheath it. This will force an animation 
        /// transition from the weapon back to an unequipped animation.
        /// </summary>
        /// <param name="equippable">Equippable item to test.</param>
        /// <returns>True if the item is a weapon and we cannot sheath.</returns>
        private bool EquippableIsCannotSheatheWeapon(Equippable equippable)
        {
            bool ret = false;
            if (equippable != null)
            {
                if (equippable.PermittedEquipmentSlot == PermittedEquipmentSlot.PrimaryWeaponOnly || equippable.PermittedEquipmentSlot == PermittedEquipmentSlot.SecondaryWeaponOnly || equippable.PermittedEquipmentSlot == PermittedEquipmentSlot.BothPrimaryAndSecondary || equippable.PermittedEquipmentSlot == PermittedEquipmentSlot.AnyWeapon)
                {
                    // Only weapon-slot items can force the transition. A non-weapon marked
                    // CannotSheathe still returns false.
                    ret = equippable.EquippableGameData.CannotSheathe;
                }
            }

            return ret;
        }
        
        /// <summary>
        /// Test to see if an item is a weapon
        /// </summary>
        /// <param name="equippable">Equippable item to test.</param>
        /// <returns>True if the item is a weapon.</returns>
        private bool EquippableIsWeapon(Equippable equippable)
        {
            if (equippable != null)
            {
                if (equippable.PermittedEquipmentSlot == PermittedEquipmentSlot.PrimaryWeaponOnly || equippable.PermittedEquipmentSlot == PermittedEquipmentSlot.SecondaryWeaponOnly || equippable.PermittedEquipmentSlot == PermittedEquipmentSlot.BothPrimaryAndSecondary || equippable.PermittedEquipmentSlot == PermittedEquipmentSlot.AnyWeapon)
                {
                    return true;
                }
            }

            return false;
        }

        private static System.Collections.Generic.List<Renderer> s_allRenderers = new System.Collections.Generic.List<Renderer>();
    }
}
