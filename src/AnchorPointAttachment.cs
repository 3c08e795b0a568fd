using System;
using UnityEngine;

/// <summary>
/// Used to attach an object to an anchor point.
/// </summary>
[ExecuteInEditMode]
public class AnchorPointAttachment : MonoBehaviour {

    [Tooltip("Enable snapping to the closest anchor point when moving the object in the editor")]
    public bool EnableSnapping = false;
    [Tooltip("Moving the object will set the offset from the anchor point.")]
    public bool UpdateOffset = false;

    public string AnchorPointName = String.Empty;           /// Name of the anchor point to snap to.

    public Vector3 PositionOffset = Vector3.zero;           /// Offset from the anchor point's position.
    public Vector3 RotationOffset = Vector3.zero;           /// Offset from the anchor point's rotation.
    public Vector3 ScaleOffset = Vector3.zero;              /// Offset from the anchor point's scale.

    [Tooltip("Snapping to an anchor point will update the attachment's rotation")]
    public bool SnapRotation = true;
    [Tooltip("Snapping to an anchor point will update the attachment's scale")]
    public bool SnapScale = true;

    public float SnapDistance = 1.5f;                       /// Snap to an anchor point within this distance when moving the object in the editor 

    /// <summary>
    /// Both name lookup and snapping only consider objects carrying this tag.
    /// </summary>
    private static readonly string AnchorPointTag = "AnchorPoint";

    [NonSerialized]
    private GameObject m_anchorPointObject;


	// Use this for initialization
	void Start () {

        // Make sure the object is at the anchor point when the scene starts
        UpdateTransform();
	}

    /// <summary>
    /// Resolved here so Start can place the object at its anchor.
    /// </summary>
    private void Awake()
    {
        m_anchorPointObject = FindAnchorPoint();
    }

    /// <summary>
    /// Editor-only path while selected: UpdateOffset takes precedence, and snapping runs only when
    /// it is off.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (UpdateOffset)
        {
            UpdateLocalOffset();
        }
        else if (EnableSnapping)
        {
            SnapToNearbyPoint(SnapDistance);
        }
    }

    public string GetAnchorPointName()
    {
        return AnchorPointName;
    }

    /// <summary>
    /// The anchor is looked up again by name if the reference was lost; returns empty when there is
    /// no anchor or no AnchorPoint component.
    /// </summary>
    public string GetAnchorPointTag()
    {
        if (m_anchorPointObject == null)
        {
            m_anchorPointObject = FindAnchorPoint();
        }

        if (m_anchorPointObject != null)
        {
            AnchorPoint point = m_anchorPointObject.GetComponent<AnchorPoint>();
            if (point != null)
            {
                return point.AnchorPointTag;
            }
        }

        return String.Empty;
    }

    public bool HasValidAnchor()
    {
        if (m_anchorPointObject == null)
        {
            m_anchorPointObject = FindAnchorPoint();
        }

        // Must have a valid anchor point
        if (m_anchorPointObject == null)
        {
            return false;
        }

        return true;
    }

    public void SetAnchorPoint(AnchorPoint anchorPoint)
    {
        // The name is stored because the object reference is not serialized; after a reload the
        // link is found again by name.
        m_anchorPointObject = anchorPoint.gameObject;
        AnchorPointName = m_anchorPointObject.name;
        UpdateTransform();
    }

    /// <summary>
    /// Reset the offset to 0, 0, 0.
    /// </summary>
    public void ResetOffset()
    {
        PositionOffset = Vector3.zero;
        RotationOffset = Vector3.zero;
        ScaleOffset = Vector3.zero;
        UpdateTransform();
    }

    /// <summary>
    /// Match the anchor point's transform with respect to the offset.
    /// </summary>
    public void UpdateTransform()
    {
        if (m_anchorPointObject != null)
        {
            // The position offset is a world-space addition. The rotation offset is applied in
            // world space after copying the anchor's rotation. Scale is additive, so a zero offset
            // copies the anchor's scale.
            transform.position = m_anchorPointObject.transform.position + PositionOffset;

            if (SnapRotation)
            {
                transform.rotation = m_anchorPointObject.transform.rotation;
                transform.Rotate(RotationOffset, Space.World);
            }

            if (SnapScale)
            {
				transform.localScale = m_anchorPointObject.transform.localScale + ScaleOffset;
            }
        }
    }

    /// <summary>
    /// Snap to the nearest anchor point of the same type within 'snapDist'.
    /// </summary>
    private void SnapToNearbyPoint(float snapDist)
    {
        object[] points = GameObject.FindGameObjectsWithTag(AnchorPointTag);
        // Every point in range snaps in turn, and distance is measured from the position left by
        // the previous snap, so the result follows search order. The 0.001 lower bound skips a
        // point the object already sits on.
        foreach (GameObject pointObj in points)
        {
            // Current distance to the point
            float currDist = Vector3.Distance(pointObj.transform.position, transform.position);

            // Don't snap to same object
            if (currDist > 0.001f &&
                currDist < snapDist)
            {
                AnchorPointName = pointObj.name;
                m_anchorPointObject = pointObj;
                UpdateTransform();
            }
        }
    }

    /// <summary>
    /// Update the offset values based on the
    /// current local position, rotation, and scale values.
    /// </summary>
    private void UpdateLocalOffset()
    {
        if (m_anchorPointObject != null)
        {
            // Inverse of UpdateTransform for position and scale; rotation is a per-axis Euler
            // difference.
            PositionOffset = transform.position - m_anchorPointObject.transform.position;
            RotationOffset = transform.rotation.eulerAngles - m_anchorPointObject.transform.rotation.eulerAngles;
            ScaleOffset = transform.localScale - m_anchorPointObject.transform.localScale;
        }
    }

    /// <summary>
    /// Find the gameobject matching the anchor point name.
    /// </summary>
    private GameObject FindAnchorPoint()
    {
        GameObject[] objList = GameObject.FindGameObjectsWithTag(AnchorPointTag);

        for (int i = 0; i < objList.Length; i++) {
            // Case-sensitive name match. With duplicate names, the first object in search order
            // wins.
            if (String.Compare(objList[i].name, AnchorPointName) == 0) {
                return objList[i];
            }
        }

        return null;
    }
}
