using UnityEngine;

/// <summary>
/// The koala's trigger box in front of it: remembers the last tile whose collider it entered.
/// </summary>
public class InteractBox : MonoBehaviour
{
    private ITile lastCollidedTile;

    private void OnTriggerEnter(Collider other)
    {
        ITile tile = other.GetComponent<ITile>();
        if (tile != null)
        {
            lastCollidedTile = tile;
        }
    }

    public ITile GetLastCollidedTile()
    {
        return lastCollidedTile;
    }
}
