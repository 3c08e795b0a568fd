using UnityEngine;

/// <summary>
/// A point objects can be attached to (see AnchorPointAttachment); its tag says what kind of
/// point it is.
/// </summary>
public class AnchorPoint : MonoBehaviour
{
    public string AnchorPointTag = string.Empty;
}
