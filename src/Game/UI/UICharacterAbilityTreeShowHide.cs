/*
 * Shows or hides ShowHideObjects depending on whether the UITree beneath has any active children.
 * Each tree reposition hides them all when ActiveChildCount is zero and shows them otherwise,
 * while a remove-all shows them all. The tree is looked up once on awake, so a tree added later is
 * not tracked.
 */
using UnityEngine;

using Onyx;

using Game.GameData;

namespace Game.UI
{
    public class UICharacterAbilityTreeShowHide : OnyxBehavior
    {
        [Tooltip("Will hide these objects if the child tree is empty.")]
        public GameObject[] ShowHideObjects = new GameObject[2];

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            // GetComponentInChildren also checks this GameObject itself.
            UITree uiTree = gameObject.GetComponentInChildren<UITree>();
            if (uiTree)
            {
                uiTree.OnReposition.Subscribe(HandleShowHide);
                uiTree.OnRemoveAll.Subscribe(HandleShow);
            }
        }

        private void HandleShow(UITree tree, GameObject treeObject)
        { 
            for (int i = 0; i < ShowHideObjects.Length; ++i)
            {
                ShowHideObjects[i].SetActive(true);
            }
        }

        public void HandleShowHide(UITree tree, GameObject treeObject)
        {
            if (tree.ActiveChildCount == 0)
            {
                for (int i = 0; i < ShowHideObjects.Length; ++i)
                {
                    ShowHideObjects[i].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < ShowHideObjects.Length; ++i)
                {
                    ShowHideObjects[i].SetActive(true);
                }
            }
        }
    }
}
