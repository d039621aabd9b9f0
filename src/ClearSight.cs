/*
 * Each frame casts a ray from this object to target and fades every see-through obstacle in
 * between. A hit tagged SeeThrough uses the hit object's own Renderer, and a SeeThroughChild hit
 * uses its parent's. Either way, the AutoTransparent next to that Renderer gets BeTransparent.
 * Because the call repeats every frame, the obstacle stays faded until the line of sight is clear.
 */
using UnityEngine;

public class ClearSight : MonoBehaviour
{

    public Transform target;

    void Update()
    {
        float distance = Vector3.Distance(transform.position, target.position);

        Vector3 origin = transform.position;
        Vector3 direction = target.position - transform.position;

        // Limiting the cast to the distance keeps objects behind the target from being hit.
        RaycastHit[] hits = Physics.RaycastAll(origin, direction.normalized, distance);
        foreach (RaycastHit hit in hits)
        {
            if (hit.transform.gameObject.tag == "SeeThrough")
            {
                var renderer = hit.collider.GetComponent<Renderer>();

                if (renderer == null)
                {
                    continue;
                }

                var autoTransparent = renderer.GetComponent<AutoTransparent>();

                if (autoTransparent != null)
                {
                    autoTransparent.BeTransparent();
                }

            }
            else if (hit.transform.gameObject.tag == "SeeThroughChild")
            {
                var renderer = hit.collider.transform.parent.gameObject.GetComponent<Renderer>();

                if (renderer == null)
                {
                    continue;
                }

                var autoTransparent = renderer.GetComponent<AutoTransparent>();

                if (autoTransparent != null)
                {
                    autoTransparent.BeTransparent();
                }
            }
        }
    }
}
