/*
 * Places cloned tree lines between two points in local space.
 */
using UnityEngine;

namespace Game.UI
{
    [ClassTooltip("Component that can populate sprite lines between pairs of points.")]
    public class UITreeLinesPopulator : UIPopulator
    {
        public void AddLine(UITreeNode nodeA, UITreeNode nodeB, Vector2 a, Vector2 b)
        {
            UITreeLine cloned = ActivateClone<UITreeLine>();
            cloned.Parent = nodeA;
            cloned.Child = nodeB;

            Vector2 offset = b - a;
            float lineLength = offset.magnitude;
            offset.Normalize();

            cloned.transform.localPosition = a;
            // The line points along -Y from a and is stretched along Y to the distance. For
            // example, a at (0,0) and b at (0,-10) gives no rotation and a Y scale of 10.
            cloned.transform.localRotation = Quaternion.FromToRotation(new Vector3(0, -1, 0), offset);
            cloned.transform.localScale = new Vector3(cloned.transform.localScale.x, lineLength, 1);
                
            cloned.ActiveLine.SetActive(false);
            cloned.DeactiveLine.SetActive(true);

        }
    }
}
