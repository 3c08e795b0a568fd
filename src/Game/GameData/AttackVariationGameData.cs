namespace Game.GameData
{
    /// <summary>
    /// Game design data for a character's attack. Used for character data and weapon data.
    /// </summary>
    public class AttackVariationGameData : Onyx.GameDataObject
    {
        /// <summary>
        /// Type ID for this data class, in GUID text form.
        /// </summary>
        public const string DataTypeID = "de020420-ff0d-4952-bffb-ed6804c8a046";
        public const string BundleName = "attacks";

        public AttackVariationComponent AttackVariationComponent
        {
            get;
            private set;
        }

        /// <summary>
        /// Public constructor
        /// </summary>
        public AttackVariationGameData()
        {

        }

        /// <summary>
        /// A shared empty attack animation.
        /// </summary>
        public static AttackVariationGameData Empty
        {
            get
            {
                // Created on first use and shared by all callers, so it must not be modified.
                if (s_empty == null)
                {
                    s_empty = new AttackVariationGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }
        private static AttackVariationGameData s_empty;

        /// <summary>
        /// The attack index, as also found in the Character prefab
        /// </summary>
        public int Index
        {
            get
            {
                return AttackVariationComponent.Index;
            }
        }

        public AttackVariationHitTimeEntry[] PerControllerInformation
        {
            get
            {
                return AttackVariationComponent.PerControllerInformation;
            }
        }

        /// <summary>
        /// Assign component links after all components are created
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            AttackVariationComponent = GetComponent(typeof(AttackVariationComponent)) as AttackVariationComponent;
            if (AttackVariationComponent == null)
            {
                // The Empty component keeps Index and PerControllerInformation from throwing when
                // the component is missing.
                AttackVariationComponent = Game.GameData.AttackVariationComponent.Empty;
            }
        }

        /// <summary>
        /// Returns the amount of time that needs to pass before we can do the actual hit in this animation.
        /// </summary>
        /// <param name="source">Source name to give to pre-hit duration debug warning.</param>
        /// <returns>Time before we can trigger the main hit of this attack.</returns>
        public float GetDefaultPreHitDuration(string source)
        {
            // "default" is the entry name used when no specific controller is known.
            return GetPreHitDuration("default", source);
        }

        /// <summary>
        /// Returns the amount of time that needs to pass before we can do the actual hit in this animation.
        /// </summary>
        /// <param name="character">The character that will be attacking.</param>
        /// <param name="source">Source name to give to pre-hit duration debug warning.</param>
        /// <returns>Time before we can trigger the main hit of this attack.</returns>
        public float GetPreHitDuration(UnityEngine.GameObject character, string source)
        {
            if (character == null)
            {
                // With no character, the "default" entry is used.
                return GetDefaultPreHitDuration(source);
            }

            AnimationController animController = character.GetComponent<AnimationController>();
            if (animController != null && animController.IsInitialized)
            {
                if (animController.AnimPlayer.DefaultController != null)
                {
                    return GetPreHitDuration(animController.AnimPlayer.DefaultController.name, source);
                }
                else
                {
                    return GetDefaultPreHitDuration(source);
                }
            }
            // A missing or uninitialized AnimationController gives 0 rather than the default
            // entry's value.
            return 0.0f;
        }

        /// <summary>
        /// Returns the amount of time that needs to pass before we can do the actual hit in this animation.
        /// </summary>
        /// <param name="animController">The name of the animController we'll be attacking from.</param>
        /// /// <param name="source">Source name to give to pre-hit duration debug warning.</param>
        /// <returns>Time before we can trigger the main hit of this attack.</returns>
        public float GetPreHitDuration(string animController, string source)
        {
            // With no per-controller data at all, this returns 0 with no warning.
            if (PerControllerInformation == null)
            {
                return 0.0f;
            }

            var entry = GetHitTimeEntry(animController);
            if (entry != null)
            {
                return entry.PreHitDuration;
            }

            // A missing entry for this controller warns and returns 1.0 instead.
            UIDebug.LogOnceOnlyWarning( "Animation Controller '" + animController + "' does not have attack variation '" + DebugName + "'. You either need to export the Attack Variations data, or use a different variation on '" + source + "'.", UIDebug.Department.Design, 10.0f );
            return 1.0f;
        }

        /// <summary>
        /// Returns whether the attack variation supports looping on the animator specified
        /// </summary>
        /// <param name="character">Character for attack</param>
        /// <param name="source">Source name to give to the supports looping</param>
        /// <returns>True iff the animation supports looping</returns>
        public bool GetSupportsLooping(UnityEngine.GameObject character, string source)
        {
            if (character == null)
            {
                return GetSupportsLooping("default", source);
            }

            AnimationController animController = character.GetComponent<AnimationController>();
            if (animController != null && animController.IsInitialized)
            {
                if (animController.AnimPlayer.DefaultController != null)
                {
                    return GetSupportsLooping(animController.AnimPlayer.DefaultController.name, source);
                }
                else
                {
                    return GetSupportsLooping("default", source);
                }
            }
            // Same fallback order as GetPreHitDuration, but an unusable controller gives false.
            return false;
        }

        /// <summary>
        /// Returns whether the attack variation supports looping on the animator specified
        /// </summary>
        /// <param name="animController">Name of the Animator controller used for attack</param>
        /// /// <param name="source">Source name to give to the supports looping</param>
        /// <returns>True iff the animation supports looping</returns>
        public bool GetSupportsLooping(string animController, string source)
        {
            if (PerControllerInformation == null)
            {
                // Without per-controller data nothing loops.
                return false;
            }

            var entry = GetHitTimeEntry(animController);
            if (entry != null)
            {
                return entry.SupportsLooping;
            }

            UIDebug.LogOnceOnlyWarning("Animation Controller '" + animController + "' does not have attack variation '" + DebugName + "'. You either need to export the Attack Variations data, or use a different variation on '" + source + "'.", UIDebug.Department.Design, 10.0f);
            return false;
        }

        /// <summary>
        /// Finds the hit time for the controller.
        /// </summary>
        /// <param name="animController">The name of the animation controller you want to check for</param>
        /// <returns>The matching AttackVariationHitTimeEntry, or null if nothing is found.</returns>
        private AttackVariationHitTimeEntry GetHitTimeEntry(string animController)
        {
            // Any name starting with "default_", in any case, shares the single "default" entry.
            // For example, "Default_Human" becomes "default". animController must be non-null.
            if (animController.StartsWith("default_", System.StringComparison.OrdinalIgnoreCase))
            {
                animController = "default";
            }

            // This is a linear scan, and the first matching ControllerName wins if names repeat.
            for (int i = 0; i < PerControllerInformation.Length; ++i)
            {
                if (Onyx.StringUtility.EqualOrdinal(PerControllerInformation[i].ControllerName, animController, true))
                {
                    return PerControllerInformation[i];
                }
            }

            return null;
        }
    }

} // Game.GameData
