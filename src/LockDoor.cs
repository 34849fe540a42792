using UnityEngine;
using UnityEngine.Events;
using Night;
using Map2019;

public class LockDoor : MonoBehaviour {
	void Start() { }

	public void preWrite() { }
	public void afterWrite() { }

	void setOpen() {
	}

	void Update() {
	}

	void OnDestroy() {
	}
}
