using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : MonoBehaviour {
	
	public Toggle targetToggle;
	public Sprite enabledSprite;
    public Sprite disabledSprite;
	public Image checkboxImage;
 
	void Awake() {
		targetToggle = GetComponent<Toggle>();
		// GetComponentInChildren checks this object first, so an Image here wins over any Image on
		// a child.
		checkboxImage = GetComponentInChildren<Image>();
	}
	
	// Use this for initialization
	void Start() {
		// Animation transition doesn't handle swithcing to disabled sprite
		targetToggle.toggleTransition = Toggle.ToggleTransition.None;
		
		// Handle clicks to change the image over to the backdrop image
		targetToggle.onValueChanged.AddListener( OnTargetToggleValueChanged );
	}

	/// <summary>
	/// Swaps only when targetGraphic is an Image, and the sprite is set on checkboxImage.
	/// </summary>
	void OnTargetToggleValueChanged( bool isChecked ) {
		var targetImage = targetToggle.targetGraphic as Image;
		if( targetImage == null ) return;
        
        if (isChecked) {
			checkboxImage.sprite = enabledSprite;
		} else {
			checkboxImage.sprite = disabledSprite;
		}
	}
}
