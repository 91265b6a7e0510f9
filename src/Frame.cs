using UnityEngine;

/// <summary>
/// The walls around the board: one wall cell just outside the row x col board all round, the bottom
/// wall left open over the exit columns exitX .. exitX + exitWidth - 1.
/// </summary>
public class Frame : MonoBehaviour
{
    //墙的模板，不激活
    public Transform wall;

    public void Init(int row, int col, int exitX, int exitWidth)
    {
        // Only active children are the last level's walls; the inactive template stays.
        foreach (Transform item in transform)
        {
            if (item.gameObject.activeSelf)
                Destroy(item.gameObject);
        }
        for (int x = -1; x <= row; x++)
        {
            AddWall(x, col);
            if (x < exitX || x >= exitX + exitWidth)
            {
                AddWall(x, -1);
            }
        }
        for (int y = 0; y < col; y++)
        {
            AddWall(-1, y);
            AddWall(row, y);
        }
        gameObject.SetActive(true);
    }

    protected void AddWall(int x, int y)
    {
        GameObject newWall = Instantiate(wall.gameObject);
        newWall.SetActive(true);
        newWall.transform.SetParent(transform);
        newWall.transform.position = new Vector3(x, 0, y);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
