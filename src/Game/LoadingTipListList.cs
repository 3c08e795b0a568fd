/*
 * ScriptableObject asset that only holds an array of LoadingTipList entries.
 */
using UnityEngine;

namespace Game
{
    public class LoadingTipListList : ScriptableObject
    {
        public LoadingTipList[] Lists;
    }
}
