/*
 * Runs a laser line between two local points that blinks on a timer. Init lays out the endpoints,
 * renderer and collider and stores the interval, and Update then toggles the line renderer's
 * object on and off, halting while the level is paused.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LaserObstacle : MonoBehaviour
{
    float timeInterval = 2;

    [SerializeField] private Transform start;
    [SerializeField] private Transform end;

    [SerializeField] private LineRenderer lineRenderer;
    [SerializeField] private CustomPolygonCollider lineCollider;
    
    private float time;
    
    public void Init(Vector2 startPosition, Vector2 endPosition, float timeInterval)
    {
        transform.localPosition = Vector3.zero.WithZ(-4);

        start.localPosition = startPosition;
        end.localPosition = endPosition;
        
        // The angle runs from the line direction to the right, and multiplying by back flips its
        // sign, so z equals the direction's angle: for an end straight above the start,
        // SignedAngle gives -90 and both endpoints turn to 90.
        float signedAngle = Vector2.SignedAngle(endPosition - startPosition, Vector2.right);
        start.localEulerAngles = Vector3.back * signedAngle;
        end.localEulerAngles = Vector3.back * signedAngle;
        
        lineRenderer.positionCount = 2;
        lineRenderer.SetPositions(new Vector3[] { startPosition, endPosition });
        lineCollider.SetPoints(new List<Vector2>() { startPosition, endPosition });

        this.timeInterval = timeInterval;
    }

    private void Update()
    {
        // Returning before the increment means paused time is never counted toward the cycle.
        if (LevelController.Instance.IsPaused)
            return;
        
        // With an interval of 2 the line shows until time passes 2, stays hidden until time passes
        // 4, then reappears with time reset, so on and off phases are each about one interval
        // long.
        if (lineRenderer.gameObject.activeSelf)
        {
            if (time > timeInterval)
                lineRenderer.gameObject.SetActive(false);
        }
        else if (time > timeInterval * 2)
        { 
            lineRenderer.gameObject.SetActive(true);
            time = 0;
        }

        time += Time.deltaTime;
    }
}
