/*
 * Holds inspector references for a cloth asset, a skeleton and skinned meshes; SkinnedMeshes
 * starts with one empty slot.
 */
using UnityEngine;

namespace Game {
public class ClothMesh : MonoBehaviour {
	public TextAsset ClothFile;
	public GameObject SkeletonObject;
	public SkinnedMeshRenderer[] SkinnedMeshes = new SkinnedMeshRenderer[1];

	public ClothMesh() {
	}
}
}
