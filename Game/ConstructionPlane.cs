using UnityEngine;

/// <summary>
/// The plane the bridge is built on, with its grid: joints snap to the grid's interval.
/// </summary>
public class ConstructionPlane : MonoBehaviour
{
    public enum Grid
    {
        Grid4x4,
        Grid8x8
    }

    [SerializeField]
    private Grid grid = Grid.Grid4x4;

    public Grid GetCurrentGrid()
    {
        return grid;
    }

    public void SetGrid(Grid grid)
    {
        this.grid = grid;
    }

    /// <summary>
    /// One unit of the plane on the 4x4 grid, half of it on the fine 8x8 grid.
    /// </summary>
    public float GetRoundingInterval()
    {
        return grid == Grid.Grid8x8 ? 0.5f : 1f;
    }

    public Collider GetCollider()
    {
        return GetComponent<Collider>();
    }
}
