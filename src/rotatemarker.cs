/*
 * MonoBehaviour holding a public Transform field; its Update method is empty.
 */
using UnityEngine;
using drataVio.models;
public class rotatemarker : MonoBehaviour {
public Transform myTransform;

	void Update () {
		
	}
}
