/*
 * Keeps one static instance for each subclass type: the constructor registers the first object
 * built and throws on any second one. Ins returns that instance, building one with
 * Activator.CreateInstance when none exists yet.
 */
using UnityEngine;


public class SingletonMonobehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance = null;

    public SingletonMonobehaviour()
    {
        if (_instance != null)
        {
            throw new System.Exception(typeof(T).ToString() + "singleton!");
        }
        _instance = this as T;
    }

    private static T ins
    {
        get
        {
            if (_instance == null)
            {
                // Construction runs the base constructor, which already stores the new object in
                // _instance.
                _instance = System.Activator.CreateInstance<T>();
            }
            return _instance;
        }
    }
    public static T Ins
    {
        get
        {
            return ins;
        }
    }
}
