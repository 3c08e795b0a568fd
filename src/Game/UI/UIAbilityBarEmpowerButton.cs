/*
 * Drives the ability bar's empower button. While the selected character can empower and has
 * empower points, each update fades the icon in and spins it, and the background shows the on or
 * off sprite. Otherwise it fades the icon out and shows the off sprite. The hover state from
 * TriggerHover and the cursor mode choose the faster spin, and for animal companions CanEmpower
 * defers to the master.
 */
namespace Game.UI
{
    using Game;
    using Game.GameData;
    using Onyx;
    using UnityEngine;

    public class UIAbilityBarEmpowerButton : UIAbilityBarButton
    {
        private bool m_hovering;
        /// <summary>
        /// These are turns per second: the idle 0.5 gives 180 degrees a second, and the active 1
        /// gives 360.
        /// </summary>
        public float DefaultRotateEffectSpeed = 0.5f;
        public float ActiveRotateEffectSpeed = 1f;

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            // Runs one update first, then snaps alpha fully on or off, so the icon starts at its
            // final visibility rather than its previous value.
            this.OnyxUpdate();
            if (this.ParentSelector.SelectedObject && this.CanEmpower() && (this.ParentSelector.SelectedObject.EmpowerPoints > 0))
            {
                this.IconSprite.alpha = 1f;
            }
            else
            {
                this.IconSprite.alpha = 0f;
            }
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
            if (!GameState.IsLoading)
            {
                if (this.ParentSelector.SelectedObject)
                {
                    UISprite background = this.Background as UISprite;
                    if (this.CanEmpower() && (this.ParentSelector.SelectedObject.EmpowerPoints > 0))
                    {
                        if (this.IconSprite.alpha < 1f)
                        {
                            // Alpha rises by the frame's unscaled delta, so from 0 it reaches 1
                            // after one second of unscaled time.
                            this.IconSprite.alpha = Mathf.Min((float) 1f, (float) (this.IconSprite.alpha + TimeController.UnscaledDeltaTime));
                        }
                        // Spins faster while hovered or while the cursor is in either empowering
                        // mode.
                        if ((this.m_hovering || (GameCursor.CurrentMode == GameCursor.InputMode.Empowering)) || (GameCursor.CurrentMode == GameCursor.InputMode.EmpoweredCasting))
                        {
                            this.IconSprite.transform.Rotate(new Vector3(0f, 0f, (360f * this.ActiveRotateEffectSpeed) * TimeController.UnscaledDeltaTime));
                            background.spriteName = "EmpowerOn";
                        }
                        else
                        {
                            this.IconSprite.transform.Rotate(new Vector3(0f, 0f, (360f * this.DefaultRotateEffectSpeed) * TimeController.UnscaledDeltaTime));
                            background.spriteName = "EmpowerOff";
                        }
                    }
                    else
                    {
                        background.spriteName = "EmpowerOff";
                        if (this.IconSprite.alpha > 0f)
                        {
                            this.IconSprite.alpha = Mathf.Max((float) 0f, (float) (this.IconSprite.alpha - TimeController.UnscaledDeltaTime));
                        }
                    }
                }
            }
        }

        private bool CanEmpower()
        {
            // Only animal companions defer to their master; summoned creatures and ordinary
            // characters use their own CanEmpower flag.
            AIController aiController = this.ParentSelector.SelectedObject.GetComponent<AIController>();
            CharacterStats masterStats = null;
            if (aiController != null)
            {
                if ((aiController.SummonType == AISummonType.AnimalCompanion) || (aiController.SummonType == AISummonType.Summoned))
                {
                    if (aiController.SummonType == AISummonType.AnimalCompanion)
                    {
                        masterStats = ComponentUtils.GetComponent<CharacterStats>(GameUtilities.FindMaster(this.ParentSelector.SelectedObject.gameObject, false));
                    }
                }
            }
            // If no master stats are found, the companion falls back to its own flag.
            return ((masterStats && masterStats.CanEmpower) || (!masterStats && this.ParentSelector.SelectedObject.CanEmpower));
        }

        public override void TriggerHover(bool over)
        {
            base.TriggerHover(over);
            this.m_hovering = over;
        }
    }
}
