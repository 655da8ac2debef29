/*
 * Base for scene states kept as components on one GameObject, where the enabled component is the
 * current state. ChangeState adds or enables a state component, and Unity then calls OnEnable.
 * OnEnable disables every other state component, calls OnDestroy on those that were enabled, and
 * then calls OnStart. Only the enabled state receives Update, which forwards to OnUpdate.
 */
using SolsaVex;

public class SceneBaseFSM : SystemBehaviour
{
    [UnityEngine.HideInInspector]
    public Game.Scene.BaseScene scene;

    [UnityEngine.HideInInspector]
    public string stateName {
        get; protected set;
    }

    void Start()
    {
        scene = GetComponent<Game.Scene.BaseScene>();
    }

    void Update()
    {
        OnUpdate();
    }

    public virtual void OnGUI()
    {
    }

    // Start is called at Step time only.
    public virtual void OnStart()
    {
    }
 
    // Update is called once per frame
    public virtual void OnUpdate()
    {
    }
 
    // Destroy is called at Step destroy only.
    public virtual void OnDestroy()
    {
    }

    public static T ChangeState<T>(UnityEngine.GameObject parent) where T : SceneBaseFSM
    {
        T current = parent.GetComponent<T>();
        if (null == current) {
            current = parent.AddComponent<T>();
        } else {
            // Enabling a component that is already enabled raises no OnEnable, so the active state
            // is not restarted.
            current.enabled = true;
        }

        return current;
    }
    
    void OnEnable() {
        Change();    
        
        // OnEnable runs before Start, so scene is fetched here too, which lets OnStart use it.
        scene = GetComponent<Game.Scene.BaseScene>();
        OnStart();
    }

    protected void Change()
    {
        var components = GetComponents<SceneBaseFSM>();
        foreach (var i in components) {
            var prevEnabled = i.enabled;
            i.enabled = (this == i);

            if (prevEnabled && !i.enabled) i.OnDestroy();
        }
    }
}
