using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A crossing between two parts of the nav mesh (a ledge, a gap): characters enter it along the
/// start side and leave along the end side, following one of its links. The sides are given by
/// their corner points; without BiDirectional it is crossed from start to end only.
/// </summary>
public class OffMeshArea : MonoBehaviour
{
	public Transform StartLeft;
	public Transform StartRight;
	public Transform EndLeft;
	public Transform EndRight;

	public bool BiDirectional = true;

	/// <summary>
	/// The links that cross the area.
	/// </summary>
	public OffMeshLink[] Links = new OffMeshLink[0];

	public Vector3 StartSideLeft { get { return CornerPosition( StartLeft ); } }
	public Vector3 StartSideRight { get { return CornerPosition( StartRight ); } }
	public Vector3 EndSideLeft { get { return CornerPosition( EndLeft ); } }
	public Vector3 EndSideRight { get { return CornerPosition( EndRight ); } }

	private Vector3 CornerPosition( Transform corner )
	{
		return ( corner != null ) ? corner.position : transform.position;
	}
}
