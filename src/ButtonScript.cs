/*
 * Swaps this object's Image between the sprite it starts with and switchImage each time SwitchObj
 * is called, keeping ObjStatus in step, then calls OnSwitchObj, whose body is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonScript : MonoBehaviour {

	public bool ObjStatus;

	private Sprite currentImage;
	public Sprite switchImage;

	// Use this for initialization
	void Start () {
	
		currentImage = this.gameObject.GetComponent<Image> ().sprite;

		OnSwitchObj (ObjStatus);

	}

	public void SwitchObj()
	{
		
		if (ObjStatus == false) {

			ObjStatus = true;

			this.gameObject.GetComponent<Image> ().sprite = switchImage;

		} else {

			ObjStatus = false;

			this.gameObject.GetComponent<Image> ().sprite = currentImage;

		}

		OnSwitchObj (ObjStatus);

	}


	private void OnSwitchObj(bool statusObj)
	{
	}

}
