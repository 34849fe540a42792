/*
 * Unity component whose Start, Update, OnDestroy, setOpen and write hooks all have empty bodies.
 */
using UnityEngine;
using UnityEngine.Events;
using Night;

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
