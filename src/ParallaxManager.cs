/*
 * Keeps a list of ParallaxLayer children and, each LateUpdate, passes every layer the point where
 * the main camera looks at the ground. Awake collects the children, including inactive ones, and
 * activates only those marked StartVisible, and only in play mode. Editor-facing calls add, remove
 * and prune list entries. UpdateParallaxLayers projects the screen center onto the ground plane
 * and splits it into parts along the camera's flattened right and up axes.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ParallaxManager : Onyx.SingletonBehavior<ParallaxManager>
{
    List<ParallaxLayer> m_layers = new List<ParallaxLayer>();
    /// <summary>
    /// Returns the live list, so changes made by callers affect which layers are updated.
    /// </summary>
    public List<ParallaxLayer> Layers { get {return m_layers;}}

    Camera m_mainCamera;

    [Range(0, 20)]
    public int _BackgroundBlurRadius = 0;

    public const int k_BlurResolution = 1920;

    protected override void OnyxAwake()
    {
        base.OnyxAwake();

        m_mainCamera = Camera.main;

        m_layers.Clear();
        // Passing true includes inactive children, so hidden layers are still registered and
        // updated.
        m_layers.AddRange(GetComponentsInChildren<ParallaxLayer>(true));

        for (int i = 0; i < m_layers.Count; ++i)
        {
            // Because of ExecuteInEditMode this also runs outside play mode, where isPlaying is
            // false and every layer is deactivated.
            bool wantedState = Application.isPlaying && m_layers[i].StartVisible;

            if (m_layers[i].gameObject.activeSelf != wantedState)
            {
                m_layers[i].gameObject.SetActive(wantedState);
            }
        }
    }

    protected override void OnyxLateUpdate()
    {
        base.OnyxLateUpdate();

        UpdateParallaxLayers();
    }

    public GameObject AddParallaxLayer()
    {
        // The name uses the count plus one; for example, with 2 layers the new one is "Layer 3",
        // and names can repeat after removals.
        GameObject newLayer = new GameObject("Layer " + (m_layers.Count + 1));
        ParallaxLayer newLayerScript = newLayer.AddComponent<ParallaxLayer>();
        newLayer.AddComponent<Game.InstanceID>();
        newLayer.transform.parent = this.transform;
        m_layers.Add(newLayerScript);
        return newLayer;
    }

    public GameObject RemoveParallaxLayer(int layerIndex)
    {
        if (layerIndex < 0 || layerIndex >= m_layers.Count)
        {
            return null;
        }

        ParallaxLayer layer = m_layers[layerIndex];
        // Only the list entry is removed; the returned GameObject is neither destroyed nor
        // unparented here.
        m_layers.RemoveAt(layerIndex);
        return layer.gameObject;
    }

    public void Prune()
    {
        // Walks backwards so RemoveAt does not shift unvisited entries; the null test also catches
        // destroyed Unity objects.
        for (int i = m_layers.Count - 1; i >= 0; --i)
        {
            if (m_layers[i] == null)
            {
                m_layers.RemoveAt(i);
            }
        }
    }

    public void UpdateParallaxLayers()
    {
        // Nothing moves when either the main camera found in Awake or the CameraControl instance
        // is missing.
        if (m_mainCamera != null && Game.CameraControl.Instance != null)
        {
            Vector3 cameraPosition = Game.CameraControl.Instance.ProjectScreenCenterToGroundPlane(m_mainCamera);
            Vector3 cameraRight = m_mainCamera.transform.right;
            // Zeroing y flattens each axis onto the ground plane, and Normalize restores unit
            // length for the projections below.
            cameraRight.y = 0;
            cameraRight.Normalize();
            Vector3 cameraUp = m_mainCamera.transform.up;
            cameraUp.y = 0;
            cameraUp.Normalize();

            // Splits the ground point into parts along the flattened right and up axes; each layer
            // gets both parts to set its own offset.
            Vector3 cameraPositionX = Vector3.Project(cameraPosition, cameraRight);
            Vector3 cameraPositionY = Vector3.Project(cameraPosition, cameraUp);

            for (int i = 0; i < m_layers.Count; ++i)
            {
                m_layers[i].UpdatePosition(cameraPositionX, cameraPositionY);
            }
        }
    }
}
