namespace Onyx
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Pool of GameObjects
    /// </summary>
    public class GameObjectPool : IMemoryPool
    {
        private Transform           m_parentTransform;
        private GameObject          m_template;
        private List<GameObject>    m_pool;
        /// <summary>
        /// Objects handed out and not yet freed; it rises in Allocate and falls in Free.
        /// </summary>
        private int                 m_allocatedObjectCount;
        /// <summary>
        /// Peak value of m_allocatedObjectCount; it is only recorded here and never read.
        /// </summary>
        private int                 m_highWaterMark;

        /// <summary>
        /// Constructor
        /// </summary>
        public GameObjectPool()
        {
        }

        /// <summary>
        /// Initialize the object pool with an initial capacity and template to clone
        /// </summary>
        /// <param name="capacity">How many objects do we expect to need? We'll initially allocate this many.</param>
        /// <param name="template">Template GameObject to clone</param>
        public void Initialize(int capacity, Transform parentTransform, GameObject template)
        {
            // With a null template the list is still created but no objects are, and every later
            // Allocate returns null.
            m_template = template;
            m_parentTransform = parentTransform;
            FillPool(capacity);
        }

        private void FillPool(int capacity)
        {
            // new up the stack if we need to
            if (m_pool == null)
            {
                m_pool = new List<GameObject>(capacity);
            }

            // don't try to allocate if we don't have a template
            if (m_template == null)
            {
                return;
            }

            // allocate instances from the template
            for (int i = 0; i < capacity; ++i)
            {
                var go = Game.ResourceManager.InstantiateObject<GameObject>(m_template, Vector3.zero, Quaternion.identity, Game.RootObjectContainer.ContainerType.LocalScene);
                go.transform.parent = m_parentTransform;
                // Pooled instances stay inactive until Allocate hands them out.
                go.SetActive(false);
                m_pool.Add(go);
            }
        }

        /// <summary>
        /// Allocate an object with default position and rotation
        /// </summary>
        /// <returns>The new object</returns>
        public object AllocateObject()
        {
            return Allocate(Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// Allocate an object from our pool
        /// </summary>
        /// <returns></returns>
        public GameObject Allocate(Vector3 position, Quaternion rotation)
        {
            if (m_template == null)
            {
                Debug.LogWarning("No template provided for GameObject pool");
                return null;
            }

            // increase our allocation count
            ++m_allocatedObjectCount;
            if (m_allocatedObjectCount > m_highWaterMark)
            {
                m_highWaterMark = m_allocatedObjectCount;
            }

            // if our pool is empty, double the current outstanding allocations
            if (m_pool.Count == 0)
            {
                Debug.LogWarning("Game Object pool for template " + m_template.name + " wasn't given a large enough capacity, doubling allocations.");
                // The count was already raised for this request, so the pool grows by all
                // outstanding objects including this one. For example, 4 out and an empty pool
                // means the 5th request creates 5 more, leaving 4 in the pool.
                FillPool(m_allocatedObjectCount);
            }

            // get the object and remove it from our pool
            GameObject go = m_pool[m_pool.Count - 1];
            m_pool.RemoveAt(m_pool.Count - 1);

            // set its position and rotation then turn it on
            go.transform.position = position;
            go.transform.rotation = rotation;
            // Position and rotation are set before activation, so OnEnable sees the final
            // transform.
            go.SetActive(true);

            return go;
        }

        /// <summary>
        /// Free an object back to the pool
        /// </summary>
        /// <param name="obj">Instance to free</param>
        public void FreeObject(object obj)
        {
            // A non-GameObject argument becomes null here and is ignored.
            Free(obj as GameObject);
        }

        /// <summary>
        /// Free an object back to the pool
        /// </summary>
        /// <param name="obj">GameObject instance to free</param>
        public void Free(GameObject obj)
        {
            // The pool does not track membership, so callers must free each allocated object
            // exactly once.
            if (obj != null)
            {
                obj.SetActive(false);
                --m_allocatedObjectCount;
                m_pool.Add(obj);
            }
        }

        /// <summary>
        /// The total number of allocated objects
        /// </summary>
        public int TotalAllocatedObjects
        {
            get
            {
                return m_allocatedObjectCount;
            }
        }
    }
} // namespace Onyx
