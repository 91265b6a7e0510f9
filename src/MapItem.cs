/*
 * Grid tile that stores its cell (x, y), set by Init when ReadData lays out the board; canPlace
 * has only a setter, which shows or hides the text label.
 */
using UnityEngine;
public class MapItem : MonoBehaviour
{
    public int x;
    public int y;
    public TextMesh text; //用于设计关卡
    public bool canPlace { 
        set
        {
            if (value)
            {
                text.gameObject.SetActive(true);
            }
            else
            {
                text.gameObject.SetActive(false); 
            }
        }
    }


    public void Init(int x,int y)
    {
        this.x = x;
        this.y = y;
    }
}
