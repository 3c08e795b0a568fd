/*
 * Data holder for one drawn tree connection: its two line visuals and the nodes it joins.
 */
using UnityEngine;

using Onyx;

namespace Game.UI
{
    public class UITreeLine : OnyxBehavior
    {
        public GameObject ActiveLine;
        public GameObject DeactiveLine;

        public UITreeNode Parent = null;
        public UITreeNode Child = null;
    }
}
