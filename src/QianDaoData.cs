/*
 * A serializable per-item record, and a component that attaches one record to a scene object.
 */
using UnityEngine;


[System.Serializable]
public class QianDaoData
{
    public int index;
    public bool isOk;
    public long day;
}
public class QianDaoItem : MonoBehaviour
{
    public QianDaoData data;
}
