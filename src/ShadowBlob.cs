/*
 * Keeps the blob under this object by copying its x and z each frame onto the height recorded in
 * Awake.
 */
using UnityEngine;

public class ShadowBlob : MonoBehaviour
{

	public GameObject blob;
	private float _y0;

	void Awake ()
	{
		_y0 = transform.position.y;
	}

	void Update ()
	{
		blob.transform.position = new Vector3 (transform.position.x, _y0, transform.position.z);
	}
}
