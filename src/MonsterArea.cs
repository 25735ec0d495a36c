/*
 * Gives spawn points for monsters: a random point inside this object's collider bounds at height
 * 0, or the fixed boss position.
 */
using UnityEngine;

public class MonsterArea : MonoBehaviour
{
    [SerializeField]
    private Transform bossPosition;

    public Vector3 GetRandomPosition()
    {
        var collider = GetComponent<Collider>();
        // Bounds are an axis-aligned box, so a point can fall outside a collider that is not
        // box-shaped.
        return new Vector3(Random.Range(collider.bounds.min.x, collider.bounds.max.x), 0, Random.Range(collider.bounds.min.z, collider.bounds.max.z));
    }

    public Vector3 GetCenterPosition()
    {
        return bossPosition.position;
    }
}
