using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// sets alphaHitTestMinimumThreshold on an Image. If no Image is given it will try to find one on itself at startup
/// </summary>
public class AlphaHitTestMinimumThreshold : MonoBehaviour
{
	public float alphaThreshold;
	public Image image;

	void Awake()
	{
		if (image == null)
			image = GetComponentInChildren<Image>();
	}


	void Start()
	{
		// Set in Start, after Awake has looked for an Image on this object or its children.
		image.alphaHitTestMinimumThreshold = alphaThreshold;
	}
}
