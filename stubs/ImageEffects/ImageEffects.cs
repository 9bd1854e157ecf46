// Stand-in for Unity's image effects (MotionBlur, Vignetting, GrayscaleEffect): switchable components, nothing drawn.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}

public class Vignetting : MonoBehaviour
{
}

public class GrayscaleEffect : MonoBehaviour
{
}
