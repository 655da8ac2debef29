/*
 * State base with three hooks, all empty by default, that receive the owning object;
 * FSMManager.AddState sets stateName.
 */
using UnityEngine;
public class BaseFSM
{
    public string stateName { get; set; }

    public BaseFSM()
    {
    }

    public virtual void OnStart(GameBehaviour self) { }
    public virtual void OnUpdate(GameBehaviour self) { }
    public virtual void OnDestroy(GameBehaviour self) { }
}
