/*
 * Moves a panel between two horizontal positions when this arrow is released, tweening the
 * grandparent object over 0.2 seconds. _isMoving blocks further presses until the tween's finish
 * delegate clears it. isExpanded records which end the panel moves to next.
 */
using UnityEngine;

public class SocialInfoArrowBehavior : MonoBehaviour {
	
	public bool isExpanded = false;

	private bool _isMoving = false;
	
	private AudioController _audio;
	private UISprite _background;
	private UIButton _button;

    protected EventDelegate _delegate;
	
	void Awake() {
		_background = transform.FindChild("Background").GetComponent<UISprite>();
		_button = GetComponent<UIButton>();
	}
	
	void Start () {
		_audio = AudioController.Instance;

		// WORKAROUND: colors ok, but not the sprites...
		_background.color = Color.red;
		_button.defaultColor = Color.red;

        _delegate = new EventDelegate(OnTweenFinished);
        // Being one-shot, the delegate is removed after it fires, so the next press can add it to
        // a new tween again.
        _delegate.oneShot = true;
	}
	
	void Update () {
	}
	
	void OnPress(bool pressed)
	{
		if(!pressed && !_isMoving) {
		    _isMoving = true;
		    _audio.Play("buttonClick");
			if(isExpanded) {
				// Expanded means x = 345, so collapsing tweens back to 246.
				TweenPosition tween = UITweener.Begin<TweenPosition>(transform.parent.parent.gameObject, 0.2f);
				tween.from = new Vector3(345f, 0f, 0f);
				tween.to = new Vector3(246f, 0f, 0f);
				tween.onFinished.Add(_delegate);
			} else {
				TweenPosition tween = UITweener.Begin<TweenPosition>(transform.parent.parent.gameObject, 0.2f);
				tween.from = new Vector3(246f, 0f, 0f);
				tween.to = new Vector3(345f, 0f, 0f);
                tween.onFinished.Add(_delegate);
			}
			isExpanded = !isExpanded;
		}
	}

    void OnTweenFinished() {
        _isMoving = false;
    }
}
