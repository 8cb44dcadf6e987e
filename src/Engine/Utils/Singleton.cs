/*
 * Gives a MonoBehaviour type one shared instance, found lazily in the scene, kept alive across
 * scene loads and forgotten when destroyed.
 */
using UnityEngine;
 
namespace Engine.Utils
{
  public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
  {
    private static T _instance;
    public static T Instance
    {
      get
      {
        if(_instance == null)
        {
          // The scene is searched only while the cache is empty; if no object of T exists, access
          // throws instead of returning null.
          _instance = FindObjectOfType<T>();
          if ( _instance == null )
            throw new System.Exception( typeof( T ) + " Trying to access a nulled instance of a singleton. Exiting.");
        }
        return _instance;
      }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
      DontDestroyOnLoad(this);
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void LateUpdate()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
      // With the cache cleared, the next access searches the scene again.
      _instance = null;
    }
  }
}
