/*
 * In Awake, moves every child of this object's RootObjectContainer into the container chosen by
 * m_targetContainer (CrossScene by default). In Start, if m_unloadScene is set, it asynchronously
 * unloads this object's own scene, so the moved objects outlive it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Onyx;

namespace Game
{
    // Automatically moves all children of this object to the other container, when awakened.
    [ClassTooltip("On Awake, automatically moves all objects out of this container to the specified one.")]
    [RequireComponent(typeof(RootObjectContainer))]
    public class AutoMergeScene : OnyxBehavior
    {
        [SerializeField]
        RootObjectContainer.ContainerType m_targetContainer = RootObjectContainer.ContainerType.CrossScene;

        [SerializeField]
        bool m_unloadScene = true;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            RootObjectContainer container = GetComponent<RootObjectContainer>();
            RootObjectContainer target = RootObjectContainer.GetRootObjectContainer( m_targetContainer );

            // Move all children of this container to the target
            for (int i = container.transform.childCount - 1; i >= 0; i -- )
            {
                // Reparenting detaches the child from this container and shifts later indices, so
                // the loop runs from the last index down; false keeps the child's local transform
                // values unchanged.
                container.transform.GetChild( i ).SetParent( target.transform, false );
            }
        }

        protected override void OnyxStart()
        {
            base.OnyxStart();

            if (m_unloadScene)
            {
                SceneManager.UnloadSceneAsync(gameObject.scene);
            }
        }
    }
}
