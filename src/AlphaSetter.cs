using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Several faders can share one sprite or line: each sets its own named channel, and the shown
/// alpha is their product.
/// </summary>
public class AlphaSetter : MonoBehaviour
{
    private Dictionary<string, float> channels = new Dictionary<string, float>();

    public void SetChannel(string channel, float alpha)
    {
        channels[channel] = alpha;
        float product = channels.Values.Aggregate(1f, (a, b) => a * b);

        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
            spriteRenderer.color = spriteRenderer.color.WithAlpha(product);

        var lineRenderer = GetComponent<LineRenderer>();
        if (lineRenderer != null)
        {
            lineRenderer.startColor = lineRenderer.startColor.WithAlpha(product);
            lineRenderer.endColor = lineRenderer.endColor.WithAlpha(product);
        }
    }
}
