using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
    public class UILootStashIcon : OnyxBehavior
    {
        public UISprite     Sprite;
        public UIWidget     Background;

        private UITweener[] m_Tween = null;

        // We keep a parent reference in case our manager gets deleted before us, which can happen
        // if the level reloads and this is parented to the UI, which is persistent
        private UILootStashIconManager m_parent = null;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            m_parent = GetComponentInParent<UILootStashIconManager>();
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
            // The tweens fade the sprite out. Once it is fully transparent, the icon deactivates
            // and goes back to the manager for reuse.
            if( Sprite.alpha == 0f )
            {
                End();
            }
        }

        public void Begin( Item item )
        {
            if (m_Tween == null)
            {
                // Tweeners are looked up once, including inactive children, and reused every time
                // the icon is recycled.
                m_Tween = GetComponentsInChildren<UITweener>(true);
            }

            gameObject.SetActive(true);
            InGameHUD.SetWidgetIcon( null, Sprite, item );

            for (int i = 0; i < m_Tween.Length; ++i)
            {
                // Resetting before playing makes a recycled icon fade from the start again, not
                // from where its last fade ended.
                m_Tween[i].ResetToStart();
                m_Tween[i].Play(true);
            }
        }

        public void End()
        {
            gameObject.SetActive(false);
            m_parent.RecycleIcon( this );
        }
    }
}
