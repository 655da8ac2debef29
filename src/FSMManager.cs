/*
 * Singleton registry that maps string keys to state objects and switches a GameBehaviour between
 * them. ChangeState calls OnDestroy on the old state, then OnStart on the new one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SolsaVex;

public class FSMManager : SingletonBehaviour<FSMManager> {

	private bool stateDebug=false;

	private Dictionary<string,BaseFSM> fsmList = new Dictionary<string, BaseFSM>();

	public void Awake() {
		if( this != Instance ) {
			//２つ以上ある場合はmonoBehaviourを破棄
			Destroy(this);
			return;
		}
	}
	
	public void AddState<T>(string key,T fsm) where T : BaseFSM
	{
		// Re-adding a key replaces the earlier state. One instance is shared by every object in
		// that state, so data for each object lives on the object.
		fsmList[key]=fsm;
        fsm.stateName = key;
	}
	

	public bool IsState( string key ) {
		if( key == string.Empty ) return false;
		return fsmList.ContainsKey(key);
	}

	public BaseFSM GetState(string key) {
		// An unknown key throws KeyNotFoundException; IsState checks for it first.
		return fsmList[key];
	}

	public void ChangeState(GameBehaviour sprite,string key) {
		if (sprite.state != null) {
			debugPrintf(sprite,"OnDestroy");
			sprite.state.OnDestroy(sprite);
		}
		sprite.state = GetState(key);
		debugPrintf(sprite,"OnStart");
		sprite.state.OnStart(sprite);
	}

	private void debugPrintf(GameBehaviour sprite,string func) {
		if( Debug.isDebugBuild == false ) return;
		if( stateDebug == false ) return;
		Debug.Log(String.Format("[{0}] {1}.{2}",sprite.uniqId,sprite.state.stateName,func));
	}


}
