/*
 * Creates one portrait setter clone per cached portrait option and, on enable, loads their
 * textures one per frame in a coroutine. The setters are kept in a static list filled in
 * OnyxAwake, so the static RefreshDefaultPortrait can reach them; it selects the portrait matching
 * the active character's gender and race. The static s_initialized flag is cleared on awake and
 * set once every texture is loaded. After that, RefreshDefaultPortrait changes nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.GameData;


namespace Game.UI {
    public class UICharacterCreationPortraitPopulator : UIPopulator {

        public Portrait SelectedPortrait {get;set;}

        /// <summary>
        /// Shared by all instances; each read of m_setters clears and refills this same list from
        /// the calling instance's clones, so the result is not a separate copy.
        /// </summary>
        private static List<UICharacterCreationPortraitSetter> s_setters = new List<UICharacterCreationPortraitSetter>();
        /// <summary>
        /// Created once and reused by every Select over the clones.
        /// </summary>
        private static Func<GameObject, UICharacterCreationPortraitSetter> s_extractPortraitSetter = obj => obj.GetComponent<UICharacterCreationPortraitSetter>();
        private List<UICharacterCreationPortraitSetter> m_setters {
            get {
                s_setters.Clear();
                s_setters.AddRange(m_clones.Select(s_extractPortraitSetter));
                return s_setters;
            }
        }

        private static bool s_initialized = false;

        private CharacterCreationCharacter m_character {
            get {
                return UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter;
            }
        }

        /// <summary>
        /// Loads the portrait cache when the customize manager reports it is needed, then returns
        /// its list; the count decides how many clones OnyxAwake creates.
        /// </summary>
        public static List<string> PortraitOptions {

            get {
                if (UICharacterCustomizeManager.NeedsPortraitCaching) {
                    UICharacterCustomizeManager.LoadPortraitCache();
                }
                return UICharacterCustomizeManager.PortraitOptions;
            }
        }

        public static void RefreshDefaultPortrait() {
            // The index for the character's gender and race serves both as setter position and
            // option position, which relies on clones being in option order.
            int index = UICharacterCustomizeManager.GetPortraitIndexFor((Gender)UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.Gender, (Race)UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.Race);

            //only set the default one directly if we havent loaded yet.
            if (!s_initialized) {
                // Only the matching setter gets its texture ahead of the coroutine, so the default
                // portrait can show before the others have loaded.
                s_setters[(index)].SetPortraitTexture(UICharacterCreationPortraitPopulator.PortraitOptions[(index)], index);
                s_setters[(index)].Set();
            }

        }

        protected override void OnyxAwake() {
            base.OnyxAwake();

            // make one of these for every portrait option we have.
            Populate(PortraitOptions.Count);
            //the clones will appear in the same index order as we passed this array.
            s_setters.Clear();
            // Must run after Populate and before RefreshDefaultPortrait, which indexes this list.
            s_setters.AddRange(m_clones.Select(s_extractPortraitSetter));
            //reset loading.
            s_initialized = false;

            // initialize to the selected appearance
            RefreshDefaultPortrait();
        }

        protected override void OnyxEnable() {
            base.OnyxEnable();
            // Example: with ten options, the coroutine sets one texture, yields, and repeats, so
            // loading is spread over ten frame steps.
            StartCoroutine(LoadPortraits());
        }

        public IEnumerator LoadPortraits() {
            if (!s_initialized) {
                for (int i = 0; i < s_setters.Count; i++) {
                    s_setters[i].SetPortraitTexture(UICharacterCreationPortraitPopulator.PortraitOptions[i], i);
                    //wait for next frame to load the next thing.
                    yield return null;
                }

                s_initialized = true;
            }

            // Once s_initialized is true this call does nothing, and on a later enable the loading
            // loop is skipped as well.
            RefreshDefaultPortrait();
        }
    }
}
