using UnityEngine;

public class CloudsObstacle : MonoBehaviour
{
    /// <summary>
    /// The band spans the board at height y; its depth stays as the prefab has it.
    /// </summary>
    public void SetPosition(float y)
    {
        transform.localPosition = new Vector3(0, y, transform.localPosition.z);
    }
}
