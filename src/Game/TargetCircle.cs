/*
 * Draws a flat target marker in the object's XZ plane. Start turns the required LineRenderer into
 * a closed ring of radius 0.5, adds four child line renderers as tapered spokes, and collects them
 * all in one list. Set moves the subscription to the selection-circle material event from the
 * previous faction to the owner's faction. Each event then pushes the new material to every
 * renderer in the list. A material delivered before Start has run reaches no renderer, because the
 * list is filled only there.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    [RequireComponent(typeof(LineRenderer))]
    public class TargetCircle : MonoBehaviour
    {
        List<LineRenderer> renderers = new List<LineRenderer>();
        Faction subscribedFaction;

        void Start()
        {
            // Get the outer circle
            LineRenderer circle = GetComponent<LineRenderer>();
            renderers.Add(circle);
            
            int numVertices = 40;
            circle.positionCount = numVertices;
            circle.endWidth = circle.startWidth = 0.015f;

            // With 40 vertices the angle step is 2π/39, so indices 0 to 38 cover the ring up to
            // just short of a full turn, and the last index is placed back on the first point to
            // close it.
            float interval = 2 * Mathf.PI / (numVertices - 1);
            for (int i = 0; i < numVertices - 1; i++)
            {
                float angle = interval * i;
                circle.SetPosition(i, new Vector3(Mathf.Cos(angle) * 0.5f, 0, Mathf.Sin(angle) * 0.5f));
            }

            circle.SetPosition(numVertices - 1, new Vector3(0.5f, 0, 0));

            // Get crosshair
            for (float angle = 0; angle < 2 * Mathf.PI; angle += 0.5f * Mathf.PI)
            {
                // The loop steps a quarter turn at a time from 0, giving spokes along +X, +Z, -X
                // and -Z, each 0.8 long so they reach past the 0.5 ring.
                GameObject lineCross = ResourceManager.CreateEmptyGameObject("LineCross");
                lineCross.transform.parent = this.transform;
                lineCross.transform.localScale = new Vector3(1, 1, 1);
                lineCross.transform.localPosition = Vector3.zero;
                lineCross.layer = gameObject.layer;

                LineRenderer line = ResourceManager.AddComponent<LineRenderer>(lineCross);
                line.positionCount = 2;
                line.startWidth = 0.04f;
                line.endWidth = 0;
                line.SetPosition(0, Vector3.zero);
                line.SetPosition(1, new Vector3(Mathf.Cos(angle) * 0.8f, 0, Mathf.Sin(angle) * 0.8f));
                line.material = circle.material;
                line.useWorldSpace = false;
                line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                line.receiveShadows = false;
                renderers.Add(line);
            }
        }

        public void Set(MonoBehaviour owner)
        {
            Faction faction = owner.GetComponent<Faction>();
            if (subscribedFaction != null)
            {
                subscribedFaction.OnSelectionCircleMaterialChanged -= SetSharedMaterial;
            }
            subscribedFaction = faction;
            if (faction)
            {
                // The circle unsubscribes when set again or destroyed, so the faction does not
                // keep a reference to it.
                faction.OnSelectionCircleMaterialChanged += SetSharedMaterial;
            }
        }

        void OnDestroy()
        {
            if (subscribedFaction != null)
            {
                subscribedFaction.OnSelectionCircleMaterialChanged -= SetSharedMaterial;
            }
            subscribedFaction = null;
        }

        /// <summary>
        /// Unity's bool test on the material skips a null or destroyed material, which leaves the
        /// current materials in place.
        /// </summary>
        public void SetSharedMaterial(Material mat)
        {
            if (mat)
            {
                // for some reason clamp wrap is triggering the range check in AttributeHelper if I use an off by 1 for loop.
                for (int i = renderers.Count - 1; i >= 0; i--)
                {
                    renderers[i].sharedMaterial = mat;
                }
            }
        }
    }
}
