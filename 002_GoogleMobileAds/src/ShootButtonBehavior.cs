/*
 * Fires the player's shot when the button is pressed, aiming at the centre of the main camera's
 * view.
 */
using UnityEngine;

public class ShootButtonBehavior : MonoBehaviour {

	// for ingame shooting
    private PlayerController _playerController;
    private Camera _mainCamera;

	// Use this for initialization
	void Start () {
	    _playerController = PlayerController.Instance;
	    _mainCamera = Camera.main;
	}
		
	// Update is called once per frame
	void Update () {		
	}
	
	void OnPress (bool pressed)
	{
	    if (pressed)
		{
	        // A ray through the viewport centre sets the aim: the screen position of the hit point
	        // if it strikes a collider, otherwise the screen centre.
	        Ray ray = _mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
	        RaycastHit hit;

	        GameObject target = null;
	        if (Physics.Raycast(ray, out hit))
	        {
	            target = hit.collider.gameObject;
	        }

	        if (target == null)
	        {
	            _playerController.Shoot(_mainCamera.ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0f)));
	        }
	        else
	        {
	            _playerController.Shoot(_mainCamera.WorldToScreenPoint(hit.point));
	        }
	    }
	}

}
